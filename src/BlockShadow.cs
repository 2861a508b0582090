/*
 * Keeps a darkened copy of this object's sprite as a drop shadow. On its first call, getImage
 * creates a sibling "Shadow" object with a 30% black tint at one depth below the block; later
 * calls refresh its sprite, tint, depth and scale. shadowUpdate runs every LateUpdate and copies
 * the block's scale and rotation, placing the shadow at an offset scaled by the parent. When the
 * current ball is "ball_dough", both methods return early and no shadow is made.
 */
using UnityEngine;

public class BlockShadow : MonoBehaviour {
    GameObject Shadow;
    UI2DSprite ShwdowImage;
    /// <summary>
    /// The offsets are in parent units; shadowUpdate multiplies them by the parent's lossyScale.
    /// </summary>
    private float xoffset = 4f;
    private float yoffset = -6f;

    void OnEnable()
    {
        // OnEnable and Start both run this, so the first call creates the shadow and the second
        // only refreshes it.
        getImage();
        shadowUpdate();
    }

    void Start ()
    {
        getImage();
        shadowUpdate();
    }
	
	void LateUpdate () 
    {
        shadowUpdate();
    }

    void getImage()
    {
        // 도우일때는 shadow 없다.
        if (GameManager.Instance.currentBallInfo.name == "ball_dough")
        {
            return;
        }

        // Check shadow sprite.
        if (ShwdowImage == null)
        {
            // 처음에 shadow 만든다.
            Shadow = new GameObject("Shadow");
            // Parenting the shadow to the block's parent keeps it in the same hierarchy. The depth
            // one below the block draws it behind.
            Shadow.transform.parent = transform.parent;
            Shadow.transform.localRotation = transform.localRotation;

            Vector3 shadowpos = transform.position;
            shadowpos.x += xoffset;
            shadowpos.y += yoffset;
            Shadow.transform.position = shadowpos;

            ShwdowImage = Shadow.AddComponent<UI2DSprite>();
            UI2DSprite goblockImage = transform.GetComponent<UI2DSprite>();
            ShwdowImage.sprite2D = goblockImage.sprite2D;
            // MakePixelPerfect resets the size to the sprite's native size, and the block's local
            // scale is then copied over it.
            ShwdowImage.MakePixelPerfect();
            ShwdowImage.color = new Color(0f, 0f, 0f, 0.3f);
            ShwdowImage.depth = goblockImage.depth - 1;
            Shadow.transform.localScale = transform.localScale;
        }
        else
        {
            UI2DSprite goblockImage = transform.GetComponent<UI2DSprite>();
            ShwdowImage.sprite2D = goblockImage.sprite2D;
            ShwdowImage.MakePixelPerfect();
            ShwdowImage.color = new Color(0f, 0f, 0f, 0.3f);
            ShwdowImage.depth = goblockImage.depth - 1;
            Shadow.transform.localScale = transform.localScale;
        }
    }

    void shadowUpdate()
    {
        // 도우일때는 shadow 없다.
        if (GameManager.Instance.currentBallInfo.name == "ball_dough")
        {
            return;
        }

        // Shdow update() 부분
        ShwdowImage.transform.localScale = this.transform.localScale;
        ShwdowImage.transform.localRotation = this.transform.localRotation;
        
        Vector3 shadow_position = this.transform.position;
        // For example, a parent lossyScale of 0.5 places the shadow 2 world units right and 3
        // down.
        shadow_position.x += xoffset*this.transform.parent.lossyScale.x;
        shadow_position.y += yoffset*this.transform.parent.lossyScale.y;
        ShwdowImage.transform.position = shadow_position;
    }
}
