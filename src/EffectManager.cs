/*
 * Pools effect objects by prefab name. Awake builds three inactive instances of each prefab into
 * queues held in the shared static EffectSystem._effectDict, and records each name's position in
 * the prefab array. GetEffectAtPoint takes an instance from the named queue, or builds a fresh one
 * from the prefab when that queue is empty, then places and activates it; unknown names return
 * null. OnDestroy clears both the singleton and the shared dictionary, so lookups depend on this
 * manager having run Awake and not yet been destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// エフェクトをプールして管理するクラス
public class EffectManager : EffectSystem
{
    // シングルトンに関しては特にルールなし
    private static EffectManager _effectManager;
    public static EffectManager instance
    {
        get
        {
            if (_effectManager == null)
            {
                _effectManager = FindObjectOfType<EffectManager>();
            }

            return _effectManager;
        }
    }

    //------------------------------

    // プールするエフェクトのPrefab
    [SerializeField] private GameObject[] _effectPrefabs = null;

    // エフェクトの名前からインデックスを取得する辞書
    Dictionary<string, int> _indexDict = new Dictionary<string, int>();

    //------------------------------

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake()
    {
        // エフェクトを配置する辞書を新しく入れなおす
        _effectDict = new Dictionary<string, Queue<EffectSystem>>();

        // 空の配列の時はスキップする
        if (_effectPrefabs.Length == 0) print("There are no fx prefabs in the array.");
        else
        {
            // インデックス
            int index = 0;

            // 配列から任意のPrefabを呼び出して
            foreach (var effectPrefab in _effectPrefabs)
            {
                // エフェクト配置用のキューをつくり
                var effectQueue = new Queue<EffectSystem>();

                // Prefabの名前とインデックスを登録
                var effectName = effectPrefab.name;
                // Prefab names serve as keys, so two prefabs with the same name make
                // Dictionary.Add throw and stop the rest of the setup.
                _indexDict.Add(effectName, index);

                // 3つ分のエフェクトをあらかじめ作成する
                for (int i = 0; i < 3; i++)
                {
                    var effect = CreateEffect(effectName, effectPrefab);
                    effectQueue.Enqueue(effect);
                }

                // 辞書にPrefabの名前とエフェクトの配置情報を登録する
                _effectDict.Add(effectName, effectQueue);

                index++;
            }
        }
    }

    EffectSystem CreateEffect(string effectName, GameObject effectPrefab)
    {
        // Each prefab needs an EffectSystem component on its root object, because the component
        // returned here is used directly.
        var effect = Instantiate(effectPrefab).GetComponent<EffectSystem>();
        effect.effectName = effectName;
        effect.activation = false;

        return effect;
    }

    /// <summary>
    /// ポジションを指定してエフェクトを配置
    /// </summary>
    /// <param name="fxName"></param>
    /// <param name="position"></param>
    public static EffectSystem GetEffectAtPoint(string fxName, Vector3 position)
    {
        if (EffectSystem._effectDict.ContainsKey(fxName))
        {
            if (EffectSystem._effectDict[fxName].Count > 0)
            {
                //キューからエフェクトを取得
                EffectSystem comp = EffectSystem._effectDict[fxName].Dequeue();
                comp.position = position;
                comp.activation = true;
                return comp;
            }
            else
            {
                // With the queue drained, the name is mapped back to its prefab through _indexDict
                // and a new instance is built; for example, the third prefab in the array has
                // index 2.
                int index = instance._indexDict[fxName];
                GameObject fx = instance._effectPrefabs[index];

                var created = instance.CreateEffect(fxName, fx);
                created.position = position;
                created.activation = true;
                return created;
            }
        }
        else return null;
    }

    // シングルトンの規約
    void OnDestroy()
    {
        _effectManager = null;
        EffectSystem._effectDict = null;
    }
}
