/*
 * Wraps an ad SDK behind one persistent object. Start launches the SDK and prefetches a video.
 * Once DisableAds has set isAdsDisabled, every show call is skipped, and DisableAds also hides any
 * banner already on screen.
 */
using UnityEngine;

namespace ValvoVia {
    public class AdManager : PersistentSingleton<AdManager>
    {
        public bool isAdsDisabled = false;

        private void Start()
        {
            HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
            Debug.Log("Ads started");

            HZVideoAd.fetch("default");
        }

        public void DisableAds()
        {
            isAdsDisabled = true;
            HideBannerAd();
        }

        public void ShowInterstitialAd()
        {
            if (isAdsDisabled) return;
            HZInterstitialAd.show("default");
        }

        public void ShowVideoAd()
        {
            if (isAdsDisabled) return;
            // Falls back to an interstitial when no video is ready. In either case a new video is
            // fetched afterwards, so one may be ready for the next call.
            if (HZVideoAd.isAvailable("default"))
            {
                HZVideoAd.show("default");
            }
            else
            {
                ShowInterstitialAd();
            }
            HZVideoAd.fetch("default");
        }

        public void ShowBannerAd()
        {
            if (isAdsDisabled) return;
            HZBannerAd.show(HZBannerAd.POSITION_TOP);
        }

        public void HideBannerAd()
        {
            HZBannerAd.hide();
        }
    }
}
