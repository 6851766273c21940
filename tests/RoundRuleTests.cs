// The rules a normal round rests on: MolePicker's tickets, HoleBank, the combo, the weapons'
// unlocks and ammo, the GameManager's bounds and round-end records, the difficulty stars.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game through the GameTest helpers and then reads shared static state such
/// as GameInfo, Settings and PlayerPrefs, so the order of calls inside a test matters.
/// </summary>
public class RoundRuleTests : GameTest
{
    /// <summary>
    /// Settings.currentLevel is set before Initiate because the ticket counts checked below change
    /// with the level. The list is then read back through the non-public static property moleTypes,
    /// using GetValue(null) because the property is static.
    /// </summary>
    static List<MoleType> Tickets(int level)
    {
        Settings.currentLevel = level;
        MolePicker.Initiate();
        return (List<MoleType>)typeof(MolePicker).GetProperty("moleTypes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    [Fact]
    public void MolePickerAddsTicketsByLevel()
    {
        var first = Tickets(0);
        // Level 0 holds 57 tickets, five of them Stone and none Carrot. Stone rises to 6 at level
        // 1 and 14 at level 9, while Carrot goes from 2 at level 1 to 14 at level 9.
        Assert.Equal(57, first.Count);
        Assert.Equal(5, first.Count(t => t == MoleType.Stone));
        Assert.DoesNotContain(MoleType.Carrot, first);

        var second = Tickets(1);
        Assert.Equal(2, second.Count(t => t == MoleType.Carrot));
        Assert.Equal(6, second.Count(t => t == MoleType.Stone));

        var last = Tickets(9);
        Assert.Equal(14, last.Count(t => t == MoleType.Carrot));
        Assert.Equal(14, last.Count(t => t == MoleType.Stone));
        // The Radio count at level 9 may come out as either 6 or 8, so both values are accepted.
        Assert.Contains(last.Count(t => t == MoleType.Radio), new[] { 6, 8 });
        Assert.Contains(MolePicker.PickMole(), last);
    }

    [Fact]
    public void HoleBankActivatesInTurnAndWraps()
    {
        ToNormalShop();
        // The bank is built from GameManager's own hole prefab, so ToNormalShop has to run first
        // to create the GameManager instance.
        var bank = new HoleBank(GameManager.instance.holePrefab);
        Assert.Empty(bank.GetHoles());
        bank.ActivateHoles(3);
        Assert.Equal(3, bank.GetHoles().Length);
        // After ActivateHoles(3), ActivateHole hands out index 4. The loop's 30 calls carry it on
        // to 34, and the next call wraps round to 0, leaving 35 holes that are distinct both as
        // objects and by position.
        Assert.Equal(4, bank.ActivateHole());
        for (int i = 4; i < 34; i++) bank.ActivateHole();
        Assert.Equal(0, bank.ActivateHole());
        Assert.Equal(35, bank.GetHoles().Distinct().Count());
        Assert.Equal(35, bank.GetHoles().Select(h => h.position).Distinct().Count());

        var hole = bank.GetHole();
        // A hole handed back with BackToBank must not be returned by the very next GetHole.
        bank.BackToBank(hole);
        Assert.NotSame(hole, bank.GetHole());
        bank.DeactiveAll();
        Assert.All(bank.GetHoles(), h => Assert.False(h.activation));
    }

    [Fact]
    public void ComboGrowsWithQualifyingHitsAndSmallOnesResetIt()
    {
        ToNormalShop();
        var score = ScoreManager.instance;
        score.AddScores(100, Vector3.zero);
        score.AddScores(100, Vector3.zero);
        score.AddScores(100, Vector3.zero);
        // Each qualifying hit earns a bonus of two per combo step: 100, then 102 at combo 1, then
        // 104 at combo 2, for 306 in total.
        Assert.Equal(100 + 102 + 104, GameInfo.score);
        Assert.Contains(Host.SceneObjects(), o => o.activeInHierarchy && o.GetComponent<Text>()?.text == "Combo 2\n+104");
        // A 10-point hit still adds its points but resets the combo, so the next 100 earns no
        // bonus: 306 + 10 + 100 = 416.
        score.AddScores(10, Vector3.zero);
        Assert.Equal(0, GameInfo.combos);
        score.AddScores(100, Vector3.zero);
        Assert.Equal(416, GameInfo.score);
        Assert.Equal("Score: 416", TextOf("Score"));
    }

    [Fact]
    public void WeaponsUnlockOnceThenRefillAndAnEmptyOneFallsBack()
    {
        ToNormalShop();
        var weapons = WeaponManager.instance;
        // The first enable unlocks the shotgun with 20 bullets, and a second enable refills it by
        // 10 to reach 30.
        weapons.SetWeaponEnable(2);
        Assert.Equal(20, weapons.GetBulletCount(2));
        Assert.True(Interactable("Weapon_Shotgun"));
        weapons.SetWeaponEnable(2);
        Assert.Equal(30, weapons.GetBulletCount(2));
        weapons.SetWeaponEnable(3);
        weapons.SetWeaponEnable(3);
        weapons.AddBullets(3);
        Assert.Equal(86, weapons.GetBulletCount(3));
        // Enabling weapon 1 leaves the score at 0 the first time, and the second call adds 15 to
        // the score instead.
        weapons.SetWeaponEnable(1);
        Assert.Equal(0, GameInfo.score);
        weapons.SetWeaponEnable(1);
        Assert.Equal(15, GameInfo.score);

        Run("click Weapon_Shotgun");
        // UseBullet is called until it reports false, which empties the selected shotgun.
        while (weapons.UseBullet()) { }
        Assert.Equal(0, weapons.GetBulletCount(2));
        Run("click ShopOk");
        var mole = WaitForMoleAtTop();
        // With the shotgun empty, the tap falls back to weapon index 1 and does not kill the mole;
        // the following tap does.
        Tap(mole);
        Assert.Equal(1, weapons.currentIndex);
        Assert.NotEqual(MoleType.Dead, mole.moleType);
        Tap(mole);
        Assert.Equal(MoleType.Dead, mole.moleType);
    }

    [Fact]
    public void LivesAndTimeStayInBounds()
    {
        ToNormalShop();
        var game = GameManager.instance;
        GameInfo.lives = 10;
        // Gold stays at 100000 through both AddLife calls, and once sandbox is on, lives reach 12.
        game.AddLife();
        Assert.Equal(100000, game.gold);
        Settings.isSandbox = true;
        game.AddLife();
        Assert.Equal(12, GameInfo.lives);
        Assert.Equal(100000, game.gold);

        GameInfo.lives = 1;
        game.AddMiss();
        // The second miss at zero lives does not push lives below 0, and the first one already
        // sets isGameover.
        game.AddMiss();
        Assert.Equal(0, GameInfo.lives);
        Assert.True(GameInfo.isGameover);
        Assert.Equal("Lives: 0", TextOf("Lives"));

        GameInfo.remainTime = 20;
        // AddTime is ignored while the game is over. Otherwise it adds time (20 becomes 25) but
        // caps the result at Settings.startTime.
        game.AddTime(5);
        Assert.Equal(20, GameInfo.remainTime);
        GameInfo.isGameover = false;
        game.AddTime(5);
        Assert.Equal(25, GameInfo.remainTime);
        game.AddTime(50);
        Assert.Equal(Settings.startTime, GameInfo.remainTime);
    }

    [Fact]
    public void ClearAtTheLastLevelKeepsABetterRecordAndOpensSniperMode()
    {
        PlayerPrefs.SetString("isFirst", "false");
        PlayerPrefs.SetString("Normal_Level9", "open,5,5,5,5,4");
        // Level 10 on Hell writes its record under Normal_Level9. The higher stored record there
        // must survive, while Normal_Level10 opens and sniper mode is unlocked.
        ToNormalShop(10, "Hell");
        Run("click ShopOk", "wait 1.2");
        GameInfo.lives = 3;
        // Setting remainTime just above zero ends the round on the next update, and the six-second
        // wait lets the end panel appear.
        GameInfo.remainTime = 0.01f;
        Run("wait 6");
        Assert.NotNull(Find("ClearPanel"));
        Assert.Equal("open,5,5,5,5,4", PlayerPrefs.GetString("Normal_Level9"));
        Assert.Equal("open,0,0,-1,-1,0", PlayerPrefs.GetString("Normal_Level10"));
        Assert.Equal("true", PlayerPrefs.GetString("playmode_sniper"));
    }

    [Fact]
    public void ClearBelowHardOpensNoLevelAndGameOverSavesNoRecord()
    {
        ToNormalShop(1, "Normal");
        Run("click ShopOk", "wait 1.2");
        GameInfo.remainTime = 0.01f;
        Run("wait 6");
        // A Normal clear of level 1 stores the remaining lives in the record, but opens no
        // Normal_Level1 entry.
        string record = $"open,0,{GameInfo.lives},0,-1,2";
        Assert.Equal(record, PlayerPrefs.GetString("Normal_Level0"));
        Assert.False(PlayerPrefs.HasKey("Normal_Level1"));

        Run("click Next", "wait 0.1", "click Level1", "click Easy", "wait 0.1", "click ShopOk", "wait 1.2");
        GameInfo.lives = 1;
        // A game over on level 1 at Easy must leave the stored Normal_Level0 record unchanged.
        GameManager.instance.AddMiss();
        Run("wait 6");
        Assert.NotNull(Find("GameoverPanel"));
        Assert.Equal(record, PlayerPrefs.GetString("Normal_Level0"));
    }

    [Fact]
    public void DifficultyStarsAreCappedAndClearedWhenThePanelCloses()
    {
        PlayerPrefs.SetString("isFirst", "false");
        // The Level1 button reads Normal_Level0, whose Easy value of 9 shows as 5 stars. Its -1
        // fields keep Hard locked.
        PlayerPrefs.SetString("Normal_Level0", "open,9,0,-1,-1,1");
        PlayerPrefs.SetString("Normal_Level1", "open,0,0,0,0,0");
        ToTable("Normal");
        Run("click Level1");
        Assert.Equal(5, Look.Stars("Easy"));
        Assert.Equal(0, Look.Stars("Normal"));
        Assert.True(Interactable("Normal"));
        Assert.False(Interactable("Hard"));

        // Level2 reads Normal_Level1, where every field is 0, so Hard and Hell open. Easy then
        // shows 0 stars, meaning Level1's stars were not carried over when the panel closed.
        Run("click DifficultBack", "click Level2");
        Assert.Equal(0, Look.Stars("Easy"));
        Assert.True(Interactable("Hard"));
        Assert.True(Interactable("Hell"));
        Assert.Null(Find("HellLock"));
    }
}
