/*
 * Edits the static SandboxSettings read by a sandbox game. Awake resets the defaults, and OnEnable
 * pushes the current values onto five sliders. Each slider handler updates its label and its
 * setting, and OK marks the run as sandbox and loads the gameplay scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Draberio.Sniper
{
    public class SandboxPanel : MonoBehaviour
    {
        [SerializeField] Slider[] _sandboxSliders;
        [SerializeField] Text[] _diplayText;

        /// <summary>
        /// The defaults are reset each time this component awakes, so values chosen before a new
        /// Awake are not kept.
        /// </summary>
        void Awake()
        {
            SandboxSettings.playerDistance = 400;
            SandboxSettings.playerDirection = 180;
            SandboxSettings.lives = 5;
            SandboxSettings.bullets = 5;
            SandboxSettings.windSpeed = 2.5f;
            SandboxSettings.windDirection = 90;
        }

        void OnEnable()
        {
            // The slider order is distance, player direction, lives, wind speed, then wind
            // direction; bullets have no slider of their own.
            _sandboxSliders[0].value = SandboxSettings.playerDistance;
            _sandboxSliders[1].value = SandboxSettings.playerDirection;
            _sandboxSliders[2].value = SandboxSettings.lives;
            _sandboxSliders[3].value = SandboxSettings.windSpeed;
            _sandboxSliders[4].value = SandboxSettings.windDirection;
        }

        public void OnDistanceChange(float value)
        {
            _diplayText[0].text = value.ToString("0m");
            SandboxSettings.playerDistance = value;
        }

        public void OnPlayerDirectChange(float value)
        {
            _diplayText[1].text = value.ToString("0");
            SandboxSettings.playerDirection = value;
        }

        public void OnLivesChange(float value)
        {
            _diplayText[2].text = value.ToString("0");
            SandboxSettings.lives = (int)value;
            // One slider sets both lives and bullets, and the cast truncates the float, so 4.7
            // gives 4.
            SandboxSettings.bullets = (int)value;
        }

        public void OnWindSpeedChange(float value)
        {
            // Prints one decimal followed by the literal suffix, so 2.5 shows "2.5mps".
            _diplayText[3].text = value.ToString("0.0mps");
            SandboxSettings.windSpeed = value;
        }

        public void OnWindDirectChange(float value)
        {
            _diplayText[4].text = value.ToString("0");
            SandboxSettings.windDirection = value;
        }

        public void OnOkClick()
        {
            AudioManager.instance.PlaySFX();

            // A sandbox run always starts with objective -1 and difficulty 2.
            Settings.objective = -1;
            Settings.difficult = 2;

            Settings.isSandbox = true;

            SceneManager.LoadScene("Scene_Gameplay");
        }
    }
}
