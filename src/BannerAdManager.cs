/*
 * Shows an AdMob banner at the inspector-chosen position when this object starts, and hides it
 * again when the object is destroyed, both through AdMobTest.ShowBanner.
 */
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// バナー管理クラス
/// </summary>
public class BannerAdManager : MonoBehaviour
{
    // バナーを設置する場所
    [SerializeField]
    AdPosition _adPosition = AdPosition.Bottom;

    void Start()
    {
        BannerController(true);
    }

    void OnDestroy()
    {
        BannerController(false);
    }

    /// <summary>
    /// バナーをオンオフ
    /// </summary>
    /// <param name="value"></param>
    void BannerController(bool value)
    {
        // 広告を表示
        AdMobTest.ShowBanner(value, _adPosition);
    }
}
