// The host that does Unity's part: builds the scenes Unity's scene files would hold, runs frames,
// takes typed input. This file builds Scene_Gameplay, the round of both play modes.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Make;

static partial class Scenes
{
    /// <summary>
    /// Both modes' interfaces are always built and handed to GameManager as _interfaceObjects. The
    /// sniper flag changes only the camera.
    /// </summary>
    static void GameplayScene()
    {
        // The mode is read when the scene is built, so it must be set before Scene_Gameplay loads.
        bool sniper = Settings.playMode == PlayMode.Sniper;
        var canvas = Canvas();
        Set(Go("Audio").AddComponent<AudioManager>(), "_audioClips", Clips(Assets.clipNames));
        // Made before the UI so that its Start (which sets the round up) runs first.
        var game = Go("Game").AddComponent<GameManager>();

        // Above the table looking at its centre; the joint carries the tilt. Sniper mode (the
        // scene's variant) stands at eye height, moved out to its distance, behind a narrow scope.
        var joint = Go("CameraJoint");
        // Looking at the origin from (0, 13, -11) tilts the view about 50° down. From (0, 2, -11)
        // it tilts about 10° down.
        joint.transform.position = new Vector3(0, sniper ? 2 : 13, -11);
        joint.transform.LookAt(Vector3.zero);
        var rig = joint.AddComponent<CameraControl>();
        var cameraObject = Go("MainCamera", joint.transform);
        cameraObject.tag = "MainCamera";
        // A 5° field of view against 60° gives roughly 13 times the magnification (tan 30° / tan
        // 2.5°).
        cameraObject.AddComponent<Camera>().fieldOfView = sniper ? 5 : 60;
        // The muzzle is a child of the camera, so it follows the aim. The rig, the scope and the
        // game all take this same object.
        var muzzle = Go("Muzzle", cameraObject.transform);
        Set(rig, "_jointNode", joint.transform);
        Set(rig, "_cameraNode", cameraObject.transform);
        Set(rig, "_muzzleNode", muzzle.transform);

        var display = UI("Display", canvas).AddComponent<DisplayManager>();
        var d = display.transform;
        var score = Text("Score", d, "Score: 0");
        var scoreManager = score.gameObject.AddComponent<ScoreManager>();
        Set(scoreManager, "_scorePopPrefab", Assets.scorePop);
        Set(scoreManager, "_canvasNode", canvas);
        Set(display, "_scoreText", score);
        Set(display, "_livesText", Text("Lives", d));
        Set(display, "_bulletsText", Text("Bullets", d));
        Set(display, "_goldText", Text("Gold", d));
        Set(display, "_levelText", Text("Level", d));
        Set(display, "_timerText", Text("TimerText", d));
        // The range is 0 to 1, not whole numbers, and it starts full at 1.
        Set(display, "_timerSlider", Slider("Timer", d, 0, 1, false, 1));
        Set(display, "_feverImage", Image("Fever", d, Sprite("Fever_Off")));
        // Index 0 is the on sprite and index 1 the off sprite. The image starts off.
        Set(display, "_feverSprite", Sprites("Fever_On", "Fever_Off"));
        Set(display, "_canvasNode", canvas);
        Set(display, "_infoPopPrefab", Assets.infoPop);

        var weapons = Go("Weapons").AddComponent<WeaponManager>();
        Set(Go("Effects").AddComponent<EffectManager>(), "_effectPrefabs", Assets.effects);

        var ground = Go("Ground");
        ground.layer = 9;
        var box = ground.AddComponent<BoxCollider>();
        // The top face sits at y = 0 and the box is 0.2 thick. It covers x and z from -20 to 20.
        box.center = new Vector3(0, -0.1f, 0);
        box.size = new Vector3(40, 0.2f, 40);

        var gameover = UI("GameoverPanel", canvas);
        var gameoverPanel = gameover.AddComponent<GameoverPanel>();
        Set(gameoverPanel, "_scoreText", Text("GameoverScore", gameover.transform));
        Set(gameoverPanel, "_tryagainButton", Button("TryAgain", gameover.transform));
        Set(gameoverPanel, "_okButton", Button("GameoverOk", gameover.transform));
        var clear = UI("ClearPanel", canvas);
        clear.AddComponent<ClearPanel>();
        Button("Next", clear.transform, game, "OnNextClick");

        // Normal mode: weapon choice and artillery.
        var normalUI = UI("UI_Normal", canvas);
        var n = normalUI.transform;
        string[] names = { "Punch", "Hammer", "Shotgun", "Valcan" };
        // The loop index is the argument SetCurrentWeapon receives, so the order of names is the
        // weapon index. Only Punch starts enabled.
        var datas = new WeaponData[4];
        for (int i = 0; i < 4; i++)
        {
            datas[i] = new WeaponData
            {
                weaponName = names[i],
                weaponSprite = Sprite("Icon_" + names[i]),
                button = Button("Weapon_" + names[i], n, weapons, "SetCurrentWeapon", i),
                enable = i == 0,
                bullets = i < 2 ? -1 : 0,
            };
        }
        var artillery = Button("Artillery", n, weapons, "OnArtilClick");
        // Artillery has both a pointer-down handler and a click handler, so the two reach
        // WeaponManager as separate calls.
        Trigger(artillery.gameObject, EventTriggerType.PointerDown, weapons, "OnArtilDown");
        Set(weapons, "_weaponDatas", datas);
        Set(weapons, "_weaponIcon", Image("WeaponIcon", n));
        Set(weapons, "_bulletObject", Assets.bullet);
        Set(weapons, "_artilButton", artillery);
        Set(weapons, "_artilText", Text("ArtilleryText", n, "Artil 0"));

        // Sniper mode: joypad, scope, fire, wind and objectives.
        var sniperUI = UI("UI_Sniper", canvas);
        var s = sniperUI.transform;
        var joypadObject = UI("Joypad", s, 200, 200);
        joypadObject.AddComponent<Image>();
        var joypad = joypadObject.AddComponent<JoypadControl>();
        Set(joypad, "_handleImage", Image("JoypadHandle", joypadObject.transform));
        // 100 is half of the 200 given as the joypad's size.
        Set(joypad, "_movementRange", 100f);

        var scopeObject = UI("Scope", s);
        var scope = scopeObject.AddComponent<ScopeControl>();
        Set(scope, "_muzzleNode", muzzle.transform);
        Set(scope, "_verticalAngleText", Text("ScopeVertical", scopeObject.transform));
        Set(scope, "_verticalIndicator", Image("ScopeVerticalArrow", scopeObject.transform).rectTransform);
        Set(scope, "_horizontalAngleText", Text("ScopeHorizontal", scopeObject.transform));
        Set(scope, "_horizontalIndicator", Image("ScopeHorizontalArrow", scopeObject.transform).rectTransform);
        // Pressing an arrow passes true and releasing it passes false, so the adjustment lasts as
        // long as the button is held.
        foreach (var (name, method) in new[] { ("ScopeUp", "VirticalUpPressed"), ("ScopeDown", "VirticalDownPressed"),
                                               ("ScopeLeft", "HorizonLeftPressed"), ("ScopeRight", "HorizonRightPressed") })
        {
            var hold = Button(name, scopeObject.transform).gameObject;
            Trigger(hold, EventTriggerType.PointerDown, scope, method, true);
            Trigger(hold, EventTriggerType.PointerUp, scope, method, false);
        }
        Button("Fire", s, weapons, "FireWeapon");

        var windObject = UI("Wind", s);
        var wind = windObject.AddComponent<WindControl>();
        Set(wind, "_indicatorNode", Image("WindIndicator", windObject.transform).rectTransform);
        Set(wind, "_attckerNode", Image("WindAttacker", windObject.transform).rectTransform);
        Set(wind, "_speedText", Text("WindSpeed", windObject.transform));
        Set(wind, "_windJoint", Go("WindJoint").transform);
        var particles = Go("WindParticles");
        Set(wind, "_particleJoint", particles.transform);
        Set(wind, "_windParticle", particles.AddComponent<ParticleSystem>());

        var objectives = Text("Objectives", s);
        var objectivePanel = objectives.gameObject.AddComponent<ObjectivePanel>();
        var trail = UI("Trail", objectives.transform).AddComponent<Toggle>();
        // isOn is set before the listener is wired, so building the scene never calls SetTrail.
        trail.isOn = true;
        Wire(trail.onValueChanged, objectivePanel, "SetTrail");
        Set(objectivePanel, "_objectivePanel", objectives);
        Set(objectivePanel, "_trailToggle", trail.gameObject);

        // Starts hidden; GameManager holds it as _touchObject.
        var touch = Button("Touch", canvas, game, "OnTouchDown").gameObject;
        touch.SetActive(false);

        // GameManager's references are set last, once every object they point to exists.
        Set(game, "_gameoverPanel", gameover);
        Set(game, "_clearPanel", clear);
        Set(game, "_cameraControl", rig);
        Set(game, "_holePrefab", Assets.hole);
        Set(game, "_molePrefab", Assets.mole);
        Set(game, "_muzzleObject", muzzle);
        Set(game, "_interfaceObjects", new[] { normalUI, sniperUI });
        Set(game, "_touchObject", touch);
    }
}
