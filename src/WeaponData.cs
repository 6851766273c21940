using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One weapon slot: its name (read by the gameplay), icon, button, whether it is unlocked and its
/// ammo (-1 = unlimited).
/// </summary>
[Serializable]
public struct WeaponData
{
    public string weaponName;
    public Sprite weaponSprite;
    public Button button;
    public bool enable;
    public int bullets;
}
