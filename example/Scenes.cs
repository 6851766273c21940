// The host that does Unity's part: builds the scenes Unity's scene files would hold, runs frames,
// takes typed input. This file builds the prologue, the main menu and the two level tables.
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using static Make;
using NormalTable = Draberio.Normal;
using SniperTable = Draberio.Sniper;
using MenuManager = Gameplay.Mainmenu.GameManager;

static partial class Scenes
{
    /// <summary>
    /// These names are what LoadFirstScene and later scene loads use to find each builder.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Scene_Prologue", Prologue);
        Host.RegisterScene("Scene_Mainmenu", Mainmenu);
        Host.RegisterScene("Scene_Table_Normal", TableNormal);
        Host.RegisterScene("Scene_Table_Sniper", TableSniper);
        Host.RegisterScene("Scene_Gameplay", GameplayScene);
    }

    static void Prologue()
    {
        var canvas = Canvas();
        var prologue = Go("Prologue").AddComponent<PrologueManager>();
        Set(prologue, "_messageText", Text("Message", canvas));
        Set(prologue, "_targetText", Text("Target", canvas));
        Set(prologue, "_adType", AdMobTest.AdType.Debug);
        // Show prints the sign-in line only while an object named Social is active.
        Go("Social").AddComponent<SocialManager>();
    }

    static void Mainmenu()
    {
        var canvas = Canvas();
        Set(Go("Audio").AddComponent<AudioManager>(), "_audioClips", Clips(Assets.clipNames));
        var menu = Go("Menu").AddComponent<MenuManager>();

        var main = UI("MainPanel", canvas);
        var logo = Image("Logo", main.transform);
        // The menu's Awake adds the listeners of these three itself.
        var buttons = new[] { Button("Start", main.transform), Button("Option", main.transform), Button("Exit", main.transform) };

        var playmode = UI("PlaymodePanel", canvas);
        var panel = playmode.AddComponent<PlaymodePanel>();
        // The string argument tells OnPlaymodeClick which mode was picked.
        Button("Normal", playmode.transform, panel, "OnPlaymodeClick", "normal");
        Button("Sniper", playmode.transform, panel, "OnPlaymodeClick", "sniper");
        Button("Helicopter", playmode.transform, panel, "OnPlaymodeClick", "helicopter");
        // Back here and Ok on the option panel both call OnOkClick.
        Button("Back", playmode.transform, menu, "OnOkClick");

        var option = UI("OptionPanel", canvas);
        // Whole numbers from 0 to 10, starting at 10. The value text starts at "10" to match.
        var volume = Slider("Volume", option.transform, 0, 10, true, 10);
        var slider = volume.gameObject.AddComponent<OptionSlider>();
        Set(slider, "_optionSiler", volume);
        Set(slider, "_valueText", Text("VolumeValue", option.transform, "10"));
        Button("Ok", option.transform, menu, "OnOkClick");

        // The order is main, playmode, option.
        Set(menu, "_panelObjects", new[] { main, playmode, option });
        Set(menu, "_menuButtons", buttons);
        Set(menu, "_logoSprites", Sprites("Logo_Default", "Logo_Korean", "Logo_Japanese"));
        Set(menu, "_logoImage", logo);

        Set(Go("Banner").AddComponent<BannerAdManager>(), "_adPosition", AdPosition.Bottom);
    }

    static void TableNormal()
    {
        var canvas = Canvas();
        var audio = Go("Audio").AddComponent<NormalTable.AudioManager>();
        Set(audio, "_bgmClip", Clip("BGM_Table_Normal"));
        Set(audio, "_uiClips", Clips("Click", "Stone_Click"));

        var table = Go("Table").AddComponent<NormalTable.LevelManager>();
        var background = Image("Background", canvas);
        // Named Level1 to Level10: the index plus one.
        var levels = new NormalTable.LevelButton[10];
        for (int i = 0; i < 10; i++)
        {
            string name = "Level" + (i + 1);
            var button = Button(name, canvas);
            var level = levels[i] = button.gameObject.AddComponent<NormalTable.LevelButton>();
            Set(level, "_stoneButton", button);
            // Index 0 is the locked sprite and index 1 the open one.
            Set(level, "_stoneSprites", Sprites("Stone_Locked", "Stone_Open"));
            Set(level, "_lockObject", Image(name + "Lock", button.transform).gameObject);
            Set(level, "_levelText", Text(name + "Number", button.transform));
            Set(level, "_starObjects", Stars(name, button.transform));
        }
        Button("NextPage", canvas, table, "OnNextPageClick");
        // No listener is wired here.
        var back = Button("Back", canvas);

        var difficultPanel = UI("DifficultPanel", canvas);
        var panel = difficultPanel.AddComponent<NormalTable.DifficultPanel>();
        var difficults = new NormalTable.DifficultButton[4];
        string[] names = { "Easy", "Normal", "Hard", "Hell" };
        for (int i = 0; i < 4; i++)
        {
            // The argument is i + 1, so Easy through Hell arrive as 1 to 4, not 0 to 3.
            var button = Button(names[i], difficultPanel.transform, panel, "OnDifficultClick", i + 1);
            var difficult = difficults[i] = button.gameObject.AddComponent<NormalTable.DifficultButton>();
            Set(difficult, "_starObjects", Stars(names[i], button.transform));
            Set(difficult, "_difficultButton", button);
            Set(difficult, "_lockObject", Image(names[i] + "Lock", button.transform).gameObject);
        }
        Button("DifficultBack", difficultPanel.transform, panel, "OnBackClick");
        Set(panel, "_difficultButtons", difficults);

        Set(table, "_levelButtons", levels);
        Set(table, "_difficultPanel", panel);
        Set(table, "_backButton", back);
        Set(table, "_backgroundImage", background);
        Set(table, "_backgroundSprites", Sprites("Table_Normal_Page1", "Table_Normal_Page2"));
        Set(table, "_totalKills", Text("TotalKills", canvas));
        Set(table, "_highscoreText", Text("HighScore", canvas));
    }

    static void TableSniper()
    {
        var canvas = Canvas();
        var audio = Go("Audio").AddComponent<SniperTable.AudioManager>();
        Set(audio, "_bgmClip", Clip("BGM_Table_Sniper"));
        Set(audio, "_uiClips", Clips("Click", "Stone_Click"));

        var table = Go("Table").AddComponent<SniperTable.LevelManager>();
        var background = Image("Background", canvas);
        var levels = new SniperTable.LevelButton[10];
        for (int i = 0; i < 10; i++)
        {
            string name = "Level" + (i + 1);
            var button = Button(name, canvas);
            var level = levels[i] = button.gameObject.AddComponent<SniperTable.LevelButton>();
            Set(level, "_stoneSprites", Sprites("Stone_Locked", "Stone_Open"));
            Set(level, "_lockObject", Image(name + "Lock", button.transform).gameObject);
            Set(level, "_levelText", Text(name + "Number", button.transform));
            Set(level, "_starObjects", Stars(name, button.transform));
        }
        Button("NextPage", canvas, table, "OnNextPageClick");

        var sandbox = Button("Sandbox", canvas);
        var sandboxPanel = UI("SandboxPanel", canvas);
        var sandboxButton = sandbox.gameObject.AddComponent<SniperTable.SandboxButton>();
        Set(sandboxButton, "_stoneButton", sandbox);
        Set(sandboxButton, "_stoneSprites", Sprites("Sandbox_Locked", "Sandbox_Open"));
        Set(sandboxButton, "_lockObject", Image("SandboxLock", sandbox.transform).gameObject);
        Set(sandboxButton, "_sandboxSetting", sandboxPanel);

        // Distance, direction, lives, wind speed, wind direction: the panel's order. Each starts at
        // its minimum, so the panel's first OnEnable moves it and the value text is written.
        var panel = sandboxPanel.AddComponent<SniperTable.SandboxPanel>();
        (string name, float min, float max, bool whole, string method)[] rows =
        {
            ("Distance", 50, 1000, false, "OnDistanceChange"),
            ("Direction", 0, 360, false, "OnPlayerDirectChange"),
            ("Lives", 1, 10, true, "OnLivesChange"),
            ("WindSpeed", 0, 10, false, "OnWindSpeedChange"),
            ("WindDirection", 0, 360, false, "OnWindDirectChange"),
        };
        var sliders = new Slider[5];
        var texts = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            var row = rows[i];
            // The last argument is the start value, so each slider starts at its minimum. Lives
            // takes whole numbers from 1 to 10.
            sliders[i] = Slider(row.name, sandboxPanel.transform, row.min, row.max, row.whole, row.min);
            Wire(sliders[i].onValueChanged, panel, row.method);
            texts[i] = Text(row.name + "Value", sandboxPanel.transform);
        }
        Set(panel, "_sandboxSliders", sliders);
        // Each text's index matches its slider's index.
        Set(panel, "_diplayText", texts);
        Button("SandboxOk", sandboxPanel.transform, panel, "OnOkClick");

        Set(table, "_levelButtons", levels);
        Set(table, "_backButton", Button("Back", canvas));
        Set(table, "_recordText", Text("Record", canvas));
        Set(table, "_backgroundImage", background);
        Set(table, "_backgroundSprites", Sprites("Table_Sniper_Page1", "Table_Sniper_Page2"));
    }
}
