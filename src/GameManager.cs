/*
 * Runs one round of play in the gameplay scene. Awake loads gold, picks the GameSystem for
 * Settings.playMode and creates that mode's shop panel. Start resets GameInfo, sets up camera,
 * score, timer and music, and starts the GameSystem. The shop's OK button, plus a touch in Sniper
 * mode, starts GameRoutine, which counts down GameInfo.remainTime until GameInfo.isGameover turns
 * true. It then waits for flying moles before Gameover writes results to PlayerPrefs. Other
 * objects change lives, time, gold and holes through the public methods while a round runs.
 */
using Gameplay;
using Gameplay.Normal;
using Gameplay.Snipe;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{ 
    #region Singleton
    private static GameManager _gameManager;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access. OnDestroy clears it so the next scene's
    /// GameManager is looked up again.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_gameManager == null)
            {
                _gameManager = FindObjectOfType<GameManager>();
            }

            return _gameManager;
        }
        private set
        {
            _gameManager = value;
        }
    } 
    #endregion

    #region Inspector
    /// <summary>
    /// Not serialized: Awake instantiates it from Resources, and in Helicopter mode it stays unset.
    /// </summary>
    private GameObject _shopPanel; 
    [SerializeField] private GameObject _gameoverPanel;
    [SerializeField] private GameObject _clearPanel; 
    [SerializeField] private CameraControl _cameraControl;
    [SerializeField] private GameObject _holePrefab;
    [SerializeField] private GameObject _molePrefab;
    [SerializeField] private GameObject _muzzleObject; 
    #endregion

    #region Properties
    /// <summary>
    /// Mode-specific play logic: Gameplay.Snipe.GameControl for Sniper and Helicopter,
    /// Gameplay.Normal.GameControl for every other mode.
    /// </summary>
    GameSystem _gameControl; 
    public CameraControl cameraControl { get { return _cameraControl; } }
    public GameObject holePrefab { get { return _holePrefab; } }
    public GameObject molePrefab { get { return _molePrefab; } }
    public GameObject muzzleObject { get { return _muzzleObject; } }
    #endregion

    /// <summary>
    /// Resets the static kill count, which outlives the scene, and stores the current gold.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        GameInfo.killCount = 0;

        PlayerPrefs.SetInt("gold", gold);
    }

    private void OnApplicationFocus(bool focus)
    {
        if(!focus)
        {
            // Also saved when the app loses focus, since a mobile app can be killed in the
            // background without OnDestroy running.
            PlayerPrefs.SetInt("gold", gold);
        }
    }

    public HoleBehaviour[] GetHoles()
    {
        return _gameControl.GetHoles();
    }

    #region Function
    private void Awake()
    {
        MolePicker.Initiate();

        // Gold persists under the PlayerPrefs key gold, starting at 0 the first time.
        gold = PlayerPrefs.GetInt("gold", 0);

        // Needs an object tagged Canvas in the scene. The shop panel is parented to it and kept
        // hidden until Start.
        Transform canvasNode = GameObject.FindGameObjectWithTag("Canvas").transform;

        switch (Settings.playMode)
        {
            case PlayMode.Sniper:
                _gameControl = new Gameplay.Snipe.GameControl();

                 var prefab = Resources.Load("Shop_Sniper");
                _shopPanel = GameObject.Instantiate(prefab, canvasNode) as GameObject;
                _shopPanel.SetActive(false);

                break;

            case PlayMode.Helicopter:
                _gameControl = new Gameplay.Snipe.GameControl();

                break;

            default:
                _gameControl = new Gameplay.Normal.GameControl();

                prefab = Resources.Load("Shop_Normal");
                _shopPanel = GameObject.Instantiate(prefab, canvasNode) as GameObject;
                _shopPanel.SetActive(false);

                break;
        }
    }

    void Start()
    {
        GameInfoStart(); 
        DisplayManager.instance.livesText.text = "Lives: " + GameInfo.lives.ToString();        

        cameraControl.Initiate();                                                       // 카메라 초기화
        ScoreManager.instance.Initiate();                                               // 점수 매니저 초기화
        DisplayManager.instance.goldText.text = gold.ToString("n0") + " g";

        // Example: currentLevel 3 and difficult 2 give 0.25*3*2 = 1.5, floored to 1, so the
        // GameSystem starts with Settings.startHole + 1.
        var param = 0.25f * Settings.currentLevel * Settings.difficult;
        var routineCount = Settings.startHole + Mathf.FloorToInt(param);                              // 출현주기 계산.

        _clearPanel.SetActive(false);
        _gameoverPanel.SetActive(false);

        switch (Settings.playMode)
        {
            case PlayMode.Sniper:
                _gameControl.Initiate(this); 
                _gameControl.Start(routineCount);
                _shopPanel.SetActive(true);
                // Overrides the Settings.startTime set by GameInfoStart; level 4 gives 4*6+50 = 74
                // seconds.
                GameInfo.remainTime = Settings.currentLevel * 6 + 50;
                AudioManager.instance.PlayBGM("BGM02");
                break;

            case PlayMode.Helicopter:
                _gameControl.Initiate(this);                
                _gameControl.Start(routineCount);
                GameInfo.remainTime = Settings.currentLevel * 6 + 50;
                AudioManager.instance.PlayBGM("BGM_Hover");
                break;

            default:
                _gameControl.Initiate(this);                
                _gameControl.Start(routineCount);
                _shopPanel.SetActive(true);
                WeaponManager.instance.Initiate();                                          // 무기 매니저 초기화
                AudioManager.instance.PlayBGM("BGM01");
                break;
            
        }

        // Each interface object is shown only if its name contains the play mode's enum name, such
        // as Sniper.
        int length = _interfaceObjects.Length;
        for (int i = 0; i < length; i++)
        {
            if(_interfaceObjects[i].name.Contains(Settings.playMode.ToString()))            // 해당하는 UI만 활성화
            {
                _interfaceObjects[i].SetActive(true);
            }
            else
            {
                _interfaceObjects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Must run before anything reads GameInfo this round, since GameInfo is static and still holds
    /// the last round's values. Outside sandbox, lives start at 5.
    /// </summary>
    void GameInfoStart()
    {
        GameInfo.remainTime = Settings.startTime;
        GameInfo.feverTime = 0.0f;
        GameInfo.isFever = false;
        GameInfo.isGameover = false;
        GameInfo.isPlaying = false;
        GameInfo.score = 0;
        GameInfo.lives = Settings.isSandbox ? SandboxSettings.lives : 5;
        GameInfo.killCount = 0;
    }
    #endregion

    #region Event
    /// <summary>
    /// Hides the shop. In Sniper mode the round waits for OnTouchDown on the touch object instead
    /// of starting here.
    /// </summary>
    public void OnOkClick()
    {
        _shopPanel.SetActive(false);

        if (Settings.playMode != PlayMode.Sniper)
        {
            StartCoroutine(GameRoutine());
        }
        else
        {
            _touchObject.SetActive(true);
        }
    } 

    [SerializeField] GameObject[] _interfaceObjects;
    [SerializeField] GameObject _touchObject;

    public void OnTouchDown()
    {
        _touchObject.SetActive(false);
        StartCoroutine(GameRoutine());
    }

    public void OnNextClick()
    {
        _gameoverPanel.SetActive(false);

        if (Settings.playMode == PlayMode.Sniper)
        {
            SceneManager.LoadScene(Defines.SCENE_TABLE_SNIPER);
        }
        else
        {
            SceneManager.LoadScene(Defines.SCENE_TABLE_NORMAL);
        }
    }
    #endregion

    #region Game Routine

    /// <summary>
    /// One frame plus one second passes after the shop closes before StartShow. isGameover can also
    /// be set from outside, by AddMiss or by the last sniper bullet, and that ends the loop just as
    /// the timer does.
    /// </summary>
    IEnumerator GameRoutine()
    {
        yield return null;
        yield return new WaitForSeconds(1.0f);

        GameInfo.isPlaying = true;

        _gameControl.StartShow();

        yield return null;

        while (!GameInfo.isGameover)                // 게임 오버 체크
        {
            if (!Settings.isSandbox)
            {
                // Sandbox rounds never lose time, so they end only when isGameover is set
                // elsewhere.
                GameInfo.remainTime -= Time.deltaTime;
            }

            if (GameInfo.remainTime <= 0.0f)
            {
                GameInfo.remainTime = 0.0f;
                GameInfo.isGameover = true;
            }

            yield return null;
        }

        GameInfo.isPlaying = false;

        // Holds the result while GameInfo.flyingCount shows moles still in the air, then waits
        // five more seconds before the panels appear.
        yield return new WaitWhile(() =>            // 비행 중 두더지 체크
        {
            return GameInfo.flyingCount > 0;
        });

        yield return new WaitForSeconds(5.0f);


        Gameover();
    }

    /// <summary>
    /// Decides clear or game over and saves progress. Kills are added to totalKill in every
    /// outcome, sandbox included.
    /// </summary>
    void Gameover()
    {
        int killCount;
        if (Settings.playMode == PlayMode.Sniper)
        {            
            if (Settings.isSandbox)
            {
                if(GameInfo.lives > 0)
                {
                    _clearPanel.SetActive(true);
                }
                else
                {
                    _gameoverPanel.SetActive(true);
                }
            }
            else
            {
                // Clearing a sniper level needs both lives left and at least Settings.objective
                // kills.
                if (GameInfo.lives > 0 && GameInfo.killCount >= Settings.objective)
                {
                    string prefsKey = "Sniper_Level" + Settings.currentLevel.ToString();
                    string prefsValue = "true,true," + GameInfo.lives.ToString();
                    PlayerPrefs.SetString(prefsKey, prefsValue);

                    int nextLevel = Settings.currentLevel + 1;
                    prefsKey = "Sniper_Level" + nextLevel;

                    // The next level's value is three comma-separated fields. It is set to
                    // true,false,0 only while its first field is false, so an existing record is
                    // kept.
                    if (PlayerPrefs.GetString(prefsKey, "false,false,0").Split(',')[0].Equals("false"))
                    {
                        prefsValue = "true,false,0";
                        PlayerPrefs.SetString(prefsKey, prefsValue);
                    }

                    if (Settings.currentLevel >= 9)         // 마지막 스테이지
                    {
                        print("Todo. Open next playmode.");
                    }

                    _clearPanel.SetActive(true);
                }
                else
                {
                    _gameoverPanel.SetActive(true);
                }
            }
        }
        else
        {
            // The normal-mode high score is updated whether the round is cleared or lost.
            if (GameInfo.score > PlayerPrefs.GetInt("highScore", 0))
            {
                PlayerPrefs.SetInt("highScore", GameInfo.score);
            }

            if (GameInfo.lives > 0)
            {
                // Save the performance 
                string prefsKey = "Normal_Level" + Settings.currentLevel;
                // Six comma-separated fields. Field 0 is close or open; the field at
                // Settings.difficult holds the best lives left at that difficulty, with -1 for one
                // not yet reached; field 5 takes the difficulty of the latest better record.
                // Example: difficult 2 with 3 lives on the default becomes close,0,3,0,-1,2.
                string prefsValue = "close,0,0,-1,-1,0";
                string savedValue = PlayerPrefs.GetString(prefsKey, prefsValue);
                string[] savedValues = savedValue.Split(',');

                if (int.Parse(savedValues[Settings.difficult]) < GameInfo.lives)
                {
                    savedValues[Settings.difficult] = GameInfo.lives.ToString();
                    savedValues[5] = Settings.difficult.ToString();
                }
                // Clearing a difficulty below 4 unlocks the next one by raising its -1 to 0.
                if (Settings.difficult < 4 && int.Parse(savedValues[Settings.difficult + 1]) < 0)
                {
                    savedValues[Settings.difficult + 1] = "0";
                }

                savedValue = string.Join(",", savedValues);
                PlayerPrefs.SetString(prefsKey, savedValue);

                // Only difficulties above 2 open the next level, and only if that level is still
                // close.
                if (Settings.difficult > 2)
                {
                    // Open next level
                    int nextLevel = Settings.currentLevel + 1;
                    prefsKey = "Normal_Level" + nextLevel;
                    savedValue = PlayerPrefs.GetString(prefsKey, prefsValue);
                    savedValues = savedValue.Split(',');

                    if (savedValues[0].Equals("close"))
                    {
                        savedValue = "open,0,0,-1,-1,0";
                        PlayerPrefs.SetString(prefsKey, savedValue);
                    }
                }

                // Clearing normal level 9 or later stores the flag playmode_sniper.
                if(Settings.currentLevel >= 9)
                {
                    PlayerPrefs.SetString("playmode_sniper", "true");
                }

                _clearPanel.SetActive(true);
            }
            else
            {
                _gameoverPanel.SetActive(true);
            }
        }

        killCount = PlayerPrefs.GetInt("totalKill", 0);
        killCount += GameInfo.killCount;
        PlayerPrefs.SetInt("totalKill", killCount);
    }
    #endregion

    #region Game Event
    /// <summary>
    /// Ignored once the round is over. The result is capped at Settings.startTime: with startTime
    /// 60, 55 left plus 10 gives 60.
    /// </summary>
    public void AddTime(float time)                         // 시간을 더함
    {
        if (GameInfo.isGameover)
        {
            return;
        }

        GameInfo.remainTime += time;
        if (GameInfo.remainTime >= Settings.startTime)
        {
            GameInfo.remainTime = Settings.startTime;
        }
    }

    /// <summary>
    /// Lives never go below 0, and reaching 0 ends the round through GameRoutine's loop.
    /// </summary>
    public void AddMiss()                                   // 생명 - 1
    {
        GameInfo.lives--;
        if (GameInfo.lives <= 0)
        {
            GameInfo.lives = 0;
            GameInfo.isGameover = true;
        }

        DisplayManager.instance.livesText.text = "Lives: " + GameInfo.lives.ToString();
    }

    public void AddLife()                                   // 생명 + 1
    {
        GameInfo.lives++;

        // Outside sandbox, each life gained past 10 also grants 100000 gold; the life is still
        // added.
        if (!Settings.isSandbox && GameInfo.lives > 10)     // 생명이 10 초과일 때
        {
            AddGolds(100000);
        }

        DisplayManager.instance.livesText.text = "Lives: " + GameInfo.lives.ToString();
    }

    public void AddRoutine(int count)
    {
        _gameControl.AddRoutine(count);
    }

    public void AddHole()
    {
        _gameControl.AddHole();
    }

    public int gold { get; set; }
    public void AddGolds(int amount)
    {
        gold += amount;
        DisplayManager.instance.goldText.text = gold.ToString("n0") + " g";
    }

    public int SpendGold(int amount)
    {
        gold -= amount;
        DisplayManager.instance.goldText.text = gold.ToString("n0") + " g";

        return gold;
    }
    #endregion

    #region Battle
    /// <summary>
    /// Forwards every frame to the GameSystem, even before the round starts. Escape returns to the
    /// level table for the current mode.
    /// </summary>
    private void Update()
    {        
        _gameControl.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Settings.playMode == PlayMode.Sniper)
            {
                SceneManager.LoadScene("Scene_Table_Sniper");
            }
            else
            {
                SceneManager.LoadScene("Scene_Table_Normal");
            }
        }
    } 
    #endregion
}
