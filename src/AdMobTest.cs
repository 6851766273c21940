/*
 * Wraps the Google Mobile Ads plugin for one banner, one interstitial and the shared rewarded
 * video. Initialize must run first. It starts the SDK and stores the AdType that every create and
 * load method reads to choose the ad unit and build the request. Debug uses the TEST_ units,
 * Debug_TestDevice uses the real units and marks TEST_DEVICEID as a test device, and Release uses
 * the real units plainly. Showing an interstitial or rewarded ad starts loading the next one at
 * once.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public static class AdMobTest
{
    public enum AdType
    {
        Debug = 0,
        Debug_TestDevice = 1,
        Release = 2,
    }

    #region DefineIDs
    public const string ADID_APPLICATION = "YOUR_ADMOB_APP_ID";
    public const string ADID_BANNER = "YOUR_ADMOB_BANNER_UNIT_ID";
    public const string ADID_FULLSIZE = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    public const string ADID_REWARD = "YOUR_ADMOB_REWARD_UNIT_ID";

    public const string TEST_BANNER = "ca-app-pub-3940256099942544/6300978111";
    public const string TEST_FULLSIZE = "ca-app-pub-3940256099942544/1033173712";
    public const string TEST_REWARD = "ca-app-pub-3940256099942544/5224354917";

    public const string TEST_DEVICEID = "YOUR_TEST_DEVICE_ID";

    /// <summary>
    /// Defaults to Debug (value 0) if Initialize never ran, so loads would then use the TEST_
    /// units.
    /// </summary>
    private static AdType adType { get; set; }
    #endregion

    #region Baseline
    /// <summary>
    /// Must be called before any create method. A later call changes the AdType for later loads
    /// only, not for ads already loaded.
    /// </summary>
    public static void Initialize(AdType adType)
    {
        MobileAds.Initialize(ADID_APPLICATION);
        AdMobTest.adType = adType;
    }
    #endregion

    #region Banner
    public static BannerView bannerAd { get; set; }

    public static void CreateBanner()
    {
        string id = "";
        AdRequest request = null;

        // Every branch adds the max_ad_content_rating extra set to G, which limits served ads to
        // general-audience content. The branches differ only in unit ID and the test-device flag.
        switch (adType)
        {
            case AdType.Debug:
                id = TEST_BANNER;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .Build();
                break;

            case AdType.Debug_TestDevice:
                id = ADID_BANNER;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .AddTestDevice(TEST_DEVICEID)
                    .Build();
                break;

            case AdType.Release:
                id = ADID_BANNER;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .Build();
                break;
        }

        // Each call builds a new top banner and drops the reference to the previous one. The
        // banner is loaded and then hidden, so it appears only through ShowBanner(true, ...).
        bannerAd = new BannerView(id, AdSize.Banner, AdPosition.Top);
        bannerAd.LoadAd(request);
        bannerAd.Hide();
    }

    /// <summary>
    /// Needs CreateBanner to have run first. The position is set before Show so the banner appears
    /// at the requested edge.
    /// </summary>
    public static void ShowBanner(bool value, AdPosition adPosition)
    {
        if (value)
        {
            bannerAd.SetPosition(adPosition);
            bannerAd.Show();
        }
        else
        {
            bannerAd.Hide();
        }
    }
    #endregion

    #region Fullsize
    public static InterstitialAd interstitialAd { get; set; }

    /// <summary>
    /// Replaces interstitialAd with a fresh instance and starts loading it; ShowFullsize needs this
    /// to have run once.
    /// </summary>
    public static void CreateFullsize()
    {
        string id = "";
        AdRequest request = null;

        switch (adType)
        {
            case AdType.Debug:
                id = TEST_FULLSIZE;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .Build();
                break;

            case AdType.Debug_TestDevice:
                id = ADID_FULLSIZE;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .AddTestDevice(TEST_DEVICEID)
                    .Build();
                break;

            case AdType.Release:
                id = ADID_FULLSIZE;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .Build();
                break;
        }

        interstitialAd = new InterstitialAd(id);
        interstitialAd.LoadAd(request);
    }

    public static void ShowFullsize()
    {
        interstitialAd.Show();
        // Starts the next load right after showing, so a later ShowFullsize has an ad ready; a
        // shown interstitial can't load again, so a new one is created with the same request.
        CreateFullsize();
    }

    #endregion

    #region RewardBasedVideoAd
    public static RewardBasedVideoAd rewardAd { get; set; }

    /// <summary>
    /// Takes the plugin's single rewarded instance and starts its first load; ShowRewardAd needs
    /// rewardAd set.
    /// </summary>
    public static void CreateOpener()
    {
        rewardAd = RewardBasedVideoAd.Instance;
        LoadAd();
    }

    public static void ShowRewardAd()
    {
        rewardAd.Show();
        LoadAd();
    }

    private static void LoadAd()
    {
        string id = "";
        AdRequest request = null;

        switch (adType)
        {
            case AdType.Debug:
                id = TEST_REWARD;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .Build();
                break;

            case AdType.Debug_TestDevice:
                id = ADID_REWARD;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .AddTestDevice(TEST_DEVICEID)
                    .Build();
                break;

            case AdType.Release:
                id = ADID_REWARD;
                request = new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", "G")
                    .Build();
                break;
        }

        // The unit ID goes with the request because the shared rewarded instance isn't bound to
        // one unit.
        rewardAd.LoadAd(request, id);
    }
    #endregion
}
