/*
 * Shows one difficulty choice as a button. A negative value locks it, while zero or more unlocks
 * it with up to five lit stars. Stars are only switched on when set, and all of them are switched
 * off again when the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Draberio.Normal
{
    public class DifficultButton : MonoBehaviour
    {
        [SerializeField] GameObject[] _starObjects;
        [SerializeField] Button _difficultButton;
        [SerializeField] GameObject _lockObject;

        bool interactable
        {
            get
            {
                return _difficultButton.interactable;
            }
            set
            {
                _difficultButton.interactable = value;
                _lockObject.SetActive(!value);
            }
        }

        public void SetDifficultInfo(int condition)
        {
            if (condition < 0) // -1 is lock
            {
                interactable = false;
            }
            else
            {
                interactable = true;
            }

            if (condition > 0)
            {
                // Values above five light five stars, so 7 lights 5. _starObjects must hold at
                // least as many entries as the clamped count.
                condition = Mathf.Clamp(condition, 0, 5);
                for (int i = 0; i < condition; i++)
                {
                    _starObjects[i].gameObject.SetActive(true);
                }
            }
        }

        public void OnDisable()
        {
            foreach (GameObject starObject in _starObjects)
            {
                starObject.SetActive(false);
            }
        }
    }
}
