/*
 * Runs the normal whack-a-mole round. Initiate stores the manager references, Start builds the
 * hole and mole pools and activates holes, and StartShow then starts one spawn coroutine per
 * active hole, so the calls must come in that order. Each coroutine waits until its index is below
 * currentCount, sleeps for a random delay, takes a hole and places a mole there, picks the mole's
 * type and hat, and returns the hole once the mole deactivates. Update advances the fever meter
 * and turns mouse input into bullets or hit events. Entering fever raises currentCount, which
 * wakes idle coroutines, and leaving fever restores it.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay.Normal
{
    public class GameControl : GameSystem
    {
        /// <summary>
        /// Counts the Doctor moles forced by the 3% roll, up to five. Nothing here resets it, so
        /// the cap lasts for this object's whole life.
        /// </summary>
        private int _doctorCount = 0;
        /// <summary>
        /// During fever, spawns 1 to 4 use the faster delay range. The fifth spawn resets the
        /// counter to 0 and keeps the normal range, so the cycle repeats.
        /// </summary>
        private int _fevermoleCount = 0;
        /// <summary>
        /// The earliest Time.time at which the Valcan may fire again.
        /// </summary>
        private float tickTime = 0f;
        public override void Initiate(GameManager gameManager)
        {
            this.gameManager = gameManager;
            this.cameraControl = gameManager.cameraControl;
            this.displayManager = DisplayManager.instance;
            // Above difficulty 3, Stone moles are registered with the picker so that PickMole can
            // return them.
            if (Settings.difficult > 3)
                MolePicker.AddMole(MoleType.Stone, 10);
        }
        public override void Start(int activeCount)
        {
            holeBank = new HoleBank(gameManager.holePrefab);
            this.activeCount = activeCount;
            // activeCount has to be stored before StartShow, because StartShow starts one
            // coroutine per active hole.
            holeBank.ActivateHoles(activeCount);
            moleBank = new MoleBank(gameManager.molePrefab);
        }
        public override void AddHole()
        {
            // The bank reports the new number of active holes, and that number replaces
            // activeCount.
            this.activeCount = holeBank.ActivateHole();
        }
        public override void StartShow()
        {
            var addMole = 2f;
            // routineCount grows with each call. For example, with difficult 2 and currentLevel 3:
            // 2 + 2*4*0.125 = 3, so 3 more spawners become eligible.
            addMole += Settings.difficult * (Settings.currentLevel + 1) * 0.125f;
            routineCount += Mathf.FloorToInt(addMole);
            currentCount = routineCount;
            // Coroutines whose index is at or above currentCount start but stay parked at their
            // first wait.
            for (var i = 0; i < activeCount; i++)
            {
                gameManager.StartCoroutine(GameRoutine(i));
            }
        }
        private IEnumerator GameRoutine(int index)
        {
            while (!GameInfo.isGameover)
            {
                // This is re-checked on every loop, so when fever raises currentCount, parked
                // coroutines wake up. With currentCount 3, only indices 0 to 2 pass.
                yield return new WaitWhile(() => (index > currentCount - 1));
                // The delay range grows with difficulty. At difficult 3 it is 0.99 to 3.99 s, and
                // at difficulty 0 it is zero.
                float minTime = Settings.difficult * 0.33f;
                float maxTime = Settings.difficult * 1.33f;
                if (GameInfo.isFever && _fevermoleCount < 5)
                {
                    _fevermoleCount++;
                    if (_fevermoleCount >= 5)
                    {
                        _fevermoleCount = 0;
                    }
                    else
                    {
                        // Fever delay range. At difficult 3 it is 0.66 to 1.98 s.
                        minTime = Settings.difficult * 0.22f;
                        maxTime = Settings.difficult * 0.66f;
                    }
                }
                yield return new WaitForSeconds(Random.Range(minTime, maxTime));
                HoleBehaviour holeBehaviour_ = holeBank.GetHole();
                // The mole is dequeued as Normal, and SetType below sets its real type after the
                // flags.
                MoleBehaviour moleControl_ = moleBank.DequeueMoleAtPoint(holeBehaviour_.position, MoleType.Normal, false);
                MoleType moleType = MolePicker.PickMole();
                // The integer Range gives 0 to 99, so this is a 3% chance per spawn while fewer
                // than five Doctors have been forced.
                if (Random.Range(0, 100) < 3 && _doctorCount < 5)
                {
                    moleType = MoleType.Doctor;
                    _doctorCount++;

                }
                moleControl_.isFeverMole = GameInfo.isFever;
                // With difficult 2 the test is roll <= 3, which passes for 4 of the 100 values.
                bool hatEnable = Random.Range(0, 100) <= 1 + Settings.difficult;
                // A Doctor always gets a hat. A Stone never gets a hat from this roll.
                if (moleType.Equals(MoleType.Doctor))
                {
                    moleControl_.isHat = true;
                }
                else if (!moleType.Equals(MoleType.Stone) && hatEnable)
                {
                    moleControl_.isHat = true;
                }
                moleControl_.SetType(moleType);
                // Each coroutine handles one mole at a time and holds its hole until that mole's
                // activation turns false.
                yield return new WaitWhile(() => (moleControl_.activation));
                holeBank.BackToBank(holeBehaviour_);
            }
        }
        /// <summary>
        /// The number of fevers entered, capped at 4. Each one slows the next fill and speeds
        /// draining.
        /// </summary>
        public float feverCount { get; set; }
        /// <summary>
        /// Grows each time feverTime exceeds 50 during fever, which speeds draining. It goes back
        /// to zero when fever ends.
        /// </summary>
        public float tempCount { get; set; } = 0f;
        public override void Update()
        {
            if (GameInfo.isPlaying)
                FeverUpdate();
            // Insert activates another hole directly through the bank and leaves activeCount
            // unchanged.
            if (Input.GetKeyDown(KeyCode.Insert))
                holeBank.ActivateHole();
            var weapon = WeaponManager.instance.currentWeapon;
            if (weapon.weaponName.Equals("Valcan"))
            {
                // The Valcan fires while the button is held and aims at anything within 100 units
                // on layer 9.
                if (Input.GetMouseButton(0) &&
                    Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100f, 1 << 9))
                {
                    // Rate limit: Update returns early, and nothing else runs after this branch
                    // anyway.
                    if (Time.time < tickTime) return;
                    Vector3 point = hit.point;
                    Transform muzzleTransform = gameManager.muzzleObject.transform;
                    muzzleTransform.LookAt(point);
                    // Because of the short-circuit, UseBullet is only called when the weapon is
                    // enabled.
                    if (WeaponManager.instance.currentWeapon.enable && WeaponManager.instance.UseBullet())
                    {
                        BulletControl bullet = WeaponSystem.GetBullet();
                        bullet.position = muzzleTransform.position;
                        bullet.rotation = muzzleTransform.rotation;
                        // The rotation is set before forward is read, so the bullet travels along
                        // the muzzle's aim at 220 units per second.
                        float vel = 220f;
                        bullet.velocity = bullet.transform.forward * vel;
                        bullet.gameObject.SetActive(true);
                        // A 0.12 s gap allows about 8 shots per second.
                        tickTime = Time.time + 0.12f;
                        // The integer Range(1, 3) picks 1 or 2 as the sound suffix.
                        int sndIndex = Random.Range(1, 3);
                        AudioManager.instance.PlaySFX("Valcan_Fire_0" + sndIndex.ToString());
                        sndIndex = Random.Range(1, 3);
                        AudioManager.instance.PlaySFX("Valcan_Shell_0" + sndIndex.ToString(), 0.4f);
                    }
                    else
                    {
                        // With no ammo, or a disabled weapon, the previous weapon index is
                        // selected.
                        int index = WeaponManager.instance.currentIndex;
                        index--;
                        WeaponManager.instance.SetCurrentWeapon(index);
                    }
                }
            }
            else
            {
                // Other weapons fire once per click, only at objects on layer 8.
                if (Input.GetMouseButtonDown(0) &&
                    Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100f, 1 << 8))
                {
                    // The hit object's name becomes the event name, and receivers match on it. The
                    // weapon name travels in data.
                    string objectName = hit.transform.name;
                    if (WeaponManager.instance.currentWeapon.enable && WeaponManager.instance.UseBullet())
                    {
                        EventData eventData = default(EventData);
                        eventData.eventName = objectName;
                        string weaponType = weapon.weaponName;
                        eventData.data = weaponType;
                        switch (weaponType)
                        {
                            case "Punch":
                                AudioManager.instance.PlaySFX("Punch_Fire_01");
                                break;
                            case "Hammer":
                                AudioManager.instance.PlaySFX("Punch_Fire_01");
                                AudioManager.instance.PlaySFX("Hammer_Fire_01");
                                break;
                            case "Shotgun":
                                int sndIndex = Random.Range(1, 3);
                                AudioManager.instance.PlaySFX("Shotgun_Fire_0" + sndIndex.ToString());
                                // Range(1, 2) always returns 1.
                                sndIndex = Random.Range(1, 2);
                                AudioManager.instance.PlaySFX("Shotgun_Pump_0" + sndIndex, 0.3f);
                                sndIndex = Random.Range(1, 3);
                                AudioManager.instance.PlaySFX("Shotgun_Shell_0" + sndIndex.ToString(), 0.65f);
                                break;
                        }
                        // The event is sent even for weapon names that have no sound case.
                        EventSystem.SendEvent(eventData);
                    }
                    else
                    {
                        int index = WeaponManager.instance.currentIndex;
                        index--;
                        WeaponManager.instance.SetCurrentWeapon(index);
                    }
                }
            }
        }
        private void FeverUpdate()
        {
            if (!GameInfo.isFever)
            {
                // Fill rate is 1 - 0.2*feverCount per second. With feverCount 0 it takes 50 s to
                // reach 50, and with the cap of 4 the rate is 0.2 per second, or 250 s.
                GameInfo.feverTime += Time.deltaTime * (1f - (feverCount * 0.2f));
                if (!GameInfo.isFever && GameInfo.feverTime >= 50f)
                {
                    GameInfo.feverTime = 50f;
                    GameInfo.isFever = true;
                    AudioManager.instance.PlayBGM("BGM_Fever");
                    feverCount += 1f;
                    if (feverCount > 4f)
                    {
                        feverCount = 4f;
                    }
                    // For example, routineCount 3 and activeCount 6 gives 7, which is clamped to
                    // 6.
                    currentCount = routineCount + 4;
                    if (currentCount >= activeCount)
                    {
                        currentCount = activeCount;
                    }
                    displayManager.SetFever(true);
                }
            }
            else
            {
                // If feverTime has risen above 50 while fever runs, it is clamped back to 50 and
                // tempCount grows.
                if (GameInfo.feverTime > 50f)
                {
                    tempCount++;
                    GameInfo.feverTime = 50f;
                }
                // Drain rate example: feverCount 1 and tempCount 0 gives 4 + 0.25 = 4.25 per
                // second, so fever lasts about 11.8 s from 50.
                GameInfo.feverTime -= Time.deltaTime * (4f + (feverCount + (tempCount * 0.5f) )*0.25f);
                if (GameInfo.feverTime <= 0f)
                {
                    // Ending fever resets the fever spawn counter and the extra drain, and brings
                    // spawner gating back to routineCount.
                    tempCount = 0f;
                    _fevermoleCount = 0;
                    GameInfo.isFever = false;
                    AudioManager.instance.PlayBGM("BGM01");
                    GameInfo.feverTime = 0f;
                    currentCount = routineCount;
                    displayManager.SetFever(false);
                }
            }
        }
        public override void Destroy()
        {
        }
    }
}
