/*
 * Builds the normal-mode level select. Awake loads twenty level records and the saved page from
 * PlayerPrefs. Start fills the level buttons for that page and shows total kills and high score.
 * The next-page button cycles pages and saves the choice, level buttons call OpenDifficultPanel
 * through the cached instance, and Escape or the back button returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Draberio.Normal
{
    public class LevelManager : MonoBehaviour
    {
        static LevelManager _levelManager;
        public static LevelManager instance
        {
            get
            {
                if (_levelManager == null)
                {
                    _levelManager = FindObjectOfType<LevelManager>();
                }
                return _levelManager;
            }
        }

        [SerializeField] LevelButton[] _levelButtons;
        [SerializeField] DifficultPanel _difficultPanel;
        [SerializeField] Button _backButton;

        LevelInfo[] levelInfos
        {
            get; set;
        }

        [SerializeField] Image _backgroundImage;
        [SerializeField] Sprite[] _backgroundSprites;

        [SerializeField] Text _totalKills;
        [SerializeField] Text _highscoreText;

        void Awake()
        {
            _backButton.onClick.AddListener(OnBackClick);

            Settings.currentPage = PlayerPrefs.GetInt("normalPage", 0);

            // On the first run only level 0 is saved as open; every other level falls back to the
            // closed default read below.
            if(PlayerPrefs.GetString("isFirst", "true").Equals("true"))
            {
                PlayerPrefs.SetString("isFirst", "false");

                string label = "Normal_Level" + 0;
                // A record is comma-separated: open flag, then easy, normal, hard and hell values,
                // then the cleared star count. A negative value is what DifficultButton treats as
                // locked.
                string value = "open,0,0,-1,-1,0";

                PlayerPrefs.SetString(label, value);
            }

            const int COUNT = 20;

            levelInfos = new LevelInfo[COUNT];
            for (int i = 0; i < COUNT; i++)
            {
                string label = "Normal_Level" + i;
                string value = "close,0,0,-1,-1,0";
                string info = PlayerPrefs.GetString(label, value);
                // The split must yield six fields, and fields 1 to 5 must parse as integers, or
                // Awake throws on that record.
                string[] values = info.Split(',');

                LevelInfo levelInfo = new LevelInfo();
                levelInfo.index = i;
                levelInfo.isOpen = values[0].Equals("open");
                levelInfo.easy = int.Parse(values[1]);
                levelInfo.normal = int.Parse(values[2]);
                levelInfo.hard = int.Parse(values[3]);
                levelInfo.hell = int.Parse(values[4]);
                levelInfo.cleared = int.Parse(values[5]);

                levelInfos[i] = levelInfo;
            }
        }

        void Start()
        {
            ButtonUpdate();
            RecordStart();
        }

        void ButtonUpdate()
        {
            int length = _levelButtons.Length;
            // Each page covers ten levels, so on page 1 button i shows level 10 + i. The button
            // count plus the offset must stay within the twenty loaded levels, and the page also
            // indexes the background sprite.
            int offset = Settings.currentPage * 10;

            for (int i = 0; i < length; i++)
            {
                _levelButtons[i].SetLevelInfo(levelInfos[i + offset]);
            }

            _backgroundImage.sprite = _backgroundSprites[Settings.currentPage];
        }

        public void OpenDifficultPanel(LevelInfo levelInfo)
        {
            // A level click while the panel is open closes the panel instead of reopening it with
            // the new level.
            if (_difficultPanel.gameObject.activeSelf)
            {
                _difficultPanel.gameObject.SetActive(false);
            }
            else
            {
                _difficultPanel.OpenWithInfo(levelInfo);
            }
        }

        public void OnBackClick()
        {
            SceneManager.LoadScene("Scene_Mainmenu");
        }

        public void OnNextPageClick()
        {
            Settings.currentPage++;
            // The page count is the number of background sprites, so with two sprites the page
            // goes 0, 1, 0.
            if (Settings.currentPage >= _backgroundSprites.Length)
                Settings.currentPage = 0;
            PlayerPrefs.SetInt("normalPage", Settings.currentPage);
            print(string.Format("Page: {0}", Settings.currentPage));
            ButtonUpdate();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackClick();
            }
        }

        void RecordStart()
        {
            int kills = PlayerPrefs.GetInt("totalKill", 0);
            // The n0 format adds group separators and no decimals, so 12345 becomes "12,345" in a
            // culture that groups with commas.
            _totalKills.text = kills.ToString("n0");

            HighscoreStart();
        }

        void HighscoreStart()
        {
            int highscore = PlayerPrefs.GetInt("highScore", 0);
            _highscoreText.text = highscore.ToString("n0");
        }
    }
}
