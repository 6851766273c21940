// Jobs 8 to 14: the normal level table, the difficulty choice, the shop, whacking moles, the
// weapons, the round's end and the result panels.
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NormalTests : GameTest
{
    [Fact]
    public void TableOpensLevelOneShowsRecordsAndPages()
    {
        // Each Normal_LevelN string is a list after open: records for Easy, Normal, Hard and Hell
        // (-1 locked) and a star count for the table. Normal_Level1 is the button Level2 with 1
        // star; Normal_Level12 is level 13, the Level3 button of page two with 4 stars.
        PlayerPrefs.SetString("Normal_Level1", "open,3,2,-1,-1,1");
        PlayerPrefs.SetString("Normal_Level12", "open,0,0,-1,-1,4");
        PlayerPrefs.SetInt("totalKill", 12345);
        PlayerPrefs.SetInt("highScore", 6789);
        ToTable("Normal");

        // Level 1's entry is created on loading the table when it is missing, with Easy open and
        // no stars.
        Assert.Equal("open,0,0,-1,-1,0", PlayerPrefs.GetString("Normal_Level0"));
        Assert.Equal("12,345", TextOf("TotalKills"));
        Assert.Equal("6,789", TextOf("HighScore"));
        // Level3 (Normal_Level2) has no entry, so it is locked and its lock image shows.
        Assert.Equal("2", TextOf("Level2Number"));
        Assert.True(Interactable("Level2"));
        Assert.Null(Find("Level2Lock"));
        Assert.Equal(1, Look.Stars("Level2"));
        Assert.False(Interactable("Level3"));
        Assert.NotNull(Find("Level3Lock"));

        Run("click NextPage");
        // Ten levels per page: page two starts at 11, and a second NextPage wraps back to page 0,
        // the page saved in normalPage.
        Assert.Equal("11", TextOf("Level1Number"));
        Assert.Equal(4, Look.Stars("Level3"));
        Assert.Equal(1, PlayerPrefs.GetInt("normalPage"));
        Run("click NextPage");
        Assert.Equal("1", TextOf("Level1Number"));
        Assert.Equal(0, PlayerPrefs.GetInt("normalPage"));

        // Both Escape and the table's Back button return to the main menu.
        Run("key Escape");
        Assert.Equal("Scene_Mainmenu", Host.sceneName);
        Run("click Start", "click Normal", "wait 0.1", "click Back", "wait 0.1");
        Assert.Equal("Scene_Mainmenu", Host.sceneName);
    }

    [Fact]
    public void DifficultyPanelOpensClosesAndStartsTheRound()
    {
        // From open,4,1,0,-1,1: Easy shows 4 stars, Normal 1, Hard is open with 0, Hell is locked.
        PlayerPrefs.SetString("Normal_Level0", "open,4,1,0,-1,1");
        PlayerPrefs.SetString("isFirst", "false");
        ToTable("Normal");
        Assert.Null(Find("DifficultPanel"));

        // A locked level ignores the click, while a second click on Level1 closes the panel, just
        // as DifficultBack does.
        Run("click Level3");
        Assert.Null(Find("DifficultPanel"));
        Run("click Level1");
        Assert.NotNull(Find("DifficultPanel"));
        Assert.Equal(4, Look.Stars("Easy"));
        Assert.Equal(1, Look.Stars("Normal"));
        Assert.True(Interactable("Hard"));
        Assert.False(Interactable("Hell"));
        Assert.NotNull(Find("HellLock"));
        Run("click Level1");
        Assert.Null(Find("DifficultPanel"));
        Run("click Level1", "click DifficultBack");
        Assert.Null(Find("DifficultPanel"));

        // Level1 gives currentLevel 0 and Hard gives difficult 3 and a start time of 31 seconds.
        Run("click Level1", "click Hard", "wait 0.1");
        Assert.Equal("Scene_Gameplay", Host.sceneName);
        Assert.Equal(0, Settings.currentLevel);
        Assert.Equal(3, Settings.difficult);
        Assert.Equal(31f, Settings.startTime);
    }

    [Fact]
    public void ShopSellsWhatTheGoldCoversThenTheRoundStarts()
    {
        PlayerPrefs.SetInt("gold", 6000);
        ToNormalShop();
        Run("wait 0.1");
        Assert.Equal("6,000 g", TextOf("ShopGold"));

        // With 6,000 gold the shotgun is refused, while the hammer costs 5,000 and leaves 1,000.
        Run("click BuyShotgun");
        Assert.Equal(6000, GameManager.instance.gold);
        Assert.False(Interactable("Weapon_Shotgun"));
        Run("click BuyHammer");
        Assert.Equal(1000, GameManager.instance.gold);
        Assert.True(Interactable("Weapon_Hammer"));

        Run("click AdGold", "click BuyShotgun", "click BuyShotgunAmmo", "click BuyValcan", "click BuyArtillery");
        // AdGold's 1,000,000 less 10,000, 2,000, 20,000 and 30,000 for the four buys in click
        // order.
        Assert.Equal(1000 + 1000000 - 10000 - 2000 - 20000 - 30000, GameManager.instance.gold);
        Assert.Equal("x24", TextOf("ShotgunCount"));
        Assert.Equal("Bullets: 24", TextOf("Bullets"));
        Assert.Equal("x60", TextOf("ValcanCount"));
        Assert.Equal("Artil 1", TextOf("ArtilleryText"));
        // Losing focus writes the current gold to PlayerPrefs.
        Run("send Game OnApplicationFocus false");
        Assert.Equal(GameManager.instance.gold, PlayerPrefs.GetInt("gold"));

        Run("click ShopOk");
        Assert.Null(Find("ShopOk"));
        // The round starts between 0.5 and 1.1 seconds after ShopOk.
        Run("wait 0.5");
        Assert.False(GameInfo.isPlaying);
        Run("wait 0.6");
        Assert.True(GameInfo.isPlaying);
    }

    [Fact]
    public void TappingAMoleAtTheTopScoresPerfect()
    {
        ToNormalShop();
        Run("click ShopOk");
        var mole = WaitForMoleAtTop(MoleType.Normal);
        // Tap aims half a unit above the mole's position; a tap at the top scores 200, gold 2,000
        // and one kill.
        Tap(mole);
        Assert.Equal(MoleType.Dead, mole.moleType);
        Assert.Equal(200, GameInfo.score);
        Assert.Equal("Score: 200", TextOf("Score"));
        Assert.Equal(2000, GameManager.instance.gold);
        Assert.Equal(1, GameInfo.killCount);
    }

    [Fact]
    public void WeaponsNeedUnlockingValcanAndArtilleryHitMoles()
    {
        PlayerPrefs.SetInt("gold", 100000);
        ToNormalShop();
        // A weapon not yet bought cannot be chosen; the current index stays at 0.
        Run("click Weapon_Valcan");
        Assert.Equal(0, WeaponManager.instance.currentIndex);
        Run("click BuyValcan", "click BuyArtillery", "click ShopOk", "click Weapon_Valcan");
        Assert.Equal("Valcan", WeaponManager.instance.currentWeapon.weaponName);

        var mole = WaitForMoleAtTop();
        var p = Camera.main.WorldToScreenPoint(mole.position);
        // Holding on the mole for half a second with Valcan kills it and spends some of the 60
        // rounds.
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "hold {0} {1} 0.5", p.x, p.y));
        Assert.Equal(MoleType.Dead, mole.moleType);
        Assert.True(WeaponManager.instance.GetBulletCount(3) < 60);

        int kills = GameInfo.killCount;
        Assert.Equal("Artil 1", TextOf("ArtilleryText"));
        // The artillery button is disabled once fired; within 25 seconds it has killed moles and
        // its charge is spent.
        Run("click Artillery");
        Assert.False(Interactable("Artillery"));
        Run("wait 25");
        Assert.True(GameInfo.killCount > kills);
        Assert.Equal(0, WeaponManager.instance.GetBulletCount(4));
        Assert.Equal("Artil 0", TextOf("ArtilleryText"));
    }

    [Fact]
    public void RoundWithoutWhackingEndsInGameOverAndSavesKills()
    {
        PlayerPrefs.SetInt("totalKill", 10);
        ToNormalShop();
        // Forty seconds without a hit use up every life, which gives the game-over panel, not the
        // clear panel; totalKill stays at 10 since nothing was killed.
        Run("click ShopOk", "wait 40");
        Assert.Equal(0, GameInfo.lives);
        Assert.NotNull(Find("GameoverPanel"));
        Assert.Null(Find("ClearPanel"));
        Assert.Equal("Total: " + GameInfo.score, TextOf("GameoverScore"));
        Assert.Equal(10, PlayerPrefs.GetInt("totalKill"));

        var interstitial = AdMobTest.interstitialAd;
        int shows = interstitial.showCount;
        // TryAgain shows one interstitial and reloads the round at the shop.
        Run("click TryAgain", "wait 0.5");
        Assert.Equal(shows + 1, interstitial.showCount);
        Assert.Equal("Scene_Gameplay", Host.sceneName);
        Assert.NotNull(Find("ShopOk"));

        // Escape during a round returns to the normal table; a new round's shop starts with
        // feverTime at 0.
        Run("click ShopOk", "wait 2", "key Escape");
        Assert.Equal("Scene_Table_Normal", Host.sceneName);
        Run("click Level1", "click Easy", "wait 2");
        Assert.Equal(0f, GameInfo.feverTime);
    }

    [Fact]
    public void ClearSavesTheRecordAndNextGoesToTheTable()
    {
        PlayerPrefs.SetString("isFirst", "false");
        PlayerPrefs.SetString("Normal_Level0", "open,2,0,0,-1,1");
        ToNormalShop(1, "Hard");
        Run("click ShopOk");
        var mole = WaitForMoleAtTop();
        Tap(mole);
        // One kill, then the time is cut to almost nothing so the round ends by time and the clear
        // panel follows.
        GameInfo.remainTime = 0.01f;
        Run("wait 6");
        Assert.NotNull(Find("ClearPanel"));
        // From open,2,0,0,-1,1 a Hard clear makes Hard 5, opens Hell at 0 and raises the table
        // stars to 3; level 2 gets its first entry.
        Assert.Equal("open,2,0,5,0,3", PlayerPrefs.GetString("Normal_Level0"));
        Assert.Equal("open,0,0,-1,-1,0", PlayerPrefs.GetString("Normal_Level1"));
        Assert.Equal(GameInfo.score, PlayerPrefs.GetInt("highScore"));
        int gold = GameManager.instance.gold;

        Run("click Next", "wait 0.1");
        // Next saves the gold and returns to the table, where level 2 is now open and the one kill
        // is counted.
        Assert.Equal(gold, PlayerPrefs.GetInt("gold"));
        Assert.Equal("Scene_Table_Normal", Host.sceneName);
        Assert.True(Interactable("Level2"));
        Assert.Equal("1", TextOf("TotalKills"));
    }

    [Fact]
    public void GameoverOkShowsAnAdAndGoesToTheModesTable()
    {
        // recordRange is set beforehand to check that a normal round leaves it unchanged.
        PlayerPrefs.SetFloat("recordRange", 100f);
        ToNormalShop();
        Run("click ShopOk", "wait 40");
        var interstitial = AdMobTest.interstitialAd;
        int shows = interstitial.showCount;
        // GameoverOk shows one interstitial and loads another, whose request carries the G content
        // rating, then returns to the table.
        Run("click GameoverOk", "wait 0.5");
        Assert.Equal(shows + 1, interstitial.showCount);
        Assert.True(AdMobTest.interstitialAd.isLoaded);
        Assert.Equal("G", AdMobTest.interstitialAd.request.extras["max_ad_content_rating"]);
        Assert.Equal("Scene_Table_Normal", Host.sceneName);
        Assert.Equal(100f, PlayerPrefs.GetFloat("recordRange"));
    }
}
