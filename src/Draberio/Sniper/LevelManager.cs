/*
 * Builds the sniper-mode level select. Awake reads twenty level records and the saved page from
 * PlayerPrefs. Start fills the page's buttons and shows the longest recorded shot distance.
 * Next-page input changes and saves the page, and back or Escape returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Draberio.Sniper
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

        /// <summary>
        /// Clearing the cached reference lets instance find the new component after a scene reload
        /// instead of returning the destroyed one.
        /// </summary>
        void OnDestroy()
        {
            _levelManager = null;
        }

        [SerializeField] LevelButton[] _levelButtons;
        [SerializeField] Button _backButton;
        [SerializeField] Text _recordText;


        LevelInfo[] levelInfos { get; set; }

        [SerializeField] Image _backgroundImage;
        [SerializeField] Sprite[] _backgroundSprites;


        void Awake()
        {
            _backButton.onClick.AddListener(OnBackClick);

            Settings.currentPage = PlayerPrefs.GetInt("sniperPage", 0);

            const int COUNT = 20;

            levelInfos = new LevelInfo[COUNT];
            for (int i = 0; i < COUNT; i++)
            {
                // Records read "opened,cleared,clearedDifficult" as the words true or false plus
                // an integer. A missing record defaults to closed and uncleared.
                string info = PlayerPrefs.GetString("Sniper_Level" + i, "false,false,0");
                string[] values = info.Split(',');
                levelInfos[i].index = i;
                levelInfos[i].opened = values[0].Equals("true");
                levelInfos[i].cleared = values[1].Equals("true");
                levelInfos[i].clearedDifficult = int.Parse(values[2]);

                print(info);
            }

            // Level 0 is opened in memory here, while its saved record stays unchanged.
            if (!levelInfos[0].opened) levelInfos[0].opened = true;
        }

        void Start()
        {
            ButtonUpdate();

            float range = PlayerPrefs.GetFloat("recordRange", 0);
            // Shows the distance with group separators and at most one decimal, so 1234.56 becomes
            // "1,234.6m".
            _recordText.text = string.Format("{0:#,##0.#}m", range);
        }

        void ButtonUpdate()
        {
            int length = _levelButtons.Length;
            // Each page covers ten levels, so on page 1 the buttons show levels 10 onward.
            int offset = Settings.currentPage * 10;

            for (int i = 0; i < length; i++)
            {
                _levelButtons[i].SetLevelInfo(levelInfos[i + offset]);
            }

            _backgroundImage.sprite = _backgroundSprites[Settings.currentPage];
        }

        public void OnBackClick()
        {
            AudioManager.instance.PlaySFX();
            SceneManager.LoadScene("Scene_Mainmenu");
        }

        public void OnNextPageClick()
        {
            Settings.currentPage++;
            if (Settings.currentPage >= _backgroundSprites.Length)
                Settings.currentPage = 0;
            PlayerPrefs.SetInt("sniperPage", Settings.currentPage);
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
    }
}
