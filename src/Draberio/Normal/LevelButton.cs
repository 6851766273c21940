/*
 * Displays one level's stone button. Its number, locked or unlocked look and cleared stars come
 * from the LevelInfo passed to SetLevelInfo. A click plays UI clip 1 and asks the level manager to
 * toggle the difficulty panel for the stored level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Draberio.Normal
{
    public class LevelButton : MonoBehaviour
    {
        [SerializeField] Button _stoneButton;
        [SerializeField] Sprite[] _stoneSprites;
        [SerializeField] GameObject _lockObject;
        [SerializeField] Text _levelText;

        [SerializeField] GameObject[] _starObjects;

        LevelInfo levelInfo
        {
            get; set;
        }

        bool interactable
        {
            get
            {
                return _stoneButton.interactable;
            }
            set
            {
                _stoneButton.interactable = value;
                if (value)
                {
                    // Sprite 1 is the unlocked stone and sprite 0 the locked one, so _stoneSprites
                    // needs two entries.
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

        void Awake()
        {
            _stoneButton.onClick.AddListener(OnClick);
        }

        public void SetLevelInfo(LevelInfo levelInfo)
        {
            this.levelInfo = levelInfo;
            // Levels are stored zero-based but shown one-based, so index 0 reads "1".
            int infoNumber = levelInfo.index + 1;
            _levelText.text = infoNumber.ToString();
            interactable = levelInfo.isOpen;
            SetStars(levelInfo.cleared);
        }

        private void SetStars(int count)
        {
            // Every star is set on or off, so stars from a previously shown level do not linger. A
            // count of 2 lights stars 0 and 1, and a count above the array length lights all of
            // them.
            for (int i = 0; i < _starObjects.Length; i++)
            {
                if (i < count)
                {
                    _starObjects[i].gameObject.SetActive(true);
                }
                else
                {
                    _starObjects[i].gameObject.SetActive(false);
                }
            }
        }

        void OnClick()
        {
            AudioManager.instance.PlaySFX(1);
            LevelManager.instance.OpenDifficultPanel(levelInfo);
        }
    }
}
