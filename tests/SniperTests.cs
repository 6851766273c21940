// Jobs 15 to 20: the sniper level table, the sandbox, the shop and start, aiming, the shot and the
// round's end.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// These tests cover the sniper flow from the level table and sandbox through the shop, aiming,
/// firing and the end of a round, each starting from PlayerPrefs set up in the test.
/// </summary>
public class SniperTests : GameTest
{
    [Fact]
    public void TableShowsRecordsPagesAndStartsALevel()
    {
        PlayerPrefs.SetString("Sniper_Level1", "true,true,7");
        PlayerPrefs.SetString("Sniper_Level2", "true,false,3");
        PlayerPrefs.SetString("Sniper_Level15", "true,true,2");
        PlayerPrefs.SetFloat("recordRange", 1234.5f);
        ToTable("Sniper");

        Assert.True(Interactable("Level1"));
        // Each button shows the previous level's record. Level2 reads Sniper_Level1, whose 7 is
        // capped at 5 stars, while Level3 reads "true,false,3" and so is playable but shows 0
        // stars.
        Assert.Equal(5, Look.Stars("Level2"));
        Assert.True(Interactable("Level3"));
        Assert.Equal(0, Look.Stars("Level3"));
        // Level4 has no Sniper_Level3 record, so it stays locked.
        Assert.False(Interactable("Level4"));
        Assert.NotNull(Find("Level4Lock"));
        // The range record is shown with a thousands separator and an "m" suffix.
        Assert.Equal("1,234.5m", TextOf("Record"));

        Run("click NextPage");
        // The second page numbers its slots from 11, so slot 6 shows 16 and takes its 2 stars from
        // Sniper_Level15. The page is saved to sniperPage, and a second NextPage wraps back to 0.
        Assert.Equal("16", TextOf("Level6Number"));
        Assert.Equal(2, Look.Stars("Level6"));
        Assert.Equal(1, PlayerPrefs.GetInt("sniperPage"));
        Run("click NextPage");
        Assert.Equal(0, PlayerPrefs.GetInt("sniperPage"));

        Run("key Escape");
        Assert.Equal("Scene_Mainmenu", Host.sceneName);
        Settings.isSandbox = true;
        // Starting a normal level clears the sandbox flag that was set beforehand. Level2 maps to
        // currentLevel 1 with objective 2 and difficulty 0.
        Run("click Start", "click Sniper", "wait 0.1", "click Level2", "wait 0.1");
        Assert.Equal("Scene_Gameplay", Host.sceneName);
        Assert.Equal(1, Settings.currentLevel);
        Assert.Equal(2, Settings.objective);
        Assert.Equal(0, Settings.difficult);
        Assert.False(Settings.isSandbox);
    }

    [Fact]
    public void SandboxOpensAtLevelSevenAndStartsWithItsValues()
    {
        ToTable("Sniper");
        Assert.False(Interactable("Sandbox"));
        Assert.NotNull(Find("SandboxLock"));

        PlayerPrefs.SetString("Sniper_Level6", "true,false,0");
        Run("click Back", "wait 0.1", "click Start", "click Sniper", "wait 0.1");
        Assert.True(Interactable("Sandbox"));
        Assert.Null(Find("SandboxPanel"));
        Run("click Sandbox");
        // The sandbox panel opens at its defaults of 400 m and 2.5 m/s.
        Assert.Equal("400m", TextOf("DistanceValue"));
        Assert.Equal("2.5mps", TextOf("WindSpeedValue"));

        Run("slide Distance 250", "slide Direction 90", "slide Lives 3", "slide WindSpeed 4", "slide WindDirection 270");
        Assert.Equal("250m", TextOf("DistanceValue"));
        Assert.Equal("3", TextOf("LivesValue"));
        // The Lives slider also sets SandboxSettings.bullets, so the round later starts with 3
        // lives and 3 bullets.
        Assert.Equal(3, SandboxSettings.bullets);
        Run("click SandboxOk", "wait 0.1");
        Assert.Equal("Scene_Gameplay", Host.sceneName);
        Assert.True(Settings.isSandbox);
        Assert.Equal(-1, Settings.objective);
        Assert.Equal(2, Settings.difficult);
        Assert.Equal(3, GameInfo.lives);
        Assert.Equal(3, WeaponManager.instance.GetBulletCount(0));

        var joint = Find("CameraJoint").transform.position;
        // The camera stands 250 m from the centre; with Direction 90 it is placed on the negative
        // x side.
        Assert.Equal(250f, new Vector2(joint.x, joint.z).magnitude, 2);
        Assert.True(joint.x < -249f);
        Run("click ShopOk", "click Touch", "wait 0.2");
        Assert.Equal("4.0", TextOf("WindSpeed"));
        // A wind speed of 4 at direction 270 gives the wind vector (4, 0, 0).
        Assert.True(Vector3.Distance(new Vector3(4, 0, 0), WindControl.direction) < 0.001f);

        Assert.True(SandboxSettings.isTrail);
        // Turning the trail off is applied to the next bullet fired, whose TrailRenderer is
        // disabled.
        Run("click Trail", "click Fire");
        Assert.False(SandboxSettings.isTrail);
        var bullet = Host.SceneObjects().Select(o => o.GetComponent<BulletControl>()).Single(b => b != null && b.gameObject.activeSelf);
        Assert.False(bullet.GetComponent<TrailRenderer>().enabled);
    }

