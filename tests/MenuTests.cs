// Jobs 1 to 7: the loading screen, sign-in, the main menu, the options label, the banner, credits
// and the play-mode choice.
using System;
using System.Globalization;
using System.IO;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LoadingScreenTypesThenAKeyGoesToTheMenu()
    {
        // These checks run before any frame: the ad units and the build label are already set once
        // Session.Start returns.
        Assert.Equal(AdMobTest.TEST_BANNER, AdMobTest.bannerAd.unitId);
        Assert.Equal(AdMobTest.TEST_REWARD, AdMobTest.rewardAd.unitId);
        Assert.Equal("Build: Debug, Ver: 1.0", TextOf("Target"));

        // One second in, Space does not leave the prologue yet; the message still shows loading.
        Run("wait 1", "key Space", "wait 1");
        Assert.Equal("Scene_Prologue", Host.sceneName);
        Assert.StartsWith(TextOf("Message"), "Loading...");

        // After 3.5 seconds in all (the wait ToMenu also uses), the prompt appears and only then
        // does a key load the main menu.
        Run("wait 2.5");
        Assert.StartsWith("Press", TextOf("Message"));
        Run("key Space");
        Assert.Equal("Scene_Mainmenu", Host.sceneName);
        // playTime has been saved to PlayerPrefs by the time the menu is reached.
        Assert.True(PlayerPrefs.HasKey("playTime"));
    }

    [Fact]
    public void SignInIsAnsweredOnceAndSurvivesSceneChanges()
    {
        // Sign-in has already finished during Session.Start with no account set, so the player
        // starts logged out.
        Assert.True(SocialManager.hasCompleted);
        Assert.False(SocialManager.loggedIn);
        ToMenu();
        Assert.NotNull(Find("Social"));

        // An account set before a fresh Session.Start makes sign-in succeed; the finally block
        // clears it so later tests start signed out again (tests run one at a time).
        PlayGamesPlatform.Instance.signedInAccount = "player";
        try
        {
            Session.Start(7);
            Assert.True(SocialManager.loggedIn);
            // LogOut clears both the game's flag and the platform's authentication.
            SocialManager.instance.LogOut();
            Assert.False(SocialManager.loggedIn);
            Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
        }
        finally
        {
            PlayGamesPlatform.Instance.signedInAccount = null;
        }
    }

    [Fact]
    public void MenuShowsOnePanelAtATimeAndQuits()
    {
        ToMenu();
        Assert.Equal("BGM_Mainmenu", Get<AudioManager>("Audio").GetComponent<AudioSource>().clip.name);
        // Start, Back, Option and Ok swap panels so that only one of MainPanel, PlaymodePanel and
        // OptionPanel is found at a time; the test expects Find to give null for a closed panel.
        Run("click Start");
        Assert.NotNull(Find("PlaymodePanel"));
        Assert.Null(Find("MainPanel"));
        Run("click Back");
        Assert.NotNull(Find("MainPanel"));
        Run("click Option");
        Assert.NotNull(Find("OptionPanel"));
        Assert.Null(Find("PlaymodePanel"));
        Run("click Ok");
        Assert.NotNull(Find("MainPanel"));
        Assert.Null(Find("OptionPanel"));
        Assert.False(Host.quitRequested);
        // quitRequested is the host's quit flag (Application.Quit sets it in this host), so the
        // test reads it instead of the process ending.
        Run("key Escape");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void ExitQuitsAndTheLogoFollowsTheLanguage()
    {
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // Application.systemLanguage reads CurrentUICulture here, so each culture needs its
            // own Session.Start; fr-FR maps to SystemLanguage.Unknown and so to the default logo.
            foreach (var (name, logo) in new[] { ("ko-KR", "Logo_Korean"), ("ja-JP", "Logo_Japanese"), ("fr-FR", "Logo_Default") })
            {
                CultureInfo.CurrentUICulture = new CultureInfo(name);
                Session.Start(7);
                ToMenu();
                Assert.Equal(logo, Get<Image>("Logo").sprite.name);
            }
        }
        finally
        {
            // Restored even when an assertion fails, since the culture belongs to the thread and
            // the next test would inherit it.
            CultureInfo.CurrentUICulture = culture;
        }
        // After the loop the session is still at the fr-FR menu, where Exit is clicked.
        Run("click Exit");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void VolumeLabelShowsTheRoundedValueOrOff()
    {
        ToMenu();
        // 3.6 shows as 4 on the label; 0 shows the word off instead of a number.
        Run("click Option", "slide Volume 3.6");
        Assert.Equal("4", TextOf("VolumeValue"));
        Run("slide Volume 0");
        Assert.Equal("off", TextOf("VolumeValue"));
    }

    [Fact]
    public void BannerShowsAtTheBottomWhileTheMenuStands()
    {
        // No banner during the prologue; it appears at the bottom with the menu and is hidden
        // again once the normal table has loaded.
        Assert.False(AdMobTest.bannerAd.isShown);
        ToMenu();
        Assert.True(AdMobTest.bannerAd.isShown);
        Assert.Equal(AdPosition.Bottom, AdMobTest.bannerAd.position);
        Run("click Start", "click Normal", "wait 0.1");
        Assert.False(AdMobTest.bannerAd.isShown);
    }

    [Fact]
    public void GrantCreditsChangesTheSavedGold()
    {
        ToMenu();
        var menu = Get<Gameplay.Mainmenu.GameManager>("Menu");
        // Saved gold starts at 0 with fresh PlayerPrefs; 500 then -200 leaves 300, so a negative
        // grant subtracts.
        menu.GrantCredits(500);
        Assert.Equal(500, PlayerPrefs.GetInt("gold"));
        menu.GrantCredits(-200);
        Assert.Equal(300, PlayerPrefs.GetInt("gold"));
    }

    [Fact]
    public void PlayModeChoiceLoadsTheTableOrStays()
    {
        ToMenu();
        // Console output is captured because Debug.Log writes to the console in this host, and the
        // helicopter choice gives only a logged message while it records the play mode and stays
        // on the menu.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Run("click Start", "click Helicopter", "wait 0.1");
        }
        finally
        {
            // Console.Out is shared by the whole process, so it is restored in finally even if a
            // click throws.
            Console.SetOut(console);
        }
        Assert.Contains("Todo. Go to helicopter scene.", output.ToString());
        Assert.Equal(PlayMode.Helicopter, Settings.playMode);
        Assert.Equal("Scene_Mainmenu", Host.sceneName);

        // The play-mode panel is still open after the helicopter choice, so Sniper is clicked
        // without pressing Start again.
        Run("click Sniper", "wait 0.1");
        Assert.Equal("Scene_Table_Sniper", Host.sceneName);
        Assert.Equal(PlayMode.Sniper, Settings.playMode);
        // Back from the sniper table returns to the menu, where Start must be clicked again to
        // reach the panel.
        Run("click Back", "wait 0.1", "click Start", "click Normal", "wait 0.1");
        Assert.Equal("Scene_Table_Normal", Host.sceneName);
        Assert.Equal(PlayMode.Normal, Settings.playMode);
    }
}
