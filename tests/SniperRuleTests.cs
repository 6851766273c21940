// The rules a sniper round rests on: the mole's zones and distance scoring, the bullet's flight and
// miss, and the round-end branches.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Sniper rounds are started from the shop with ShopOk and then Touch; hits are fed in directly
/// rather than aimed.
/// </summary>
public class SniperRuleTests : GameTest
{
    static void StartRound(int level = 1)
    {
        ToSniperShop(level);
        Run("click ShopOk", "click Touch");
    }

    /// <summary>
    /// The hit data is the camera position, so scoring measures distance from where the player
    /// stands.
    /// </summary>
    static void SniperHit(MoleBehaviour mole) =>
        Hit(mole, "Sniper", new EventData { data = Camera.main.transform.position });

    [Fact]
    public void MoleZonesScoreTimesWholeMetres()
    {
        StartRound();
        var born = new Dictionary<MoleBehaviour, float>();
        var points = new List<(int score, float metres)>();
        // For each age (3, 12, 28 and 52 seconds), the loop waits for a live mole that has been up
        // at least that long. It resets the combo so no bonus mixes in, hits once to score, and
        // hits again to kill.
        foreach (float age in new[] { 3f, 12f, 28f, 52f })
        {
            while (true)
            {
                // Each mole's clock starts the first time it is seen, not when it actually
                // spawned.
                foreach (var m in Moles().Where(m => !born.ContainsKey(m))) born[m] = Time.time;
                var mole = Moles().FirstOrDefault(m => m.moleType != MoleType.Dead && Time.time - born[m] >= age);
                if (mole != null)
                {
                    ScoreManager.instance.ResetCombo();
                    int before = GameInfo.score;
                    SniperHit(mole);
                    Vector3 ground = mole.position;
                    points.Add((GameInfo.score - before, Vector3.Distance(Camera.main.transform.position, ground)));
                    SniperHit(mole);
                    break;
                }
                Run("wait 0.1");
            }
        }
        var factors = new[] { 20, 15, 10, 5 };
        // Each age maps to a zone factor of 20, 15, 10 or 5 times the whole metres. For example, a
        // 15-factor hit at 123.7 m scores 15 × 123 = 1845.
        for (int i = 0; i < 4; i++) Assert.Equal(factors[i] * Mathf.FloorToInt(points[i].metres), points[i].score);
        Assert.Equal(4, GameInfo.killCount);
    }

    [Fact]
    public void BulletIsPushedByTheWindAndAMissGoesBackToThePool()
    {
        StartRound();
        Run("wait 0.2");
        var muzzle = Find("Muzzle").transform;
        // The muzzle points straight up so the bullet hits nothing.
        muzzle.LookAt(muzzle.position + Vector3.up);
        Run("click Fire");
        var bullet = Host.SceneObjects().Select(o => o.GetComponent<BulletControl>()).Single(b => b != null && b.gameObject.activeSelf);
        Vector3 start = bullet.velocity;
        Run("wait 0.03");
        // After one frame, the velocity must equal the start velocity plus the wind vector times
        // the frame time.
        Assert.True(Vector3.Distance(start + WindControl.direction * Host.frameTime, bullet.velocity) < 0.001f);
        Run("wait 1.9");
        Assert.True(bullet.gameObject.activeSelf);
        // The bullet is still active at about 1.93 s and back in the pool by about 2.13 s, without
        // scoring a kill.
        Run("wait 0.2");
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal(0, GameInfo.killCount);
    }

    [Fact]
    public void WithoutTheObjectiveTheRoundIsLostAndOpenLevelsStay()
    {
        // Sniper_Level1 holds an earlier record, which must stay unchanged after the failed round.
        PlayerPrefs.SetString("Sniper_Level1", "true,true,3");
        StartRound(2);
        GameInfo.remainTime = 0.01f;
        Run("wait 7");
        Assert.NotNull(Find("GameoverPanel"));
        Assert.False(PlayerPrefs.HasKey("Sniper_Level2"));

        Run("click TryAgain", "wait 0.5", "click ShopOk", "click Touch", "wait 3");
        // The first hit does not kill; the second, on a mole that is still alive, meets the
        // objective, upgrades Level1's record to 5 and opens Level2.
        SniperHit(Moles().First());
        SniperHit(Moles().First(m => m.moleType != MoleType.Dead));
        GameInfo.remainTime = 0.01f;
        Run("wait 7");
        Assert.NotNull(Find("ClearPanel"));
        Assert.Equal("true,true,5", PlayerPrefs.GetString("Sniper_Level1"));
        Assert.Equal("true,false,0", PlayerPrefs.GetString("Sniper_Level2"));
    }

    [Fact]
    public void SandboxClearsWhileLivesAreLeftAndKeepsNoRecord()
    {
        // A Sniper_Level6 record is what unlocks the sandbox.
        PlayerPrefs.SetString("Sniper_Level6", "true,false,0");
        PlayerPrefs.SetFloat("recordRange", 100f);
        ToTable("Sniper");
        Run("click Sandbox", "click SandboxOk", "wait 0.1", "click ShopOk", "click Touch", "wait 3");
        SniperHit(Moles().First());
        Assert.Contains("Kill them all.", TextOf("Objectives"));
        // Five shots spend the sandbox bullets. The round still clears because lives remain, and
        // the stored recordRange of 100 is left untouched.
        for (int i = 0; i < 5; i++) Run("click Fire");
        Run("wait 6");
        Assert.NotNull(Find("ClearPanel"));
        Run("click Next", "wait 0.1");
        Assert.Equal(100f, PlayerPrefs.GetFloat("recordRange"));
    }
}
