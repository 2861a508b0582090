/*
 * Runs a single stage button. On Start it derives the global stage number from its own name and
 * its grandparent's chapter name, chooses an unlocked or locked background, and for unlocked
 * stages fills up to three stars from the saved count. Pressing scales the button up 8% with a
 * bounce, and releasing or dragging off restores the scale captured in Start. A click is forwarded
 * to target with SendMessage.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class StageBtn : MonoBehaviour
{
    public GameObject target;
    /// <summary>
    /// Names the method called on target; MapScene sets target when it builds these buttons.
    /// </summary>
    public string message = "OnClick";
    public Sprite[] star_filled;
    public Sprite[] stageBg;

    /// <summary>
    /// Stores the rest scale, captured in Start, that the press and release tweens work against.
    /// </summary>
    private Vector3 scale;
    private float scalerate = 1.08f;
    private float duration = 0.1f;

    void Start()
    {
        scale = transform.localScale;
        // For example, "StageBtn5" under "Chapter3" gives 5 + 40 = 45.
        int i = int.Parse(gameObject.name.Replace("StageBtn", string.Empty));
        int chapter = int.Parse(transform.parent.parent.gameObject.name.Replace("Chapter", string.Empty));
        i += (chapter - 1) * 20;
        if(i <= GameManager.Instance.highstage)
        {
            transform.Find("Bg").GetComponent<UI2DSprite>().sprite2D = stageBg[1];
        }
        else
        {
            transform.Find("Bg").GetComponent<UI2DSprite>().sprite2D = stageBg[0];
        }
        GameObject star = transform.Find("Star").gameObject;
        if(i <= GameManager.Instance.highstage)
        {
            // Stars j below the saved count are filled. A count of 2 fills Star1 and Star2, and
            // any count of 3 or more fills all three.
            int numStar = EncryptedPlayerPrefs.GetInt("Star_" + i, 0);
            for (int j = 0; j < 3; j ++)
            {
                if(j < numStar)
                {
                    star.transform.Find("Star" + (j + 1)).GetComponent<UI2DSprite>().sprite2D = star_filled[1];
                }
                else
                {
                    star.transform.Find("Star" + (j + 1)).GetComponent<UI2DSprite>().sprite2D = star_filled[0];
                }
            }
        }
    }
    
    public void OnDrag(Vector2 delta)
    {
        // Restores the scale when a 10-unit raycast from the touch misses or hits a different
        // collider.
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit, 10) || !hit.collider.gameObject.Equals(gameObject))
            OnDragOut ();
    }

    void OnDragOut()
    {
        TweenParms parms = new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutBounce);
        HOTween.To(transform, duration, parms);
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            TweenParms parms = new TweenParms().Prop("localScale", new Vector3(scale.x * scalerate, scale.y * scalerate, 1f)).Ease(EaseType.EaseOutBounce);
            HOTween.To(transform, duration, parms);
        }
        else
        {
            // With the default duration of 0.1, the delay is zero.
            Invoke("OnDragOut", duration - 0.1f);
        }
    }

    void OnClick()
    {
        // Scaled WaitForSeconds never elapses while timeScale is 0, so the message is sent at once
        // in that case.
        if (Time.timeScale > 0f) {
            StartCoroutine(sendEvent(duration));
        } else if(target) {
            target.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        GameManager.Instance.Btn_sound();
    }

    /// <summary>
    /// Waits, then sends the message only if target still exists.
    /// </summary>
    IEnumerator sendEvent(float delayTime) {
        yield return new WaitForSeconds(delayTime);

        if(target) {
            target.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
