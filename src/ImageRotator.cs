/*
 * Swings the object about z between fromdegree and todegree in steps of degreeoffset. Each step is
 * a 0.3 s tween after a 0.5 s delay, and its completion calls doRotate again, so the swing repeats
 * without end. Start overwrites fromdegree with the current angle.
 */
using UnityEngine;
using Holoville.HOTween;

public class ImageRotator : MonoBehaviour
{

    public float fromdegree;
    public float todegree;
    public float degreeoffset;
    public float nextDegree;
    private bool rotateLeft;
    private int reverse;

    // Use this for initialization
    void Start()
    {
        // Quaternion z is sin(angle/2) and w is cos(angle/2), so their Atan2 is half the start angle.
        this.fromdegree = this.nextDegree = Mathf.Atan2(this.transform.localRotation.z, this.transform.localRotation.w) * Mathf.Rad2Deg * 2;
        // Both branches start with reverse at 1. The sign of degreeoffset only chooses which bound
        // checks apply: a positive offset climbs toward todegree and a negative one falls toward
        // it.
        if (this.degreeoffset > 0f)
        {
            this.reverse = 1;
            this.rotateLeft = true;
        }
        else
        {
            this.reverse = 1;
            this.rotateLeft = false;
        }
        this.doRotate();
    }

    private void doRotate()
    {

        if (this.rotateLeft)
        {
            // Example: from 0, to 30, offset 20 gives 20, then 30 (clamped, reverse −1), then 10,
            // then −10 clamped to 0 (reverse 1), and so on.
            this.nextDegree += this.degreeoffset * this.reverse;
            if (this.reverse > 0)
            {
                if (this.nextDegree > this.todegree)
                {
                    this.nextDegree = this.todegree;
                    this.reverse = -1;
                }
            }
            else if (this.nextDegree < this.fromdegree)
            {
                this.nextDegree = this.fromdegree;
                this.reverse = 1;
            }
        }
        else
        {
            this.nextDegree += this.degreeoffset * this.reverse;
            if (this.reverse > 0)
            {
                if (this.nextDegree < this.todegree)
                {
                    this.nextDegree = this.todegree;
                    this.reverse = -1;
                }
            }
            else if (this.nextDegree > this.fromdegree)
            {
                this.nextDegree = this.fromdegree;
                this.reverse = 1;
            }
        }

		// The completion callback chains the next step, which keeps the loop running.
		HOTween.To(this.transform, 0.3f,  new TweenParms().Prop("localRotation", Quaternion.Euler(0f, 0f, this.nextDegree)).Delay(0.5f).OnComplete(delegate
				{
					this.doRotate();
				}));


    }




}
