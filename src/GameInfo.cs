/*
 * Holds the state of the current run as static fields that the HUD, the panels and the gameplay
 * code read and write directly; the struct carries no instance data.
 */
using UnityEngine;

public struct GameInfo
{
	public static float remainTime = 50;
	public static float feverTime = 0f;

	// ゲームフェーズ
	public static bool isGameover = false;
	public static bool isPlaying = false;

	// フィーバー状態かどうか
	public static bool isFever = false;

	// スコア
	public static int score = 0;

	// 何連撃目か
	public static int combos = 0;

	// 残機、ゲームクリアには１つ以上、ゲームオーバーには０以下の数値を返す。
	public static int lives = 5;

	// 撃った数
	public static int killCount = 0;

	// 最高撃破距離
	public static float bastDistance = 0;

	// 吹っ飛んだ数
	public static int flyingCount = 0;
}