    [Fact]
    public void ShopRaisesBulletsAndLivesThenTouchStarts()
    {
        PlayerPrefs.SetInt("gold", 3000);
        ToSniperShop();
        Assert.Equal("x5", TextOf("BulletCount"));
        Assert.Equal("x5", TextOf("LifeCount"));
        // With 3000 gold, one bullet and two lives use it all, raising each count from 5 to 6.
        Run("click BuyBullet", "click BuyLife", "click BuyLife");
        Assert.Equal("x6", TextOf("BulletCount"));
        Assert.Equal("x6", TextOf("LifeCount"));
        Assert.Equal(0, GameManager.instance.gold);

        Run("click AdGold");
        for (int i = 0; i < 5; i++) Run("click BuyLife");
        Assert.Equal(11, GameInfo.lives);
        // After AdGold, five lives at 2000 each take lives from 6 to 11, which the expected gold
        // expresses.
        Assert.Equal(1000000 - 5 * 2000 + 100000, GameManager.instance.gold);

        Run("click ShopOk", "wait 2");
        // Closing the shop does not start play; only Touch does, and the Touch object is then
        // removed.
        Assert.False(GameInfo.isPlaying);
        Run("click Touch", "wait 1.2");
        Assert.Null(Find("Touch"));
        Assert.True(GameInfo.isPlaying);
    }

    [Fact]
    public void CameraStandsAwayTheWindBlowsAndTheJoypadAndScopeAim()
    {
        ToSniperShop();
        var joint = Find("CameraJoint").transform;
        // The camera joint stands 400 m from the vertical axis through the origin.
        Assert.Equal(400f, Vector3.Distance(new Vector3(0, joint.position.y, 0), joint.position), 2);
        Run("click ShopOk", "click Touch", "wait 0.2");
        float speed = WindControl.direction.magnitude;
        Assert.InRange(speed, 0f, 2f);
        Assert.Equal(speed.ToString("0.0"), TextOf("WindSpeed"));

        // Angles above 180 degrees are mapped to negatives, so a small downward sway reads as, for
        // example, -0.2 instead of 359.8.
        float Sway() => joint.localEulerAngles.x > 180 ? joint.localEulerAngles.x - 360 : joint.localEulerAngles.x;
        float before = Sway();
        Run("wait 0.3");
        float free = Mathf.Abs(Sway() - before);
        before = Sway();
        Run("press Joypad 200 200", "wait 0.3");
        // Holding the joypad must cut the sway to under a third of its free amount and keep it
        // within 0.3 degrees.
        Assert.True(Mathf.Abs(Sway() - before) * 3 < free);
        Assert.InRange(Sway(), -0.3f, 0.3f);
        Run("release Joypad");

        var camera = Find("MainCamera").transform;
        // A press 40 units off the joypad's centre turns the camera 0.7 to 0.9 degrees in a
        // second. Dragging 100 units off adds another 5.5 to 6.5 degrees.
        Run("press Joypad 200 160", "wait 1");
        float slow = camera.localEulerAngles.x;
        Assert.InRange(slow, 0.7f, 0.9f);
        Run("drag Joypad 200 100", "wait 1", "release Joypad");
        Assert.InRange(camera.localEulerAngles.x - slow, 5.5f, 6.5f);

        // A short press steps the scope's vertical setting to 1.5.
        Run("press ScopeUp", "wait 0.03", "release ScopeUp");
        Assert.Equal("1.5", TextOf("ScopeVertical"));
        // Disabled while held, the scope aims again once enabled.
        var scope = Find("Scope");
        Run("press ScopeUp");
        scope.SetActive(false);
        scope.SetActive(true);
        Run("release ScopeUp", "press ScopeUp", "wait 0.03", "release ScopeUp");
        Assert.Equal("1.5", TextOf("ScopeVertical"));
        Run("press ScopeRight", "wait 1", "release ScopeRight");
        // Holding ScopeRight for a second moves the horizontal setting past 1, which also shows
        // its arrow.
        Assert.True(float.Parse(TextOf("ScopeHorizontal")) > 1f);
        Assert.NotNull(Find("ScopeHorizontalArrow"));
    }

