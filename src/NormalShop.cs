/*
 * Handles the normal-mode shop buttons, turning purchases into WeaponManager calls by weapon index
 * (hammer 1, shotgun 2, valcan 3, artillery 4), and grants gold when a rewarded ad completes. The
 * ad handler is subscribed in Start and removed in OnDestroy, so a destroyed shop is not called.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class NormalShop : MonoBehaviour {
  [SerializeField] private Text _shotgunCount;
  [SerializeField] private Text _valcanCount;

  /// <summary>
  /// The ammo labels stay hidden until the first shotgun or valcan purchase.
  /// </summary>
  private void Awake()
  {
    _shotgunCount.gameObject.SetActive( false );
    _valcanCount.gameObject.SetActive( false );
  }

  public void OnBuyHammerClick( BuyButton buyButton )
  {
    WeaponManager.instance.SetWeaponEnable( 1 );
  }

  public void OnBuyShotgunClick( BuyButton buyButton )
  {
    // A weapon button unlocks the weapon; a bullet button adds ammunition to it instead.
    if(!buyButton.isBullet)
      WeaponManager.instance.SetWeaponEnable(2);
    else
      WeaponManager.instance.AddBullets(2);

    if ( !_shotgunCount.gameObject.activeSelf )
      _shotgunCount.gameObject.SetActive( true );

    _shotgunCount.text = "x" + WeaponManager.instance.GetBulletCount( 2 );
  }

  public void OnBuyValcanClick( BuyButton buyButton )
  {
    if(!buyButton.isBullet)
      WeaponManager.instance.SetWeaponEnable(3);
    else
      WeaponManager.instance.AddBullets(3);

    if ( !_valcanCount.gameObject.activeSelf )
      _valcanCount.gameObject.SetActive( true );

    _valcanCount.text = "x" + WeaponManager.instance.GetBulletCount( 3 );
  }

  public void OnBuyArtilleryClick( BuyButton buyButton )
  {
    WeaponManager.instance.SetWeaponEnable( 4 );
  }

  public void Start()
  {
    AdMobTest.rewardAd.OnAdRewarded += RewardEvent;
  }

  public void ShowAd_AddGold()
  {
    AdMobTest.ShowRewardAd();
  }

  /// <summary>
  /// Each completed rewarded ad grants 1,000,000 gold.
  /// </summary>
  private void RewardEvent( object sender, Reward e )
  {
    GameManager.instance.AddGolds( 1000000 );
  }

  private void OnDestroy()
  {
    AdMobTest.rewardAd.OnAdRewarded -= RewardEvent;
  }
}
