/*
 * Runs the gold shop: it shows store prices for five in-app products, starts purchases through the
 * native side and grants gold for watched reward videos. A purchase shows a Waiting overlay and
 * starts a 30-second HOTween delay, which calls InAppTimeout to report a billing error. Results
 * come back through GameManager.FromNative, which adds gold and broadcasts updateGold. This
 * class's updateGold then hides the overlay, plays a sound on success and refreshes the counter.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using Holoville.HOTween;
using UnityEngine.SceneManagement;


public class BuyGold : MonoBehaviour {
    /// <summary>
    /// Holds the video button last pressed; VideoRewarded later reads the reward amount beside it.
    /// </summary>
    GameObject RewardBtn;
    public IncreasingNum GoldNum;
    void Start()
    {
        GameObject list = transform.Find("List").gameObject;
        if (GameManager.Instance.priceList != null)
        {
            // Rows Inapp1 to Inapp5 take priceList entries 0 to 4. The list is null until the
            // native side sends prices, so labels keep their existing text until then.
            for (int i = 1; i < 6; i++)
            {
                list.transform.Find("Inapp" + i).Find("btn/num").GetComponent<UILabel>().text = GameManager.Instance.priceList[i-1];
            }
        }

        if (SceneManager.GetActiveScene().name == "Map")
            transform.Find("Bg/Gold").gameObject.SetActive(false);
        else
            GoldNum.SetInitNum(EncryptedPlayerPrefs.GetInt("gold"));
    }
    public void buyClick(GameObject obj)
    {
        // The parent name minus its five-letter prefix gives the index. For example, Inapp3 gives
        // 3, which maps to PID[2], gold_5500.
        int index = int.Parse(obj.transform.parent.gameObject.name.Substring(5));
        if (index > 0)
        {
            transform.Find("Waiting").gameObject.SetActive(true);
            
            // A zero-length tween delayed by 30 seconds acts only as a timeout timer on this
            // transform.
            TweenParms tweenParms = new TweenParms()
                .Prop("localPosition", transform.localPosition)
                .Delay(30)
                .OnComplete(()=>{
                    InAppTimeout();
                });
            HOTween.To(transform, 0.0f, tweenParms);            
            
            // In debug mode a 2-second delay fakes a successful purchase instead of calling native
            // billing.
            if (GameManager.Instance.debugMode)
            {
                HOTween.To(transform, 0.0f, new TweenParms()
                .Prop("localPosition", transform.localPosition)
                .Delay(2)
                .OnComplete(()=>{
                    getfakeFromPhone(GameManager.Instance.PID[index - 1]);
                }));
            }
            else
            {
                GameManager.Instance.ToMobileNative("BILLING", GameManager.Instance.PID[index - 1]);
            }
        }
    }
    void getfakeFromPhone(string value)
    {
        // Kills the tweens on this transform, including the timeout, before reporting the fake
        // purchase as a billing result.
        HOTween.Kill(transform);
        GameManager.Instance.FromNative("BILLING|" + value);
    }
    void InAppTimeout()
    {
        GameManager.Instance.FromNative("BILLING|error");
    }
    public void videoClick(GameObject obj)
    {
        RewardBtn = obj;
        // If no video is ready, another load is requested, and this tap shows nothing.
        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            RewardBasedVideoAd.Instance.Show();
        }
        else
        {
            GameManager.Instance.RequestRewardBasedVideo();
        }
    }
    public void VideoRewarded()
    {
        // The amount comes from the number label next to the button with X removed, so a label of
        // X50 grants 50 gold.
        int rewardedGold = int.Parse(RewardBtn.transform.parent.Find("number").GetComponent<UILabel>().text.Replace("X", string.Empty).Trim());

        EncryptedPlayerPrefs.SetInt("gold", EncryptedPlayerPrefs.GetInt("gold") + rewardedGold);
        SpongeUtils.BroadcastAll("updateGold", "update");
    }
    void updateGold(string result)
    {
        // Only a billing success sends ok. The update and error results skip the sound but still
        // hide the overlay and refresh the gold.
        if (result == "ok")
        {
            GameManager.Instance.Effect_sound(Resources.Load("Sounds/zem", typeof(AudioClip)) as AudioClip);
        }
        transform.Find("Waiting").gameObject.SetActive(false);
        GoldNum.SetNum(EncryptedPlayerPrefs.GetInt("gold"));
    }
}
