/*
 * A two-layer bar. Setting fillAmount tweens Fore in foreTime (0.3 s) and Middle in middleTime
 * (1.2 s) toward the same value, so Middle trails behind to show recent change. The getter returns
 * Fore's current value, which may be mid-tween.
 */
using System.Timers;
using UnityEngine;
using Holoville.HOTween;

public class HealthBar : MonoBehaviour
{
    public UI2DSprite Fore;
    public UI2DSprite Middle;

    public float foreTime = 0.3f;
    public float middleTime = 1.2f;

    void Start()
    {
    }

    public void Init() 
    {
        // Kills running tweens first so they cannot overwrite the reset to full.
        HOTween.Kill(Fore);
        Fore.fillAmount = 1;
        if (Middle != null)
        {
            HOTween.Kill(Middle);
            Middle.fillAmount = 1;
        }
    }

    public float fillAmount
    {
        get
        {
            return Fore.fillAmount;
        }
        set
        {
            if (Middle != null)
            {
                TweenParms parms = new TweenParms().Prop("fillAmount", value).Ease(EaseType.EaseOutQuart);
                HOTween.To(Middle, middleTime, parms);
            }
            if (Fore != null)
            {
                TweenParms parms = new TweenParms().Prop("fillAmount", value).Ease(EaseType.EaseOutQuart);
                HOTween.To(Fore, foreTime, parms);
            }
        }
    }
}
