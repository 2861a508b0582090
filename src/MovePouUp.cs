/*
 * On enable, moves the object 800 units up (movedown) or down, then tweens it back to its starting
 * local position over 0.5 s with a back-out ease.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MovePouUp : MonoBehaviour
{
    public bool movedown = true;
    void OnEnable()
    {
        Vector3 pos = this.transform.localPosition;
        if (movedown)
        {
            pos.y += 800;
        }
        else
        {
            pos.y -= 800;
        }
        this.transform.localPosition= pos;

        // Undoes the first offset, so the tween target is the starting position.
        TweenParms parms;
        if (movedown)
        {
            pos.y -= 800;
        }
        else 
        {
            pos.y += 800;
        }
        parms = new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack);
		HOTween.To(this.transform, 0.5f,  parms);
    }
}
