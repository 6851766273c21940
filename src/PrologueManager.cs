/*
 * Runs the title screen. Awake sets up the ad wrapper with the inspector's AdType, creates the
 * banner, rewarded and interstitial ads, and shows the build type and version. Start animates a
 * loading text, and then Update moves to the main menu on any key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PrologueManager : MonoBehaviour
{
    #region Inspector
    [SerializeField] Text _messageText;
    [SerializeField] Text _targetText;
    [SerializeField] AdMobTest.AdType _adType;
    #endregion

    private int _playTime;
    private float _timeOut;

    private bool _goNext;
    private bool _shownAd;

    #region MonoOverride
    void Awake()
    {
        AdMobTest.Initialize(_adType);
        AdMobTest.CreateBanner();
        AdMobTest.CreateOpener();
        AdMobTest.CreateFullsize();        

        _targetText.text = "Build: " + _adType.ToString();
        _targetText.text += ", Ver: " + Application.version.ToString();
    }

    IEnumerator Start()
    {
        string message_ = "Loading...";

        int length_ = message_.Length;

        _messageText.text = "";

        int index_ = 0;

        // Adds one character every 0.1 seconds for about three seconds, clearing the text each
        // time the whole word is typed so it cycles.
        for (float elapsedTime = 0.0f; elapsedTime <= 3.0f; elapsedTime += 0.1f)
        {
            _messageText.text += message_[index_];
            index_++;
            if (index_ >= length_)
            {
                index_ = 0;
                _messageText.text = "";
            }

            yield return new WaitForSeconds(0.1f);
        }

        _goNext = true;

        message_ = "Press any key..";
        length_ = message_.Length;

        _messageText.text = "";

        for (int i = 0; i < length_; i++)
        {
            _messageText.text += message_[i];

            yield return new WaitForSeconds(0.1f);
        }
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
            // Key presses before the loading animation ends are ignored.
            if (_goNext)
            {
                PlayerPrefs.SetInt("playTime", _playTime);

                SceneManager.LoadScene(Defines.SCENE_MAINMENU);
            }
        }
    } 
    #endregion
}
