/*
 * Sniper-mode shop that buys bullets for weapon 0 and lives, showing each count in _countTexts (0
 * bullets, 1 lives). It grants gold on rewarded ads through a handler held between Start and
 * OnDestroy.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class SniperShop : MonoBehaviour
{
  [SerializeField] Text[] _countTexts;

  private void Start()
  {
    AdMobTest.rewardAd.OnAdRewarded += RewardEvent;
  }

  private void OnDestroy()
  {
    AdMobTest.rewardAd.OnAdRewarded -= RewardEvent;
  }

  private void OnEnable()
  {
    var bulletCount = WeaponManager.instance.GetBulletCount( 0 );
    _countTexts[ 0 ].text = "x" + bulletCount;

    // On opening, sandbox rounds show the sandbox life count and normal rounds show the game's
    // count.
    int lifeCount = Settings.isSandbox ? SandboxSettings.lives : GameInfo.lives;

    _countTexts[ 1 ].text = "x" + lifeCount;
  }

  public void BuyBulletClick()
  {
    WeaponManager.instance.AddBullet( 0 );

    int bulletCount = WeaponManager.instance.GetBulletCount( 0 );
    _countTexts[ 0 ].text = "x" + bulletCount;
  }

  public void BuyLifeClick()
  {
    GameManager.instance.AddLife();

    int lifeCount = GameInfo.lives;
    _countTexts[ 1 ].text = "x" + lifeCount;
  }

  public void AddGoldByAd()
  {
    AdMobTest.ShowRewardAd();
  }

  private void RewardEvent( object sender, Reward e )
  {
    GameManager.instance.AddGolds( 1000000 );
  }
}
