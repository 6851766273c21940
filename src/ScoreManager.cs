/*
 * Keeps score and combo in the static GameInfo fields and shows floating score popups. Initiate,
 * called from GameManager.Start, resets them and takes the score label from DisplayManager.
 * AddScores applies the combo bonus and places a popup at a world point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    #region Singleton

    private static ScoreManager _scoreManager;

    public static ScoreManager instance
    {
        get
        {
            if (_scoreManager == null)
            {
                _scoreManager = FindObjectOfType<ScoreManager>();
            }

            return _scoreManager;
        }

    }

    #endregion

    #region Inspector
    [SerializeField] private GameObject _scorePopPrefab;
    [SerializeField] private Transform _canvasNode;
    #endregion

    #region Properties
    private int score { get { return GameInfo.score; } set { GameInfo.score = value; } }

    private bool setCombo { get; set; }
    private int bestCombo { get; set; }
    private int combo { get { return GameInfo.combos; } set { GameInfo.combos = value; } }

    private Text scoreText { get; set; }

    /// <summary>
    /// Twenty popup labels are created in Awake and reused in turn by GetText, so the 21st popup
    /// reuses the first label.
    /// </summary>
    private Queue<Text> _infoQueue = new Queue<Text>();
    #endregion

    #region Function

    private void OnDestroy()
    {
        _scoreManager = null;
    }

    private void Awake()
    {
        for (int i = 0; i < 20; i++)
        {
            var text = Instantiate(_scorePopPrefab, _canvasNode).GetComponent<Text>();
            text.gameObject.SetActive(false);

            _infoQueue.Enqueue(text);
        }
    }

    private Text GetText(Vector3 position)
    {
        Text text = _infoQueue.Dequeue();
        _infoQueue.Enqueue(text);

        // Converts the hit's world position to screen coordinates with Camera.main so the canvas
        // label lands over it.
        var pos = Camera.main.WorldToScreenPoint(position);
        text.transform.position = pos;
        text.gameObject.SetActive(true);

        return text;
    }

    public void Initiate()
    {
        score = 0;
        setCombo = false;
        combo = 0;
        bestCombo = 0;

        scoreText = DisplayManager.instance.scoreText;
        scoreText.text = "Score: " + score.ToString();
    }
    #endregion

    #region Event
    /// <summary>
    /// Adds points without touching the combo or showing a popup.
    /// </summary>
    public void AddScore(int score)
    {
        this.score += score;

        scoreText.text = "Score: " + this.score.ToString();
    }

    public void ResetCombo()
    {
        combo = 0;
        setCombo = false;
    }

    public void AddScores(int score, Vector3 position)
    {

        var applyScore = score;

        // A hit worth 15 or more keeps the combo going: the first such hit only arms it, and each
        // later one raises combo by one. Example: difficult 2 and a third 20-point hit in a row
        // give combo 2, so 20 + 2*3 = 26.
        if (score >= 15)        // 기본 점수 아닐 때, 콤보 처리
        {
            if (!setCombo)
            {
                setCombo = true;                                                // 첫 콤보
            }
            else
            {
                if (++combo > bestCombo)                            // 콤보 성공.
                {
                    bestCombo = combo;
                }
            }

            applyScore += combo * (Settings.difficult + 1);
        }
        else
        {
            ResetCombo();                                                       // 콤보 초기화
        }

        Text text = GetText(position);

        if (setCombo && combo > 0)
        {
            text.text = "Combo " + combo.ToString();
            text.text += "\n+" + applyScore.ToString();
        }
        else
        {
            text.text = "+" + applyScore.ToString();
        }

        this.score += applyScore;

        scoreText.text = "Score: " + this.score.ToString();

    }
    #endregion
}
