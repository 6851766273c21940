using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pooled effect. EffectManager keeps a queue per effect name; an effect set active goes back
/// to its queue, inactive, when its life time is over.
/// </summary>
public class EffectSystem : MonoBehaviour
{
    protected static Dictionary<string, Queue<EffectSystem>> _effectDict;

    [SerializeField] float _lifeTime = 1f;

    public string effectName { get; set; }

    public bool activation
    {
        get { return gameObject.activeSelf; }
        set
        {
            gameObject.SetActive(value);
            if (value)
                StartCoroutine(BackRoutine());
        }
    }

    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    IEnumerator BackRoutine()
    {
        yield return new WaitForSeconds(_lifeTime);
        activation = false;
        _effectDict[effectName].Enqueue(this);
    }
}
