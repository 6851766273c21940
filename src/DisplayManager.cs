/*
 * Drives the in-game HUD: while GameInfo.isPlaying is set, each frame maps the fever time, the
 * remaining time and the current weapon's bullet count onto the fever image, the timer slider and
 * the texts. Floating info labels come from a fixed pool of 20 Text objects filled in Awake and
 * reused in turn by ShowInfoPop, so Awake must run before any popup is requested. The singleton is
 * found by a scene search on first use and cleared on destroy, so the next scene's instance is
 * found afresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisplayManager : MonoBehaviour
{
	private static DisplayManager _displayManager;
	public static DisplayManager instance
	{
		get
		{
			if (_displayManager == null)
			{
				_displayManager = UnityEngine.Object.FindObjectOfType<DisplayManager>();
			}

			return _displayManager;
		}
	}

	void OnDestroy() => _displayManager = null;

	Queue<Text> _infoPopQueue = new Queue<Text>();


	#region Field
    [SerializeField] private Image _feverImage = null;
    [SerializeField] private Sprite[] _feverSprite = null;
    [SerializeField] private Slider _timerSlider = null;
	[SerializeField] private Text _timerText = null;
	[SerializeField] private Text _scoreText = null;
	[SerializeField] private Text _livesText = null;
	[SerializeField] private Text _bulletsText = null;
	[SerializeField] private Text _goldText = null;
	[SerializeField] private Text _levelText = null;

	[SerializeField] private Transform _canvasNode = null;
	[SerializeField] private GameObject _infoPopPrefab = null;

	#endregion

	#region Property
	public Text scoreText => _scoreText;
	public Text livesText => _livesText;
	public Text bulletText => _bulletsText;
	public Text goldText => _goldText;
	#endregion

	void Awake()
	{
		// Info表示をあらかじめ20個プール
		for (int i = 0; i < 20; i++)
		{
			var infoPop_ = Instantiate(_infoPopPrefab, _canvasNode);
			var infoPop = infoPop_.GetComponent<Text>();
			infoPop_.SetActive(false);

			_infoPopQueue.Enqueue(infoPop);
		}
	}

    private void Start()
    {
		// 現在のレベルを1～の表記でUIに表示
		var level = Settings.currentLevel + 1;
        _levelText.text = level.ToString();
    }

	/// <summary>
	/// 指定した座標の上にInfoを表示する
	/// </summary>
	/// <param name="message"></param>
	/// <param name="position"></param>
	public void ShowInfoPop(string message, Vector3 position)
	{
		// オブジェクト上部にUIを配置させるため
		position += Vector3.up * 1.5f;
		var uiPosition = Camera.main.WorldToScreenPoint(position);

		// 奥行きを400までに制限
		uiPosition.z = Mathf.Min(400, uiPosition.z);

		// プールからUIを取り出し、キューの末尾に戻す
		var infoPop = _infoPopQueue.Dequeue();
		// Putting the label straight back at the tail makes the pool a ring, so the 21st call
		// reuses the label of the 1st even if it is still showing.
		_infoPopQueue.Enqueue(infoPop);

		// UIを表示し、ポジションを配置
		infoPop.transform.position = uiPosition;
		infoPop.text = message;
		infoPop.gameObject.SetActive(true);
	}

	public void SetFever(bool value)
	{
		if (value)
		{
			// Index 0 is used while fever is on and index 1 while it is off, so the array needs at
			// least two sprites.
			_feverImage.sprite = _feverSprite[0];
		}
		else
		{
			_feverImage.sprite = _feverSprite[1];
		}
	}

	void Update()
	{
		if (GameInfo.isPlaying)
		{
			FeverUpate();
			TimerUpdate();
			InfoUpdate();
		}
	}

	/// <summary>
	/// フィーバーメーターの更新
	/// </summary>
	void FeverUpate()
	{
		// The meter fills over 50 units; for example, a feverTime of 25 gives a fillAmount of 0.5,
		// and anything at or above 50 stays full.
		var fever = GameInfo.feverTime / 50;
		fever = Mathf.Clamp01(fever);

		_feverImage.fillAmount = fever;
	}

	/// <summary>
	/// タイマーの更新
	/// </summary>
	void TimerUpdate()
	{
		// 残り時間の割合をスライダーに反映
		var progress = GameInfo.remainTime / Settings.startTime;
		// For example, 12.3 seconds left of a startTime of 50 puts the slider at 0.246, and the
		// text rounds up to 13.
		_timerSlider.value = Mathf.Clamp01(progress);

		// タイマーのテキスト描画
		int timerCeil = Mathf.CeilToInt(GameInfo.remainTime);
		_timerText.text = $"{timerCeil}";
	}

	/// <summary>
	/// 弾数のUI表示を更新
	/// </summary>
	void InfoUpdate()
	{
		var info = WeaponManager.instance.currentWeapon;
        // A negative bullet count hides the label; the activeSelf checks mean SetActive is only
        // called when the visibility actually changes.
        if (info.bullets >= 0)
        {
            if (!bulletText.gameObject.activeSelf) bulletText.gameObject.SetActive(true);

            bulletText.text = $"Bullet: {info.bullets}";
        }
        else
        {
            if (bulletText.gameObject.activeSelf) bulletText.gameObject.SetActive(false);
        }
	}
}
