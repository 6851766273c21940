/*
 * Collects game-wide tuning values: constants for the hole and timing setup, mutable statics for
 * the chosen level, page, mode and sandbox options, and audio volumes that persist between
 * sessions through PlayerPrefs.
 */
using UnityEngine;

public struct Settings
{
	public const int startHole = 5;
	public const float spawnSpeed = 12f;
	public const float readyTime = 1.2f;
	public const float waitingTime = 4f;

	public static float startTime = 50f;
	
	
	public static PlayMode playMode = PlayMode.Helicopter;

	// 現在プレイしているレベル
	public static int currentLevel = 0;

	// 現在のパネルページ
	public static int currentPage = 0;


	public static int difficult = 2;
	public static bool isSandbox = false;

	public static int startBullet = 5;
	public static int objective = 3;
}

public struct AudioInfo
{
	// Soundの度合いを調整
	public static float sfxVolume
	{
		// Each volume reads back as 1 until a value has been saved, and every set writes it to
		// PlayerPrefs under its key.
		get => PlayerPrefs.GetFloat("sfxVolume", 1f);
		set => PlayerPrefs.SetFloat("sfxVolume", value);
	}
	public static float bgmVolume
	{
		get => PlayerPrefs.GetFloat("bgmVolume", 1f);
		set => PlayerPrefs.SetFloat("bgmVolume", value);
	}
	public static float masterVolume
	{
		// It is stored and read under "materVolume", so both accessors must keep this exact key.
		get => PlayerPrefs.GetFloat("materVolume", 1f);
		set => PlayerPrefs.SetFloat("materVolume", value);
	}
}

public struct SandboxSettings
{
	public static float playerDistance = 400f;
	public static float playerDirection = 180f;

	public static int lives = 5;
	public static int bullets = 5;


	public static float windSpeed = 5f;
	public static float windDirection = 0f;
	public static bool isTrail = false;
}
