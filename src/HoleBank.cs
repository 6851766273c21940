/*
 * Creates a 5 by 7 grid of 35 holes under a "Hole Bank" object and shuffles their order before
 * handing them out. ActivateHole switches on the next hole in the shuffled list and queues it;
 * GetHole takes a hole from that queue, and BackToBank returns one. Every hole's SetActive is
 * chained into one delegate, so DeactiveAll switches them all off in a single call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HoleBank
{
	UnityAction<bool> _SetActive;

	List<HoleBehaviour> _holeList = new List<HoleBehaviour>();
	Queue<HoleBehaviour> _holeQueue = new Queue<HoleBehaviour>();
	List<HoleBehaviour> _activatedHoles = new List<HoleBehaviour>();

	int _index = 0;

	// アクティベートしているHoleを配列で取得
	public HoleBehaviour[] GetHoles() => _activatedHoles.ToArray();

	public HoleBank(GameObject holePrefab)
	{
		// Holeを格納するためのゲームオブジェクト作成
		var holeBank = new GameObject("Hole Bank");
		var bankTransform = holeBank.transform;

		// HoleはX = 5, Y = 7の範囲で35個
		for (int indexX = -2; indexX <= 2; indexX++)
		{
			for (int indexY = -3; indexY <= 3; indexY++)
			{
				// HoleをNewして
				var hole = GameObject.Instantiate(holePrefab).GetComponent<HoleBehaviour>();
				{
					// ポジションと親の設定
					hole.SetPosition(indexX, indexY);
					hole.parent = bankTransform;
					hole.activation = false;

					// HoleのSetActiveを登録
					_SetActive += hole.SetActive;

					// Listに格納
					_holeList.Add(hole);
				}

			}
		}

		SuffleHole();
		SuffleHole();
	}

	/// <summary>
	/// 指定した数だけアクティベートする
	/// </summary>
	/// <param name="count"></param>
	public void ActivateHoles(int count)
	{
		for (int i = 0; i < count; i++) ActivateHole();
	}

	public int ActivateHole()
	{
		if (_index >= 35) return _index;

		// ListからHoleを取得
		var hole = _holeList[_index];

		// Holeを稼働させてキューに積む
		hole.activation = true;
		// The queue feeds GetHole and BackToBank, while _activatedHoles only grows and backs
		// GetHoles.
		_holeQueue.Enqueue(hole);
		_activatedHoles.Add(hole);

		// リストを一巡したら最初に返って来るための処理
		_index++;
		if (_index >= _holeList.Count) _index = 0;

		// Returns the next list position; for example, after the 35th hole it returns 0.
		return _index;
	}

	/// <summary>
	/// アクティベートしているHoleを取得
	/// </summary>
	/// <returns></returns>
	public HoleBehaviour GetHole() => _holeQueue.Dequeue();

	/// <summary>
	/// Holeをキューにバックさせる
	/// </summary>
	/// <param name="holeBehaviour"></param>
	public void BackToBank(HoleBehaviour holeBehaviour) => _holeQueue.Enqueue(holeBehaviour);

	/// <summary>
	/// アクティベートしている全てのHoleを非稼働にさせる
	/// </summary>
	public void DeactiveAll()
	{
		_SetActive?.Invoke(false);
	}

	public void SuffleHole()
	{
		// Makes 101 random pair swaps; a swap may pick the same index twice and leave the list
		// unchanged.
		for (int i = 0; i <= 100; i++)
		{
			var index1 = Random.Range(0, _holeList.Count);
			var temp = _holeList[index1];

			var index2 = Random.Range(0, _holeList.Count);
			_holeList[index1] = _holeList[index2];
			_holeList[index2] = temp;
		}
	}
}
