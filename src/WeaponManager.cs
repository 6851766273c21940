/*
 * Holds the player's weapon slots, ammo and artillery charges. Initiate, used in normal modes,
 * fills the shared bullet pool, sets the starting slots and selects slot 0. InitiateSniper
 * replaces the slots with a single rifle that FireWeapon shoots. UseBullet spends ammo for the
 * selected slot, SetWeaponEnable and AddBullets grant weapons or ammo, and OnArtilClick runs a
 * barrage over the GameManager's holes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WeaponManager : WeaponSystem
{
    #region Singleton

    private static WeaponManager _weaponManager;
    /// <summary>
    /// Found lazily; OnDestroy clears it and empties the shared bullet queue.
    /// </summary>
    public static WeaponManager instance
    {
        get
        {
            if (_weaponManager == null)
            {
                _weaponManager = FindObjectOfType<WeaponManager>();
            }

            return _weaponManager;
        }
    }
    #endregion

    #region Inspector
    [SerializeField] WeaponData[] _weaponDatas;
    [SerializeField] Image _weaponIcon;
    [SerializeField] GameObject _bulletObject;
    [SerializeField] Button _artilButton;
    [SerializeField] Text _artilText;    
    #endregion

    #region Properties
    /// <summary>
    /// Reads _weaponDatas at currentIndex, so currentIndex must stay within the slots that exist.
    /// </summary>
    public WeaponData currentWeapon { get { return _weaponDatas[currentIndex]; } }
    public int currentIndex { get; set; }

    /// <summary>
    /// Artillery charges, shown by _artilText and returned by GetBulletCount for index 4 and above.
    /// </summary>
    int _artilCount;
    #endregion

    #region Function
    private void OnDestroy()
    {
        _weaponManager = null;
        Clear();
    }

    public void Initiate()
    {
        WeaponSystem.Initiate(_bulletObject);

        // Slots 0 and 1 get -1 bullets, which UseBullet treats as unlimited, and only slot 0
        // starts enabled. Other slots start disabled and keep their serialized bullet count.
        for (int i = 0; i < _weaponDatas.Length; i++)
        {
            switch (i)
            {
                case 0:     // normal gun
                    _weaponDatas[i].enable = true;
                    _weaponDatas[i].button.interactable = true;
                    _weaponDatas[i].bullets = -1;
                    break;
                case 1:     // boom gun
                    _weaponDatas[i].enable = false;
                    _weaponDatas[i].button.interactable = false;
                    _weaponDatas[i].bullets = -1;
                    break;
                default:
                    _weaponDatas[i].enable = false;
                    _weaponDatas[i].button.interactable = false;
                    break;

            }
        }

        if (_artilCount <= 0)
        {
            _artilButton.interactable = false;
        }

        SetCurrentWeapon(0);
    }

    public void InitiateSniper()
    {
        // Replaces the serialized slots, so afterwards only index 0 exists. Its bullets come from
        // SandboxSettings in sandbox play, else from Settings.startBullet.
        _weaponDatas = new WeaponData[1];
        _weaponDatas[0].bullets = Settings.isSandbox ? SandboxSettings.bullets : Settings.startBullet;
        DisplayManager.instance.bulletText.text = "Bullets: " + _weaponDatas[0].bullets.ToString();
    }

    public void SetCurrentWeapon(int index)
    {
        currentIndex = index;
        _weaponIcon.sprite = _weaponDatas[index].weaponSprite;
    }

    public int GetBulletCount(int index)
    {
        if (index < 4)
        {
            return _weaponDatas[index].bullets;
        }
        else
        {
            return _artilCount;
        }
    }

    #endregion

    #region Event
    /// <summary>
    /// Slots 2 and 3 unlock with 20 and 60 bullets, and later draws add 10 and 20. Index 4 adds an
    /// artillery charge. Any other slot already enabled gives 15 score instead.
    /// </summary>
    public void SetWeaponEnable(int index)                  // 가챠
    {
        switch (index)
        {
            case 2:
                if (!_weaponDatas[index].enable)
                {
                    _weaponDatas[index].button.interactable = true;
                    _weaponDatas[index].enable = true;
                    _weaponDatas[index].bullets += 20;
                }
                else
                {
                    _weaponDatas[index].bullets += 10;
                }

                break;

            case 3:
                if (!_weaponDatas[index].enable)
                {
                    _weaponDatas[index].button.interactable = true;
                    _weaponDatas[index].enable = true;
                    _weaponDatas[index].bullets += 60;
                }
                else
                {
                    _weaponDatas[index].bullets += 20;
                }

                break;

            case 4:
                _artilCount++;
                _artilText.text = "Artil " + _artilCount.ToString();
                _artilButton.interactable = true;
                break;

            default:

                if (!_weaponDatas[index].enable)
                {
                    _weaponDatas[index].button.interactable = true;
                    _weaponDatas[index].enable = true;
                }
                else
                {
                    ScoreManager.instance.AddScore(15);
                }

                break;
        }
    }

    public void AddBullets(int index)
    {
        // Index 4 is the artillery, whose ammo is one charge, as GetBulletCount reads it.
        if (index >= 4)
        {
            SetWeaponEnable(index);
            return;
        }

        _weaponDatas[index].bullets += index * 2;
        DisplayManager.instance.bulletText.text = "Bullets: " + _weaponDatas[index].bullets.ToString();
    }

    public void AddBullet(int index)
    {
        _weaponDatas[index].bullets++;
        DisplayManager.instance.bulletText.text = "Bullets: " + _weaponDatas[0].bullets.ToString();
    }

    /// <summary>
    /// Returns whether the selected weapon may fire. A negative count is never reduced, 0 refuses,
    /// and a positive count drops by one.
    /// </summary>
    public bool UseBullet()
    {
        if (_weaponDatas[currentIndex].bullets < 0)
        {
            return true;
        }
        else if (_weaponDatas[currentIndex].bullets == 0)
        {
            return false;
        }
        else
        {
            _weaponDatas[currentIndex].bullets--;
            return true;
        }
    }

    public void OnArtilClick()
    {
        StartCoroutine(BeingArtillery());
    }

    public void OnArtilDown()
    {
        if (_artilCount > 0)
        {
            _artilButton.interactable = true;
        }
    }

    /// <summary>
    /// The button stays disabled for the whole barrage. The charge is taken only at the end, after
    /// 19 strikes, since count_ runs from 18 down to 0.
    /// </summary>
    IEnumerator BeingArtillery()
    {
        _artilButton.interactable = false;

        for (int count_ = 18; count_ >= 0; count_--)
        {
            var holes = GameManager.instance.GetHoles();
            // Random.Range with ints leaves out the maximum, so every hole can be picked.
            Vector3 targetPos = holes[Random.Range(0, holes.Length)].position;

            EffectManager.GetEffectAtPoint("FX_LightWall", targetPos + Vector3.up * 0.1f);
            EffectManager.GetEffectAtPoint("FX_Explosion_XL", targetPos);

            var rand_ = Random.Range(1, 2);
            AudioManager.instance.PlaySFX("Explosion_Long_0" + rand_);

            // The sphere cast starts 50 units up, reaches 50 down with a 10-unit radius and hits
            // only layer 8. Each hit object gets an event named after its transform, carrying
            // Artil and the strike point.
            targetPos.y = 50.0f;

            int layerMask = 1 << 8;
            RaycastHit[] hits = Physics.SphereCastAll(targetPos, 10.0f, Vector3.down, 50.0f, layerMask);
            if (hits != null && hits.Length > 0)
            {
                foreach (var hit in hits)
                {
                    EventSystem.SendEvent(new EventData
                    {
                        eventName = hit.transform.name,
                        data = "Artil",
                        dataAlt = targetPos
                    });
                }
            }

            yield return new WaitForSeconds(Random.Range(0.25f, 1.2f));
        }

        _artilCount--;
        _artilText.text = "Artil " + _artilCount.ToString();
        if (_artilCount > 0)
        {
            _artilButton.interactable = true;
        }
    }

    /// <summary>
    /// Sniper firing uses slot 0 only, and the shot that empties it ends the round by setting
    /// GameInfo.isGameover.
    /// </summary>
    public void FireWeapon()
    {
        if (_weaponDatas[0].bullets <= 0)
        {
            return;
        }

        var bullet = GetBullet();

        Transform muzzle = GameManager.instance.cameraControl.muzzleNode;
        bullet.transform.position = muzzle.position;
        bullet.transform.rotation = muzzle.rotation;

        bullet.gameObject.SetActive(true);

        // Launches along the muzzle's forward axis at speed 1536.
        bullet.velocity = bullet.transform.forward * 1536.0f;

        _weaponDatas[0].bullets--;

        if (_weaponDatas[0].bullets <= 0)
        {
            GameInfo.isGameover = true;
        }

        // Integer Random.Range leaves out its maximum, so this picks clip 1 or 2.
        var rand_ = Random.Range(1, 2 + 1);
        AudioManager.instance.PlaySFX("Sniper_Rifle_Fire_0" + rand_);
        AudioManager.instance.PlaySFX("Sniper_Rifle_Reload_01", 0.6f);

        rand_ = Random.Range(1, 2 + 1);
        AudioManager.instance.PlaySFX("Valcan_Shell_0" + rand_, 0.7f);

        DisplayManager.instance.bulletText.text = "Bullets: " + _weaponDatas[0].bullets.ToString();
    }
    #endregion
}
