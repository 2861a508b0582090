/*
 * Implements a block that the player spins by touch. OnPress enlarges the block slightly and
 * records the touch angle. While pressed, LateUpdate turns the touch into an angle around the
 * block; once the change exceeds 3 degrees, it sets rotateDirection and broadcasts
 * "colorid|direction" so other blocks with the same colorid take that direction through
 * RotageBlockwithColor. Update turns the block each frame according to rotateDirection. OnClick
 * sets the direction to 0 and broadcasts that stop in the same way.
 */
using UnityEngine;
using Holoville.HOTween;

public class Block : MonoBehaviour
{
    private UI2DSprite blockImage;
    private Vector3 scale;

    /// <summary>
    /// While pressed, the block grows by 1% over duration seconds.
    /// </summary>
    private float scalerate = 1.01f;
    private float duration = 0.2f;

    /// <summary>
    /// Update turns the block 10 * speed degrees per second, which is 40 at the default speed.
    /// </summary>
    public float speed = 4f;
    public int rotateDirection = 0;

    private float minSize = 140f;

    // block info,  BoardData, action, exportData 함수에서 사용한다.
    public int bolckid;
    public int colorid;
    public int wtimesid;
    public int htimesid;
    public int angleid;

    // User touch. 
    private float newAngle;
    private float previousAngle;
    private bool wheelPressed;

    void Awake()
    {
        blockImage = transform.Find("block").GetComponent<UI2DSprite>();
        // The scale read in Awake is the rest scale that unPressed tweens back to.
        scale = transform.localScale;
    }

    void Start()
    {
        // Set Box2D size.
        if (gameObject.name != "departure")
        {
            // The collider takes the sprite's pixel size times the child's local scale, with each
            // side raised to at least minSize. For example, a 100x200 image at scale 1 gives
            // 140x200. The "departure" block keeps its collider unchanged.
            float width = blockImage.width * blockImage.transform.localScale.x;
            if (width < minSize)
            {
                width = minSize;
            }

            float height = blockImage.height * blockImage.transform.localScale.y;
            if (height < minSize)
            {
                height = minSize;
            }

            transform.GetComponent<BoxCollider>().size = new Vector3(width, height, 0f);
        }
    }

    void LateUpdate()
    {
        if (wheelPressed == false)
        {
            return;
        }

        if ( GameManager.Instance.game_over == true)
        {
            return;
        }

        // 원만 돌아가고, 화살표(arrow) 돌아가지 않도록,  돌아가면 ray에 arrow 글자가 클릭된다.
        RaycastHit arrowHit;
        if (Physics.Raycast(transform.position, Vector3.back, out arrowHit))
        {
            return;
        }

        bool pressed = false;
        Vector3 position = Vector3.zero;
        
        //모바일
        for (int i = 0; i < Input.touchCount; i++)
        {
            position = Camera.main.ScreenToWorldPoint(Convert3DPos(Input.GetTouch(i).position));
            pressed = true;
        }
		
        if (pressed)
        {
            newAngle = Angle2D(transform.position, position);
            float deltaAngle = newAngle - previousAngle;
            // The delta is wrapped into about ±180 so crossing the seam reads as a small turn. For
            // example, moving from 170 to -170 gives -340, which becomes +20.
            if (deltaAngle > 180)
            {
                deltaAngle = deltaAngle - 360;
            }
            else if (deltaAngle < -180)
            {
                deltaAngle = deltaAngle + 360;
            }

            // Movements of 3 degrees or less are ignored as jitter. A positive delta gives
            // direction 1, which Update applies as a negative z rotation.
            if (Mathf.Abs(deltaAngle) > 3)
            {
                if (deltaAngle > 0)
                {
                    this.rotateDirection = 1;
                }
                else
                {
                    this.rotateDirection = -1;
                }

                // 같은 색깔의 다른비행기도 돌아가도록, BroadcastAllExclude은 자신을 제외하고 broadcast한다.
                SpongeUtils.BroadcastAllExclude(this.transform.parent, this.transform, "RotageBlockwithColor", colorid + "|" + this.rotateDirection);
            }
            // Storing the angle on every pressed frame measures the delta frame to frame rather
            // than from the first touch.
            previousAngle = newAngle;
        }
        else
        {
            // With no touches, the visuals reset, but wheelPressed stays true until OnPress(false)
            // arrives.
            unPressed();
        }
    }

