/*
 * Shows the final score whenever the game-over panel is enabled, and routes its two buttons to a
 * full-size ad followed by a scene load. Retry reloads the gameplay scene, while OK opens the
 * table scene for the current play mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameoverPanel : MonoBehaviour
{
	[SerializeField] private Text _scoreText = null;
	[SerializeField] private Button _tryagainButton = null;
	[SerializeField] private Button _okButton = null;

	void Awake()
	{
		// ボタンイベント登録
		_tryagainButton.onClick.AddListener(OnTryAgainClick);
		_okButton.onClick.AddListener(OnOkClick);
    }

    void OnEnable()
    {
		// スコア表示
		_scoreText.text = $"Total: {GameInfo.score}";
    }

	/// <summary>
    /// リトライボタンを押したときの挙動
    /// </summary>
	void OnTryAgainClick()
	{
		// Both buttons are disabled first, so a second tap cannot start another ad and scene load
		// during the 0.4-second wait.
		_tryagainButton.interactable = false;
		_okButton.interactable = false;

		// 広告を見せる
		AdMobTest.ShowFullsize();

		// コルーチンでシーン遷移
		StartCoroutine(ExitRoutine("Scene_Gameplay"));
	}

	/// <summary>
    /// OKボタンを押したときの挙動
    /// </summary>
	void OnOkClick()
	{
		_tryagainButton.interactable = false;
		_okButton.interactable = false;

		// 広告
		AdMobTest.ShowFullsize();

		// プレイモード別のシーン名を取得
		var sceneName = $"Scene_Table_{Settings.playMode}";

		// コルーチンでシーン遷移
		StartCoroutine(ExitRoutine(sceneName));
	}

    /// <summary>
    /// 少し待ってからシーンを遷移
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
	IEnumerator ExitRoutine(string sceneName)
	{
		ClearPanel._okCount = 0;
		
		yield return new WaitForSeconds(0.4f);
		_tryagainButton.interactable = true;
		_okButton.interactable = true;
		SceneManager.LoadScene(sceneName);
		
	}
}
