/*
 * Drives the main menu. Awake wires three buttons. Start shows panel 0, plays the menu music and
 * picks a logo sprite by system language. Panels are switched through PanelControl: Start opens
 * panel 1, Option opens panel 2, and Ok returns to panel 0. Escape or Exit quits the application.
 * GrantCredits adds to a "gold" total kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Gameplay.Mainmenu
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private GameObject[] _panelObjects;
        [SerializeField] private Button[] _menuButtons;
        [SerializeField] private Sprite[] _logoSprites;
        [SerializeField] private Image _logoImage;

        private void Awake() 
        {
            // Needs at least three buttons, ordered start, option, exit.
            _menuButtons[0].onClick.AddListener(OnStartClick);
            _menuButtons[1].onClick.AddListener(OnOptionClick);
            _menuButtons[2].onClick.AddListener(OnExitClick);
        }

        private void Start() 
        {
            PanelControl(0);
            AudioManager.instance.PlayBGM("BGM_Mainmenu");

            // Korean uses sprite 1, Japanese uses sprite 2, and any other language uses sprite 0,
            // so at least three sprites are needed.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    _logoImage.sprite = _logoSprites[1];
                    break;
                case SystemLanguage.Japanese:
                    _logoImage.sprite = _logoSprites[2];
                    break;
                default:
                    _logoImage.sprite = _logoSprites[0];
                    break;
            }
        }

        private void Update() 
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        private void OnStartClick()
        {
            AudioManager.instance.Click();
            PanelControl(1);
        }

        public void OnOptionClick()
        {
            AudioManager.instance.Click();
            PanelControl(2);
        }

        public void OnExitClick()
        {
            AudioManager.instance.Click();
            Application.Quit();
        }

        public void OnOkClick()
        {
            AudioManager.instance.Click();
            PanelControl(0);
        }

        /// <summary>
        /// Activates only the panel at index and deactivates the rest; an index outside the array
        /// hides every panel.
        /// </summary>
        private void PanelControl(int index)
        {
            for(int i=0; i<_panelObjects.Length; ++i)
            {
                if(index == i)
                {
                    _panelObjects[i].SetActive(true);
                }
                else
                {
                    _panelObjects[i].SetActive(false);
                }
            }
        }

        public void GrantCredits(int credits)
        {
            // A missing key counts as 0; with 50 stored and credits of 20, 70 is saved.
            int _gold = PlayerPrefs.GetInt("gold", 0);
            _gold += credits;
            PlayerPrefs.SetInt("gold", _gold);
        }
    }
}
