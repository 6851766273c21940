/*
 * Wraps one hole object: its parent, its active state and its world position, which SetPosition
 * works out from grid coordinates.
 */
using UnityEngine;

/// <summary>
/// One hole of HoleBank's grid, _interval units apart.
/// </summary>
public class HoleBehaviour : MonoBehaviour
{
    [SerializeField] float _interval = 2.5f;

    public Transform parent
    {
        get { return transform.parent; }
        set { transform.parent = value; }
    }

    public bool activation
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public Vector3 position
    {
        get { return transform.position; }
    }

    public void SetPosition(int x, int y)
    {
        // Grid cell (x, y) maps onto the ground plane at height 0; with the default interval, cell
        // (2, 3) sits at (5, 0, 7.5).
        transform.position = new Vector3(x * _interval, 0, y * _interval);
    }

    public void SetActive(bool value)
    {
        activation = value;
    }
}
