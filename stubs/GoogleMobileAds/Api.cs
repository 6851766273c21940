// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api). The real plug-in needs
// Unity on a phone and Google's ad servers, neither of which can be had here. This plain
// replacement loads and shows nothing over a network: each ad keeps what was asked of it (its
// unit id, request, whether it is shown and where) so the game's ad code runs and can be checked.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string appId { get; private set; }

        public static void Initialize(string appId)
        {
            MobileAds.appId = appId;
        }
    }

    public class AdRequest
    {
        public Dictionary<string, string> extras { get; } = new Dictionary<string, string>();
        public List<string> testDevices { get; } = new List<string>();

        public class Builder
        {
            readonly AdRequest _request = new AdRequest();

            public Builder AddExtra(string key, string value)
            {
                _request.extras[key] = value;
                return this;
            }

            public Builder AddTestDevice(string deviceId)
            {
                _request.testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return _request;
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int width { get; }
        public int height { get; }

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }

    public class BannerView
    {
        public string unitId { get; }
        public AdSize size { get; }
        public AdPosition position { get; private set; }
        public AdRequest request { get; private set; }
        public bool isShown { get; private set; }

        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            this.unitId = unitId;
            this.size = size;
            this.position = position;
            isShown = true;
        }

        public void LoadAd(AdRequest request) { this.request = request; }
        public void Show() { isShown = true; }
        public void Hide() { isShown = false; }
        public void SetPosition(AdPosition position) { this.position = position; }
    }

    public class InterstitialAd
    {
        public string unitId { get; }
        public AdRequest request { get; private set; }
        public bool isLoaded { get; private set; }
        public int showCount { get; private set; }

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        // An interstitial is used once: after it is shown it loads nothing more, and a new one
        // must be created.
        public void LoadAd(AdRequest request)
        {
            if (showCount > 0)
                return;
            this.request = request;
            isLoaded = true;
        }

        public void Show()
        {
            if (!isLoaded)
                return;
            isLoaded = false;
            showCount++;
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        public string unitId { get; private set; }
        public AdRequest request { get; private set; }
        public bool isLoaded { get; private set; }

        public void LoadAd(AdRequest request, string unitId)
        {
            this.request = request;
            this.unitId = unitId;
            isLoaded = true;
        }

        // A loaded ad plays to its end at once and rewards once; with none loaded nothing happens.
        public void Show()
        {
            if (!isLoaded)
                return;
            isLoaded = false;
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
        }
    }
}
