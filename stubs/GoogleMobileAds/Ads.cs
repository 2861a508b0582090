// Plain stand-in for Google Mobile Ads; no ads are served.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    /// <summary>
    /// The library's Reward carries a Type and an Amount; this stub's Reward carries neither.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    /// <summary>An ad that is loaded by LoadAd and shown once.</summary>
    public class LoadedAd
    {
        protected bool loaded;

        public bool IsLoaded()
        {
            return loaded;
        }

        protected bool Shown(string kind)
        {
            if (!loaded)
                return false;
            Console.WriteLine("ad: " + kind + " shown");
            loaded = false;
            return true;
        }
    }

    public class InterstitialAd : LoadedAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string unitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        // The ad is closed as soon as it is shown.
        public void Show()
        {
            if (Shown("interstitial") && OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class BannerView
    {
        public BannerView(string unitId, AdSize size, AdPosition position)
        {
        }

        /// <summary>
        /// In this stub, loading does not display the banner; the library shows a banner once it
        /// has loaded.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            Console.WriteLine("ad: banner shown");
        }

        public void Hide()
        {
            Console.WriteLine("ad: banner hidden");
        }
    }

    public class RewardBasedVideoAd : LoadedAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string unitId)
        {
            loaded = true;
        }

        // The video is watched to its end as soon as it is shown.
        public void Show()
        {
            if (Shown("rewarded video") && OnAdRewarded != null)
                OnAdRewarded(this, new Reward());
        }
    }
}
