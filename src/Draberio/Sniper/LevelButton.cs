/*
 * Draws one level-select stone from a LevelInfo and, when clicked, writes that level's settings
 * into Settings and loads the gameplay scene. SetLevelInfo must be called before a click, since
 * the click reads the stored index; an unopened level stays non-interactable behind its lock
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Draberio.Sniper{
    public class LevelButton : MonoBehaviour
    {
        private Button _stoneButton;

        [SerializeField] private Sprite[] _stoneSprites;
        [SerializeField] private GameObject _lockObject;

        [SerializeField] private Text _levelText;
        [SerializeField] private GameObject[] _starObjects;
        private LevelInfo levelInfo {get; set;}
        private int index {get; set;}
        /// <summary>
        /// Setting it also swaps the stone art: sprite 1 with the lock hidden when open, sprite 0
        /// with the lock shown when closed, so the array needs at least two sprites.
        /// </summary>
        private bool interactable
        {
            get
            {
                return _stoneButton.interactable;
            }
            set
            {
                _stoneButton.interactable = value;
                
                if(value)
                {
                    _stoneButton.image.sprite = _stoneSprites[1];
                    _lockObject.SetActive(false);
                }
                else
                {
                    _stoneButton.image.sprite = _stoneSprites[0];
                    _lockObject.SetActive(true);
                }
            }
        }

        private void Awake() 
        {
            _stoneButton = GetComponent<Button>();
            _stoneButton.onClick.AddListener(OnButtonClick);
        }

        public void SetLevelInfo(LevelInfo levelInfo)
        {
            this.levelInfo = levelInfo;

            // The label is one-based: level index 0 shows "1".
            var count = levelInfo.index+1;
            _levelText.text = count.ToString();

            index = levelInfo.index;

            interactable = levelInfo.opened;

			if(levelInfo.cleared)
			{
                int starCount = levelInfo.clearedDifficult;
                // Stars are capped at five, so a cleared level with difficulty 7 shows five; an
                // uncleared level shows none.
                starCount = Mathf.Min(5, starCount);
				SetStars(starCount);
			}
			else
			{
				SetStars(0);
			}
        }

		private void SetStars(int count)
		{
			// Turns on the first count star objects and turns off the rest; a count above the
			// array length turns them all on.
			for(int i=0; i<_starObjects.Length; i++)
			{
				if(i<count)
					_starObjects[i].gameObject.SetActive(true);
				else
					_starObjects[i].gameObject.SetActive(false);
			}
		}

        private void OnButtonClick()
        {
            AudioManager.instance.PlaySFX(1);
            
            Settings.currentLevel = index;
            Settings.isSandbox = false;
            // Objectives cycle through 1, 2 and 3 by index: index 4 gives 4 % 3 + 1 = 2 kills.
            Settings.objective = Settings.currentLevel % 3 + 1;
            // The division is done in integers: indexes 0 to 2 give 0, 3 to 6 give 1, 7 gives 2.
            Settings.difficult = Mathf.FloorToInt((index+1)/4);
            
            SceneManager.LoadScene("Scene_Gameplay");
        }
    }
}