    private float Angle2D(Vector3 from, Vector3 to)
    {
        Vector2 dfrom = SpongeUtils.Direction2D(from, to);
        // Negating atan2 and adding 90 measures the angle clockwise from +y, giving [-90, 270).
        // Values from 180 to 270 then fold to negative, so the result lies in [-180, 180). For
        // example, straight down gives 180, which becomes -180.
        float angle = -Mathf.Atan2(dfrom.y, dfrom.x) * Mathf.Rad2Deg;	
        angle = angle + 90f;		// 날개가 y축 방향으로 시작하므로 
		if (angle >= 180 && angle <= 270) { // 컬러체인지 떄문에 화살표 방향(궤도) 전환을 일으킨다.
			angle = angle-360f;
		}
        return angle;
    }

    Vector3 Convert3DPos(Vector2 screenPos)
    {
        Vector3 pos = screenPos;
        // The block's world z becomes the depth that ScreenToWorldPoint uses for the touch.
        pos.z = this.transform.position.z;
        return pos;
    }

    public void OnPress(bool isPressed)   // MouseListener에서 받는다.
    {
        // GameOver 시점에 3D블럭(화살표,원)을 OnPress(false);를 호출하여 더이상 클릭이 되지 않도록 했다. 
        if (GameManager.Instance.game_over == true)
        {
            return;
        }
        Vector3 wPos = Vector3.zero;
        //모바일
        for (int i = 0; i < Input.touchCount; i++)
        {
            wPos = Camera.main.ScreenToWorldPoint(Convert3DPos(Input.GetTouch(i).position));
        }

        if (isPressed)
        {
            // Setting previousAngle equal to newAngle makes the first drag frame start from a zero
            // delta.
            newAngle = Angle2D(transform.position, wPos);
            previousAngle = newAngle;
        }
        wheelPressed = isPressed;

        if (isPressed)
        {
            TweenParms parms = new TweenParms()
                .Prop("localScale", new Vector3(scale.x * scalerate, scale.y * scalerate, 1))
                .Ease(Holoville.HOTween.EaseType.EaseOutBounce);
            HOTween.To(transform, duration, parms);
            blockImage.alpha = 0.8f;
        }
        else
        {
            unPressed();
        }
    }
	
	void Update() {
		if (rotateDirection != 0) {
			// Each frame rotates by -deltaTime * 10 * speed * direction degrees about z. For
			// example, at 60 fps with speed 4 and direction 1, that is about -0.67 degrees.
			transform.rotation *= Quaternion.Euler(Vector3.forward * (-Time.deltaTime * 10 * speed * rotateDirection));
		}
	} 

    private void unPressed()
    {
        previousAngle = 0;

        TweenParms parms = new TweenParms()
            .Prop("localScale", scale)
            .Ease(Holoville.HOTween.EaseType.EaseOutBounce);
        HOTween.To(transform, duration, parms);
        blockImage.alpha = 1f;
    }

    private void RotageBlockwithColor(string strMsg)
    {
        // The message is "colorid|direction", as built in LateUpdate and OnClick. Blocks of
        // another colour ignore it.
        string[] strRecv = strMsg.Split('|');
        int color = int.Parse(strRecv[0]);
        if (colorid == color)
        {
            this.rotateDirection = int.Parse(strRecv[1]);
        }
    }

    void OnClick() {
        if (GameManager.Instance.game_over == true)
        {
            return;
        }

        this.rotateDirection = 0;

        // 같은 색깔의 다른비행기도 돌아가도록, BroadcastAllExclude은 자신을 제외하고 broadcast한다.
        SpongeUtils.BroadcastAllExclude(this.transform.parent, this.transform, "RotageBlockwithColor", colorid + "|" + this.rotateDirection);
    }
}
