/*
 * On enable, changes the attached sprite's alpha in 0.05-second ticks over about fadetime seconds.
 * "FadeOut" raises alpha from 0 to 1 and keeps the object. "FadeIn" lowers alpha from 1 to 0 and
 * then destroys the game object.
 */
using UnityEngine;
using System.Collections;

public class FadeInOut : MonoBehaviour {

    private UI2DSprite fadeimage;
    public bool fadeout = true;
    public float fadetime = 1f;
    void OnEnable()
    {
        fadeimage = this.GetComponent<UI2DSprite>();
        if (fadeout)
        {
            StartCoroutine("FadeOut");
        }
        else
        {
            StartCoroutine("FadeIn");
        }
    }

    IEnumerator FadeIn()
    {
        // Each tick steps by 0.05/fadetime, so fadetime 1 gives about 20 steps. The bound lets one
        // step go past the end value so the fade reaches it fully.
        for (float i = 1; i >= -0.05f / fadetime; i -= 0.05f / fadetime)
        {
            fadeimage.alpha =  i;
            yield return new WaitForSeconds(.05f);
        }
        Destroy(this.gameObject);
    }

    IEnumerator FadeOut()
    {
        for (float i = 0; i <= 1 + 0.05f/ fadetime; i += 0.05f / fadetime)
        {
            fadeimage.alpha = i;
            yield return new WaitForSeconds(.05f);
        }
    }
}
