// The rules under whacking: timing zones by weapon, hats, stones, carrots, the special moles,
// sinking and fever.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NormalMoleTests : GameTest
{
    /// <summary>
    /// Each test begins in a round at level 1, Easy, past the shop; 99 lives keep the round from
    /// ending through lost lives while the tests wait for moles.
    /// </summary>
    public NormalMoleTests()
    {
        ToNormalShop();
        Run("click ShopOk");
        GameInfo.lives = 99;
    }

    /// <summary>The points one hit adds, with no combo bonus.</summary>
    static int Whack(MoleBehaviour mole, string weapon, object dataAlt = null)
    {
        // The combo is reset first so that the score difference is the hit's base points only.
        ScoreManager.instance.ResetCombo();
        int before = GameInfo.score;
        Hit(mole, weapon, dataAlt);
        return GameInfo.score - before;
    }

    /// <summary>
    /// Heights the helpers rely on: -1.8 is where a mole rests in its hole and 0.5 the top. This
    /// one has just arrived at -1.8, Rising has just left -1.8 without reaching the top, and
    /// Sinking has just left the top.
    /// </summary>
    static MoleBehaviour AtReadyHeight() => NextMole((before, now) => before != -1.8f && now == -1.8f);
    static MoleBehaviour Rising() => NextMole((before, now) => before == -1.8f && now > -1.8f && now < 0.5f);
    static MoleBehaviour Sinking() => NextMole((before, now) => before == 0.5f && now < 0.5f);

    static MoleBehaviour Excellent()
    {
        var mole = WaitForMoleAtTop();
        // Half a second after the mole reaches the top, the hit lands in a later zone than at the
        // top itself: a Punch scores 150 there.
        Run("wait 0.5");
        return mole;
    }

    /// <summary>Lives lost in the frame the mole reaches the bottom (no other mole may leave then).</summary>
    static int LivesLostAsItSinks(MoleBehaviour mole)
    {
        // One 0.03 s frame at a time; lives are read before each frame, so the return counts only
        // the loss in the frame where the mole goes inactive.
        while (true)
        {
            var others = Moles().Where(m => m != mole).ToList();
            int lives = GameInfo.lives;
            Run("wait 0.03");
            if (!mole.gameObject.activeSelf)
            {
                // Only moles still active before the frame are checked, and all must remain so, so
                // that the lost life cannot belong to another mole.
                Assert.True(others.All(m => m.gameObject.activeSelf));
                return lives - GameInfo.lives;
            }
        }
    }

    [Fact]
    public void ZonesScoreByTimingAndShotgunAndValcanAGradeUp()
    {
        // An early Hammer hit scores 50 without killing, and the mole then sinks and costs one
        // life.
        var early = AtReadyHeight();
        Assert.Equal(50, Whack(early, "Hammer"));
        Assert.NotEqual(MoleType.Dead, early.moleType);
        Assert.Equal(1, LivesLostAsItSinks(early));

        // Shotgun scores 150 in the same rising zone where Punch scores 100, and Valcan 200 in the
        // zone where Punch scores 150; Valcan needs a Vector3 as dataAlt.
        Assert.Equal(100, Whack(Rising(), "Punch"));
        Assert.Equal(150, Whack(Rising(), "Shotgun"));
        Assert.Equal(200, Whack(WaitForMoleAtTop(), "Hammer"));
        Assert.Equal(150, Whack(Excellent(), "Punch"));
        Assert.Equal(200, Whack(Excellent(), "Valcan", Vector3.zero));
        Assert.Equal(50, Whack(Sinking(), "Hammer"));
        // Gold is ten per point: the seven hits scored 50 + 100 + 150 + 200 + 150 + 200 + 50 = 900
        // points, giving 9,000 gold from an empty purse.
        Assert.Equal(2000 + 1500 + 1000 + 1500 + 2000 + 500 + 500, GameManager.instance.gold);
    }

    [Fact]
    public void HatsAndStonesTakeMoreHits()
    {
        var mole = WaitForMoleAtTop();
        mole.isHat = true;
        // A hat absorbs the first punch with no score and is gone; the second punch scores.
        Assert.Equal(0, Whack(mole, "Punch"));
        Assert.False(mole.isHat);
        Assert.Equal(150, Whack(mole, "Punch"));

        mole = WaitForMoleAtTop();
        mole.isHat = true;
        // A hammer removes the hat and kills in the same hit, scoring the full 200.
        Assert.Equal(200, Whack(mole, "Hammer"));
        Assert.False(mole.isHat);
        Assert.Equal(MoleType.Dead, mole.moleType);

        var stone = WaitForMoleAtTop();
        stone.SetType(MoleType.Stone);
        // A stone shrugs off six punches without score and goes with the seventh, scoring 200;
        // with the hammer it takes four hits.
        for (int i = 0; i < 6; i++) Assert.Equal(0, Whack(stone, "Punch"));
        Assert.True(stone.gameObject.activeSelf);
        Assert.Equal(200, Whack(stone, "Punch"));
        Assert.False(stone.gameObject.activeSelf);

        stone = WaitForMoleAtTop();
        stone.SetType(MoleType.Stone);
        for (int i = 0; i < 3; i++) Whack(stone, "Hammer");
        Assert.True(stone.gameObject.activeSelf);
        Whack(stone, "Hammer");
        Assert.False(stone.gameObject.activeSelf);
    }

    [Fact]
    public void CarrotsCostALifeAndSpecialsGiveTheirBonus()
    {
        var carrot = WaitForMoleAtTop();
        carrot.SetType(MoleType.Carrot);
        int lives = GameInfo.lives;
        // Hammering a carrot scores nothing, costs a life and removes it; an artillery hit at the
        // carrot's position removes it without the life cost.
        Assert.Equal(0, Whack(carrot, "Hammer"));
        Assert.Equal(lives - 1, GameInfo.lives);
        Assert.False(carrot.gameObject.activeSelf);

        carrot = WaitForMoleAtTop();
        carrot.SetType(MoleType.Carrot);
        lives = GameInfo.lives;
        Assert.Equal(0, Whack(carrot, "Artil", carrot.position));
        Assert.Equal(lives, GameInfo.lives);
        Assert.False(carrot.gameObject.activeSelf);

        var doctor = WaitForMoleAtTop();
        doctor.SetType(MoleType.Doctor);
        lives = GameInfo.lives;
        // A doctor mole gives back one life.
        Whack(doctor, "Hammer");
        Assert.Equal(lives + 1, GameInfo.lives);

        // Index 4 of the bullet counts holds the artillery charges.
        int Artillery() => WeaponManager.instance.GetBulletCount(4);
        void Special(MoleType type)
        {
            var mole = WaitForMoleAtTop();
            mole.SetType(type);
            Whack(mole, "Hammer");
        }

        // A radio gives one weapon or an artillery charge; within 20 the artillery comes.
        Special(MoleType.Radio);
        // No weapon was bought, so exactly one new thing appears: a weapon button becomes
        // interactable or an artillery charge is added.
        Assert.Equal(1, new[] { "Weapon_Hammer", "Weapon_Shotgun", "Weapon_Valcan" }.Count(Interactable) + Artillery());
        for (int i = 0; i < 20 && Artillery() == 0; i++) Special(MoleType.Radio);
        Assert.Equal(1, Artillery());
        Assert.True(Interactable("Artillery"));

        // A funk gives shotgun or valcan ammo, or an artillery charge.
        for (int i = 0; i < 20 && Artillery() == 1; i++)
        {
            // Shotgun and Valcan ammo sit at indexes 2 and 3; a funk adds 4 or 6 of them, or 0
            // when it gave an artillery charge instead, which ends the loop at two charges.
            int ammo = WeaponManager.instance.GetBulletCount(2) + WeaponManager.instance.GetBulletCount(3);
            Special(MoleType.Funk);
            Assert.Contains(WeaponManager.instance.GetBulletCount(2) + WeaponManager.instance.GetBulletCount(3) - ammo, new[] { 0, 4, 6 });
        }
        Assert.Equal("Artil 2", TextOf("ArtilleryText"));
    }

    [Fact]
    public void SinkingCostsALifeAndTheComboAndAPickaxeAddsAHole()
    {
        // Two scores in a row give a combo count of 1.
        ScoreManager.instance.AddScores(100, Vector3.zero);
        ScoreManager.instance.AddScores(100, Vector3.zero);
        Assert.Equal(1, GameInfo.combos);

        var pickaxe = WaitForMoleAtTop();
        pickaxe.SetType(MoleType.Pickaxe);
        int holes = GameManager.instance.GetHoles().Length;
        // A pickaxe mole that sinks costs a life, adds one hole and resets the combo to 0.
        Assert.Equal(1, LivesLostAsItSinks(pickaxe));
        Assert.Equal(holes + 1, GameManager.instance.GetHoles().Length);
        Assert.Equal(0, GameInfo.combos);

        var fever = WaitForMoleAtTop();
        fever.isFeverMole = true;
        // A fever mole and a carrot sink without any life lost.
        Assert.Equal(0, LivesLostAsItSinks(fever));

        var carrot = WaitForMoleAtTop();
        carrot.SetType(MoleType.Carrot);
        Assert.Equal(0, LivesLostAsItSinks(carrot));
    }

    [Fact]
    public void FeverStartsAtFiftyWithItsMusic()
    {
        // After 1.2 s the round is playing (it starts between 0.5 and 1.1 s after ShopOk); one 0.1
        // s frame then carries feverTime past 50.
        Run("wait 1.2");
        GameInfo.feverTime = 49.99f;
        Run("wait 0.1");
        Assert.True(GameInfo.isFever);
        Assert.Equal("BGM_Fever", Find("Audio").GetComponent<AudioSource>().clip.name);
        Assert.Equal("Fever_On", Get<Image>("Fever").sprite.name);
    }
}
