/*
 * Builds a weighted bag of MoleType values for the current level and draws from it uniformly, so
 * each type's chance is its share of the list. Initiate must run before PickMole or AddMole,
 * because the list is only created there, and calling it again rebuilds the bag from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MolePicker
{
    static List<MoleType> moleTypes { get; set; }

    /// <summary>
    /// 現在ゲームにある状況に合わせて、アイテムの数を調整
    /// </summary>
    public static void Initiate()
	{
        // アイテムのリスト
        moleTypes = new List<MoleType>();
        
        // 通常必ず登場する2種類のモグラ（Normal, Cheak）はあらかじめListに入れておく
        for (int i = 0; i < 55; i++)
        {
            // The loop gives 25 Normal, 25 Cheak and 5 Stone entries, 55 in all.
            if (i < 25)
            {
                moleTypes.Add(MoleType.Normal);         // 25
            }
            else if (i < 50)
            {
                moleTypes.Add(MoleType.Cheak);          // 25
            }
            else if (i < 56)
            {
                moleTypes.Add(MoleType.Stone);          // 5
            }
            else
            {
                moleTypes.Add(MoleType.Radio);
            }
        }

        // Random.Range with int arguments excludes the upper bound, so this adds two entries of
        // one type whose value is between 1 and 6.
        AddMole((MoleType)Random.Range(1, 7), 2);

        // The level blocks are cumulative, each adding on top of all the lower ones; currentLevel
        // 1 holds 55 + 2 + 7 = 64 entries, and currentLevel 9 or higher holds 152.
        if (Settings.currentLevel > 0)
        {
            // 追加で置けるモグラをListに足す
            AddMole(MoleType.Pickaxe, 2);
            AddMole(MoleType.Sunglass, 2);
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 2);
        }

        if (Settings.currentLevel > 1)
        {
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 1);
        }

        // This is the first block to add Funk and Radio entries.
        if (Settings.currentLevel > 2)
        {
            AddMole(MoleType.Pickaxe, 2);
            AddMole(MoleType.Sunglass, 2);
            AddMole(MoleType.Radio, 3);
            AddMole(MoleType.Funk, 3);
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 2);
        }

        if (Settings.currentLevel > 3)
		{
            // The extra Normal and Cheak entries lower the share of every other type.
            AddMole(MoleType.Normal, 10);
            AddMole(MoleType.Cheak, 10);
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 1);
        }

        if (Settings.currentLevel > 4)
        {
            AddMole(MoleType.Pickaxe, 2);
            AddMole(MoleType.Sunglass, 2);
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 2);
        }

        if (Settings.currentLevel > 5)
        {
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 1);
        }

        if (Settings.currentLevel > 6)
        {
            AddMole(MoleType.Pickaxe, 2);
            AddMole(MoleType.Sunglass, 2);
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 2);
        }

        if (Settings.currentLevel > 7)
        {
            AddMole(MoleType.Normal, 10);
            AddMole(MoleType.Cheak, 10);
            AddMole(MoleType.Radio, 3);
            AddMole(MoleType.Funk, 3);
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 1);
        }

        if (Settings.currentLevel > 8)
        {
            AddMole(MoleType.Pickaxe, 2);
            AddMole(MoleType.Sunglass, 2);
            AddMole(MoleType.Stone, 1);
            AddMole(MoleType.Carrot, 2);
        }
    }

    /// <summary>
    /// あらかじめMole（アイテム）の総数を調整する
    /// </summary>
    /// <param name="moleType"></param>
    /// <param name="count"></param>
    public static void AddMole(MoleType moleType, int count)
    {
        // A count of zero or less adds nothing.
        for (int i = 0; i < count; i++)
        {
            moleTypes.Add(moleType);
        }
    }

    /// <summary>
    /// ゲームから呼び出してアイテムを吐き出す
    /// </summary>
    public static MoleType PickMole()
	{
        // 現在のアイテム数を取得
        var totalCount = moleTypes.Count;

        // アイテム数から任意のインデックス番目のアイテムを返す
        return moleTypes[Random.Range(0, totalCount)];
	}
}
