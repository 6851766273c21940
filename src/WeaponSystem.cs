/*
 * Keeps a static pool of bullets shared by every WeaponSystem subclass. Initiate must run before
 * GetBullet or AddBullet, since it creates the queue; it fills the queue with 20 inactive bullets.
 * GetBullet instantiates a new bullet when the queue is empty, and AddBullet puts one back for
 * reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponSystem : MonoBehaviour
{
    protected static Queue<BulletControl> _bulletQueue;
    protected static GameObject _bulletPrefab;

    #region Basement
    public static void Initiate(GameObject bulletPrefab)
    {
        _bulletQueue = new Queue<BulletControl>();
        _bulletPrefab = bulletPrefab;

        for (int i = 0; i < 20; i++)
        {
            var bullet = Object.Instantiate(_bulletPrefab).GetComponent<BulletControl>();
            bullet.gameObject.SetActive(false);

            AddBullet(bullet);
        }
    }

    protected void Clear()
    {
        if (_bulletQueue != null)
        {
            _bulletQueue.Clear();
        }
    } 
    #endregion

    #region Bullets
    public static BulletControl GetBullet()
    {
        if (_bulletQueue.Count > 0)
        {
            return _bulletQueue.Dequeue();
        }
        else
        {
            return Instantiate(_bulletPrefab).GetComponent<BulletControl>();
        }
    }

    public static void AddBullet(BulletControl bulletControl)
    {
        _bulletQueue.Enqueue(bulletControl);
    } 
    #endregion
}