    [Fact]
    public void AShotThatHitsScoresByDistanceAndMeetsTheObjective()
    {
        ToSniperShop();
        Run("click ShopOk", "click Touch");
        var mole = Moles().FirstOrDefault();
        // The loop waits until a mole has risen above y = -0.5, so the aimed shot can reach it.
        while (mole == null || mole.position.y < -0.5f)
        {
            Run("wait 0.1");
            mole = Moles().FirstOrDefault();
        }
        Find("Muzzle").transform.LookAt(mole.position + Vector3.up * 0.5f);
        float distance = Vector3.Distance(Camera.main.transform.position, mole.position);
        Run("click Fire", "wait 0.5");

        Assert.Equal(MoleType.Dead, mole.moleType);
        Assert.Equal(1, GameInfo.killCount);
        // The shot scores 20 per whole metre and pays the same amount in gold. bestHit lands
        // within a metre of the measured distance, and the bullet count drops from 5 to 4.
        Assert.Equal(20 * Mathf.FloorToInt(distance), GameInfo.score);
        Assert.Equal(GameInfo.score, GameManager.instance.gold);
        Assert.InRange(ObjectivePanel.bestHit, distance - 1, distance + 1);
        Assert.Contains("Kill: 1/1 Done.", TextOf("Objectives"));
        Assert.Equal("Game_Achieve", Find("Audio").GetComponents<AudioSource>().Last().lastOneShot.name);
        Assert.Equal(4, WeaponManager.instance.GetBulletCount(0));
    }

    [Fact]
    public void LastBulletEndsTheRoundAndTheClearIsSaved()
    {
        ToSniperShop();
        Run("click ShopOk", "click Touch", "wait 8");
        // Moles respawn from the pool, each keeping its one throw body.
        var objects = Host.SceneObjects();
        // Every mole in the scene has exactly one matching Knife object.
        Assert.Equal(objects.Count(o => o.GetComponent<MoleBehaviour>() != null), objects.Count(o => o.name.StartsWith("Knife")));
        var mole = Moles().First(m => m.position.y >= -0.5f);
        // Four shots are wasted first, so the aimed fifth shot is the last bullet.
        for (int i = 0; i < 4; i++) Run("click Fire");
        Find("Muzzle").transform.LookAt(mole.position + Vector3.up * 0.5f);
        Run("click Fire", "wait 4");
        Assert.True(GameInfo.isGameover);
        Assert.Null(Find("ClearPanel"));
        // Game over comes first, and the clear panel only appears some seconds later.
        Run("wait 2");
        Assert.NotNull(Find("ClearPanel"));
        // The clear writes a full record for Sniper_Level0 and opens Sniper_Level1.
        Assert.Equal("true,true,5", PlayerPrefs.GetString("Sniper_Level0"));
        Assert.Equal("true,false,0", PlayerPrefs.GetString("Sniper_Level1"));

        Run("click Next", "wait 0.1");
        Assert.Equal("Scene_Table_Sniper", Host.sceneName);
        // Leaving through Next stores bestHit as recordRange, over 390 m from a 400 m stand, and
        // saves no highScore.
        Assert.Equal(ObjectivePanel.bestHit, PlayerPrefs.GetFloat("recordRange"));
        Assert.True(PlayerPrefs.GetFloat("recordRange") > 390f);
        Assert.False(PlayerPrefs.HasKey("highScore"));
    }
}
