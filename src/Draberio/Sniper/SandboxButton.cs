/*
 * Unlocks the sandbox entry once the opened flag of saved sniper level 6 is "true". A click plays
 * UI clip 0 and shows the sandbox settings object, which Start hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Draberio.Sniper
{
    public class SandboxButton : MonoBehaviour
    {
        [SerializeField] Button _stoneButton;
        [SerializeField] Sprite[] _stoneSprites;
        [SerializeField] GameObject _lockObject;
        [SerializeField] GameObject _sandboxSetting;

        void Awake()
        {
            _stoneButton.onClick.AddListener(OnOkClick);
        }

        void Start()
        {
            string info = PlayerPrefs.GetString("Sniper_Level" + 6, "false,false,0");
            string[] values = info.Split(',');
            // Only the first field of the record decides the lock, and a missing record reads as
            // locked.
            SetEnable(values[0].Equals("true"));

            _sandboxSetting.SetActive(false);
        }

        public void SetEnable(bool value)
        {
            // Sprite 1 marks the unlocked state and sprite 0 the locked one; the lock overlay and
            // interactable flag follow the same value.
            if (value)
            {
                _stoneButton.image.sprite = _stoneSprites[1];
                _lockObject.gameObject.SetActive(false);
                _stoneButton.interactable = true;
            }
            else
            {
                _stoneButton.image.sprite = _stoneSprites[0];
                _lockObject.gameObject.SetActive(true);
                _stoneButton.interactable = false;
            }
        }

        void OnOkClick()
        {
            AudioManager.instance.PlaySFX();
            _sandboxSetting.SetActive(true);
        }
    }
}
