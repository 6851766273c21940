/*
 * Shows a hidden difficulty panel for a chosen level, filling four difficulty buttons from that
 * level's info. A difficulty click stores the level, difficulty and start time in Settings, then
 * loads the gameplay scene. OpenWithInfo must run before OnDifficultClick, because the click reads
 * the stored levelInfo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Draberio.Normal
{
    public class DifficultPanel : MonoBehaviour
    {

        [SerializeField]
        public DifficultButton[] _difficultButtons;

        void Start()
        {
            gameObject.SetActive(false);
        }

        public void OnDifficultClick(int difficult)
        {
            AudioManager.instance.PlaySFX();
            Settings.currentLevel = levelInfo.index;
            Settings.difficult = difficult;
            // Start time grows by one per level index: index 0 gives 31, index 4 gives 35.
            Settings.startTime = 30 + levelInfo.index + 1;
            SceneManager.LoadScene("Scene_Gameplay"); //게임씬 들어감
        }

        public void OnBackClick()
        {
            AudioManager.instance.PlaySFX();
            this.gameObject.SetActive(false);
        }

        LevelInfo levelInfo { get; set; }
        public void OpenWithInfo(LevelInfo levelInfo)
        {
            this.levelInfo = levelInfo;
            // Needs at least four buttons, ordered easy, normal, hard, hell.
            _difficultButtons[0].SetDifficultInfo(levelInfo.easy);
            _difficultButtons[1].SetDifficultInfo(levelInfo.normal);
            _difficultButtons[2].SetDifficultInfo(levelInfo.hard);
            _difficultButtons[3].SetDifficultInfo(levelInfo.hell);

            gameObject.SetActive(true);
        }
    }
}
