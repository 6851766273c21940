// The host that does Unity's part: builds the scenes Unity's scene files would hold, runs frames,
// takes typed input. This file builds the prefabs and Resources the scenes and scripts use.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using static Make;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the prefabs the scenes refer to. Every field stays null until Build runs, and
/// Session.Start runs Build again on each start, after Host.Reset.
/// </summary>
static class Assets
{
    public static GameObject hole, mole, infoPop, scorePop, bullet;
    public static GameObject[] effects;

    /// <summary>
    /// Both AudioManagers are handed these clips. GetClip matches the name exactly and
    /// case-sensitively, so each entry must be spelled as the scripts ask for it.
    /// </summary>
    public static readonly string[] clipNames =
    {
        "Click", "BGM_Mainmenu", "BGM01", "BGM02", "BGM_Fever", "BGM_Hover", "Game_Achieve",
        "Hammer_Fire_01", "Impact_Brick", "Mole_Dead", "Punch_Fire_01", "Shotgun_Fire_01",
        "Shotgun_Fire_02", "Shotgun_Pump_01", "Shotgun_Shell_01", "Shotgun_Shell_02", "Sniper_Hit",
        "Sniper_Rifle_Fire_01", "Sniper_Rifle_Fire_02", "Sniper_Rifle_Reload_01", "Valcan_Fire_01",
        "Valcan_Fire_02", "Valcan_Shell_01", "Valcan_Shell_02", "Explosion_Long_01",
    };

    /// <summary>
    /// This order becomes the order of Assets.effects, which is handed whole to EffectManager.
    /// </summary>
    static readonly string[] fxNames =
    {
        "FX_Aura", "FX_Bad", "FX_Excellent", "FX_Explosion_XL", "FX_Fight", "FX_Good", "FX_LightWall",
        "FX_Miss", "FX_Perfect", "FX_RockHit", "FX_StonHit",
    };

    public static void Build()
    {
        hole = Host.BuildAsset(() =>
        {
            var go = new GameObject("Hole");
            Set(go.AddComponent<HoleBehaviour>(), "_interval", 2.5f);
            return go;
        });

        // Knife, star, grenade: what a struck mole throws.
        var throws = new[] { "Knife", "Star", "Grenade" }.Select(n => Host.BuildAsset(() =>
        {
            var go = new GameObject(n);
            go.AddComponent<Rigidbody>();
            return go;
        })).ToArray();

        // Built after the throws, because the mole keeps them as _throwPrefabs.
        mole = Host.BuildAsset(() =>
        {
            var go = new GameObject("Mole");
            go.layer = 8;
            var capsule = go.AddComponent<CapsuleCollider>();
            // With centre 0.5 and height 2.2, the capsule spans y from -0.6 to 1.6 around the
            // mole's origin.
            capsule.center = new Vector3(0, 0.5f, 0);
            capsule.radius = 0.6f;
            capsule.height = 2.2f;
            var behaviour = go.AddComponent<MoleBehaviour>();
            Set(behaviour, "_hatObject", Go("Hat", go.transform));
            Set(behaviour, "_throwPrefabs", throws);
            // One model per type but None, named as MoleBehaviour matches them.
            Set(behaviour, "_moleObejcts", Enum.GetValues(typeof(MoleType)).Cast<MoleType>()
                .Where(t => t != MoleType.None)
                .Select(t =>
                {
                    // Models come in the enum's value order, named by the lower-case type name.
                    var model = Go(t.ToString().ToLower(), go.transform);
                    model.AddComponent<ExplodeControl>();
                    return model;
                }).ToArray());
            Set(behaviour, "_capsuleCollider", capsule);
            return go;
        });

        // The parent is null, so the text object itself is the asset root.
        infoPop = Host.BuildAsset(() => Text("InfoPop", null).gameObject);
        scorePop = Host.BuildAsset(() => Text("ScorePop", null).gameObject);
        bullet = Host.BuildAsset(() => Bullet("Bullet"));
        // Kept only under its resource name, not in a field.
        Host.RegisterResource("Bullet_Sniper", Host.BuildAsset(() => Bullet("Bullet_Sniper")));

        effects = fxNames.Select(n => Host.BuildAsset(() =>
        {
            var go = new GameObject(n);
            Set(go.AddComponent<EffectSystem>(), "_lifeTime", 1f);
            return go;
        })).ToArray();

        // Each resource name equals the name ShopBase gives the root.
        Host.RegisterResource("Shop_Normal", Host.BuildAsset(NormalShopAsset));
        Host.RegisterResource("Shop_Sniper", Host.BuildAsset(SniperShopAsset));
    }

    static GameObject Bullet(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<BulletControl>();
        go.AddComponent<TrailRenderer>();
        return go;
    }

    static GameObject ShopBase(string name)
    {
        var root = UI(name, null);
        var panel = root.AddComponent<ShopPanel>();
        Set(panel, "_okButton", Button("ShopOk", root.transform));
        Set(panel, "_goldText", Text("ShopGold", root.transform));
        return root;
    }

    /// <summary>
    /// Each buy button gets its own UnityEvent, wired to the target's method by name, carrying its
    /// price and the ammo flag.
    /// </summary>
    static void Buy(string name, Transform parent, int price, bool isBullet, Object target, string method)
    {
        var buy = Button(name, parent).gameObject.AddComponent<BuyButton>();
        Set(buy, "_price", price);
        Set(buy, "_isBullet", isBullet);
        var onBuy = new UnityEvent<BuyButton>();
        Wire(onBuy, target, method);
        Set(buy, "_onBuy", onBuy);
    }

    static GameObject NormalShopAsset()
    {
        var root = ShopBase("Shop_Normal");
        var shop = root.AddComponent<NormalShop>();
        var t = root.transform;
        Buy("BuyHammer", t, 5000, false, shop, "OnBuyHammerClick");
        Buy("BuyShotgun", t, 10000, false, shop, "OnBuyShotgunClick");
        // The ammo buttons call the same handler as the weapon purchase; only _isBullet tells them
        // apart.
        Buy("BuyShotgunAmmo", t, 2000, true, shop, "OnBuyShotgunClick");
        Buy("BuyValcan", t, 20000, false, shop, "OnBuyValcanClick");
        Buy("BuyValcanAmmo", t, 4000, true, shop, "OnBuyValcanClick");
        Buy("BuyArtillery", t, 30000, false, shop, "OnBuyArtilleryClick");
        Set(shop, "_shotgunCount", Text("ShotgunCount", t));
        Set(shop, "_valcanCount", Text("ValcanCount", t));
        Button("AdGold", t, shop, "ShowAd_AddGold");
        return root;
    }

    static GameObject SniperShopAsset()
    {
        var root = ShopBase("Shop_Sniper");
        var shop = root.AddComponent<SniperShop>();
        var t = root.transform;
        Buy("BuyBullet", t, 1000, true, shop, "BuyBulletClick");
        Buy("BuyLife", t, 2000, false, shop, "BuyLifeClick");
        Set(shop, "_countTexts", new[] { Text("BulletCount", t), Text("LifeCount", t) });
        Button("AdGold", t, shop, "AddGoldByAd");
        return root;
    }
}
