/*
 * Runs one mole through its rise, hold, sink and death cycle, and turns weapon hits into kills,
 * rewards and score. Update advances a small state machine in which currentState is the live phase
 * and nextState is the phase that follows; ChangeState also reads nextState to pick the timing
 * zone a hit would land in. Hits arrive through EventListener, which passes on only events named
 * after this mole. EventProcess then applies the weapon rules, calls Kill at most once and scores
 * through HitResult using the current timing zone. Start clears the hit flags and noPerfect and
 * begins each appearance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Normal
{
    public enum MoleState { None, Ready, Up, Waiting, Down, Dead };
    public enum TimeZone { Killed, Bad, Good, Perfect, Excellent };

    /// <summary>
    /// Pairs a pooled thrown object with its Rigidbody so a hit can place and launch it without
    /// another component lookup; slot 0 is used for ordinary moles and slot 1 for carrots.
    /// </summary>
    public struct ThrowObjects
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
    }

    public class MoleControl : MoleSystem
    {
        /*
         * *************************** 
         *           MEMBER
         * ***************************
         */
        #region "VARIABLE"
        static int rotWay = 1;
        /// <summary>
        /// Spin direction captured at kill time from the static rotWay, which every instance shares
        /// and flips on each kill, so consecutive kills across all moles alternate their spin
        /// direction.
        /// </summary>
        int _rotWay = 1;
        /// <summary>
        /// Set on the first accepted hit so later events are ignored; it is cleared again where a
        /// hit should not end the interaction (a hat knocked off by a punch, a stone not yet
        /// broken) and by Start.
        /// </summary>
        bool _isHit = false;
        /// <summary>
        /// Guards Kill so its rewards, kill count and state change apply once per appearance.
        /// </summary>
        bool _hasKilled = false;
        /// <summary>
        /// Hits absorbed by a stone mole; it returns to zero on a kill or when the mole finishes
        /// sinking.
        /// </summary>
        private int _hitCount = 0;
        #endregion
        #region "PROPERTIES"
        /// <summary>
        /// Phase that Update acts on; nextState is the phase that follows and also decides, inside
        /// ChangeState, which timing zone a hit gets.
        /// </summary>
        private MoleState currentState { get; set; } = MoleState.None;
        private MoleState nextState { get; set; } = MoleState.None;
        /// <summary>
        /// Timing grade read by HitResult, set by ChangeState and moved from Perfect to Excellent
        /// by ChangeTimeZone.
        /// </summary>
        private TimeZone timeZone { get; set; }
        /// <summary>
        /// Set when a punch knocks off a hat; caps the best grade at Excellent instead of Perfect
        /// for the rest of the appearance.
        /// </summary>
        private bool noPerfect { get; set; } = false;
        /// <summary>
        /// Reads and writes the hat flag on moleBehaviour, so other code holding that behaviour
        /// sees the same value.
        /// </summary>
        private bool isHat
        {
            get
            {
                return moleBehaviour.isHat;
            }
            set
            {
                moleBehaviour.isHat = value;
            }
        }
        /// <summary>
        /// Filled once in Initiate and reused for every hit instead of instantiating new objects.
        /// </summary>
        protected ThrowObjects[] throwObjects { get; set; }
        #endregion
        #region "CONSTRUCTOR/DESTRUCTOR"
        #endregion
        #region "EVENT HANDLING"

        /// <summary>
        /// Initiate after all MoleBehaviours has been initiated 
        /// </summary>
        public override void Initiate(MoleBehaviour moleBehaviour)
        {
            // Instantiates each throw prefab once, stores its Rigidbody and hides it until a
            // Shotgun, Valcan or Artil hit launches it.
            this.moleBehaviour = moleBehaviour;
            var length = moleBehaviour.thorowPrefabs.Length;
            throwObjects = new ThrowObjects[3];
            for (int i = 0; i < length; i++)
            {
                throwObjects[i].gameObject = GameObject.Instantiate(moleBehaviour.thorowPrefabs[i]);
                throwObjects[i].rigidbody = throwObjects[i].gameObject.GetComponent<Rigidbody>();
                throwObjects[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Control only listen to its event
        /// </summary>
        public override void EventListener(EventData eventData)
        {
            // Every control receives the broadcast; only events whose name equals this mole's name
            // are handled.
            if (eventData.eventName.Equals(moleName))
            {
                EventProcess(eventData);
            }
        }

        void EventProcess(EventData eventData)
        {
            // One hit per appearance: a second event before the flag is cleared, or any event
            // after the kill, does nothing.
            if (_isHit || _hasKilled)
            {
                return;
            }
            _isHit = true;

            // data carries the weapon name; Valcan and Artil events also carry a Vector3 in
            // dataAlt that serves as the push origin.
            String weaponType = (String)eventData.data;
            // specific weapon types
            if (!(weaponType.Equals("Valcan") || weaponType.Equals("Artil")))
            {
                // mole is up
                if (nextState.Equals(MoleState.Ready) || currentState.Equals(MoleState.Ready))
                {
                    // A non-Valcan, non-Artil hit while the mole is still rising to or holding at
                    // the ready height sends it back down without a kill; ChangeState(Down) sets
                    // the zone to Bad, so HitResult gives 50. _isHit stays set, so the sinking
                    // mole ignores further hits.
                    ChangeState(MoleState.Down);
                    HitResult(weaponType);
                    return;
                }
            }

            // if mole has bomb inserted
            if (moleBehaviour.currentExplode != null && moleBehaviour.moleType != MoleType.Stone)
            {
                // An inserted bomb is armed on any accepted hit that gets this far, except on
                // stone moles, and takes over the current hat flag.
                moleBehaviour.currentExplode.isHat = isHat;
                moleBehaviour.currentExplode.isEnable = true;
            }
            var stoneCheck = moleBehaviour.moleType.Equals(MoleType.Stone);
            if (stoneCheck)
            { // mole is rock
                AudioManager.instance.PlaySFX("Impact_Brick");
            }
            var carrotCheck = moleBehaviour.moleType.Equals(MoleType.Carrot);
            switch (weaponType)
            {
                case "Punch":
                    // A punch on a hatted mole only removes the hat: the hit is released so the
                    // next punch counts, and noPerfect lowers the best later grade to Excellent.
                    if (isHat)
                    {
                        isHat = false;
                        _isHit = false;
                        noPerfect = true;

                        Vector3 rockGet = position + Vector3.up * 3;
                        EffectManager.GetEffectAtPoint("FX_RockHit", rockGet);
                        return;
                    }

                    // Trace: punches one to six raise _hitCount from 0 to 6 and return; on the
                    // seventh punch the check fails and the stone is killed.
                    if (stoneCheck && _hitCount < 6)
                    {
                        _hitCount += 1;
                        _isHit = false;
                        return;
                    }
                    Kill();

                    // A carrot kill costs a life inside Kill and earns no score, so HitResult is
                    // skipped.
                    if (carrotCheck)
                    {
                        return;
                    }
                    HitResult(weaponType);
                    break;
                case "Hammer":

                    // Hammer and Shotgun knock the hat off and still go on to land the hit in the
                    // same event.
                    if (isHat)
                    {
                        isHat = false;
                        Vector3 rockGet = position + Vector3.up * 3;
                        EffectManager.GetEffectAtPoint("FX_RockHit", rockGet);
                    }

                    // The first three hammer hits on a stone raise the count to 3 and return; the
                    // fourth kills.
                    if (stoneCheck && _hitCount < 3)
                    {
                        _hitCount += 1;
                        _isHit = false;
                        return;
                    }
                    Kill();

                    if (carrotCheck)
                    {
                        return;
                    }
                    HitResult(weaponType);
                    break;
                case "Shotgun":

                    if (isHat)
                    {
                        isHat = false;
                        Vector3 rockGet = position + Vector3.up * 3;
                        EffectManager.GetEffectAtPoint("FX_RockHit", rockGet);
                    }

                    activation = false;
                    // Stones launch nothing; other moles launch a pooled thrown object from the
                    // mole's current position and tilt.
                    if (!stoneCheck)
                    {
                        int indexObj = 0;
                        if (carrotCheck)
                        {
                            indexObj = 1;
                        }
                        throwObjects[indexObj].gameObject.transform.position = position;
                        throwObjects[indexObj].gameObject.transform.localRotation = Quaternion.Euler(localRoation);
                        throwObjects[indexObj].gameObject.SetActive(true);
                        // The impulse is (Vector3.back + 0.5 up) × 15 = (0, 7.5, -15), a fixed
                        // backward arc whatever the shot direction.
                        var force = (Vector3.back + Vector3.up * 0.5f);
                        throwObjects[indexObj].rigidbody.AddForce(force * 15, ForceMode.Impulse);
                    }
                    Kill();

                    if (carrotCheck)
                    {
                        return;
                    }
                    HitResult(weaponType);
                    break;
                case "Valcan":
                    activation = false;
                    if (!stoneCheck)
                    {
                        int indexObj = 0;
                        if (carrotCheck)
                        {
                            indexObj = 1;
                        }
                        throwObjects[indexObj].gameObject.transform.position = position;
                        throwObjects[indexObj].gameObject.transform.localRotation = Quaternion.Euler(localRoation);
                        throwObjects[indexObj].gameObject.SetActive(true);
                        // Pushes away from the player with the normalized offset plus 0.5 up,
                        // times 15; e.g. a mole 4 units ahead along +z gets (0, 0.5, 1) × 15 = (0,
                        // 7.5, 15).
                        Vector3 playerPosition = (Vector3)eventData.dataAlt;
                        Vector3 force = position - playerPosition;
                        force = force.normalized + Vector3.up * 0.5f;
                        throwObjects[indexObj].rigidbody.AddForce(force * 15, ForceMode.Impulse);
                    }
                    Kill();

                    if (carrotCheck)
                    {
                        return;
                    }
                    HitResult(weaponType);
                    break;
                case "Artil":
                    activation = false;
                    if (!stoneCheck)
                    {
                        int indexObj = 0;
                        if (carrotCheck)
                        {
                            indexObj = 1;
                        }
                        throwObjects[indexObj].gameObject.transform.position = position;
                        throwObjects[indexObj].gameObject.transform.localRotation = Quaternion.Euler(localRoation);
                        throwObjects[indexObj].gameObject.SetActive(true);
                        // Same push as Valcan, but measured from the point carried in dataAlt.
                        Vector3 spawnPosition = (Vector3)eventData.dataAlt;
                        Vector3 force = position - spawnPosition;
                        force = force.normalized + Vector3.up * 0.5f;
                        throwObjects[indexObj].rigidbody.AddForce(force * 15, ForceMode.Impulse);
                    }

                    // For a carrot, Artil only launches the thrown object: the carrot is neither
                    // killed nor scored, so no life is lost.
                    if (!carrotCheck)
                    {
                        Kill();
                        HitResult(weaponType);
                    }

                    break;
            }
        }

        /// <summary>
        /// Applies the kill once: flips the shared spin direction, counts the kill, grants the
        /// reward for the mole type, drops the mole to ground height and either schedules a
        /// spinning exit or ends the appearance at once.
        /// </summary>
        void Kill()
        {
            if (_hasKilled == false)
                _hasKilled = true;
            else
                return;
            // set rot spin way
            rotWay *= -1;
            _rotWay = rotWay;
            _hitCount = 0;
            // count killed
            GameInfo.killCount += 1;

            switch (moleBehaviour.moleType)
            {
                case MoleType.Doctor:
                    GameManager.instance.AddLife();
                    DisplayManager.instance.ShowInfoPop("+Life", position);
                    break;
                case MoleType.Radio:
                    // Random.Range with int arguments excludes the upper bound, so this picks 1 to
                    // 4, and the popup names the weapon that was enabled.
                    var weaponType = UnityEngine.Random.Range(1, 5);
                    WeaponManager.instance.SetWeaponEnable(weaponType);
                    switch (weaponType)
                    {
                        case 1:
                            DisplayManager.instance.ShowInfoPop("Hammer", position);
                            break;
                        case 2:
                            DisplayManager.instance.ShowInfoPop("Shotgun", position);
                            break;
                        case 3:
                            DisplayManager.instance.ShowInfoPop("Valcan", position);
                            break;
                        case 4:
                            DisplayManager.instance.ShowInfoPop("Artill", position);
                            break;
                    }
                    break;
                case MoleType.Funk:
                    // Picks 2, 3 or 4; the same number goes to AddBullets and selects the popup
                    // text.
                    var ammoType = UnityEngine.Random.Range(2, 5);
                    WeaponManager.instance.AddBullets(ammoType);
                    switch (ammoType)
                    {
                        case 2:
                            DisplayManager.instance.ShowInfoPop("Shotgun\nAmmo", position);
                            break;
                        case 3:
                            DisplayManager.instance.ShowInfoPop("Valcan\nAmmo", position);
                            break;
                        case 4:
                            DisplayManager.instance.ShowInfoPop("Artillery", position);
                            break;
                    }
                    break;
                case MoleType.Carrot:
                    GameManager.instance.AddMiss();
                    DisplayManager.instance.ShowInfoPop("-Life", position);
                    EffectManager.GetEffectAtPoint("FX_Miss", position);
                    break;
            }

            // The mole is set to y = 0 before the effects play, and the Dead phase then floats it
            // up from there.
            Vector3 _position = position;
            _position.y = 0;
            position = _position;

            //for StoneCrush
            if (moleBehaviour.moleType != MoleType.Stone && moleBehaviour.moleType != MoleType.Carrot)
            {
                // Ordinary moles spin and float in the Dead phase for 0.6 s before Update clears
                // activation; stones and carrots burst and clear activation right away.
                tickTime = Time.time + 0.6f;
                AudioManager.instance.PlaySFX("Mole_Dead", 0.3f);
            }
            else
            {
                EffectManager.GetEffectAtPoint("FX_StonHit", _position);
                EffectManager.GetEffectAtPoint("FX_Fight", _position);
                this.activation = false;
            }

            ChangeState(MoleState.Dead);
        }

        /// <summary>
        /// Grades the hit by timeZone, turns the grade into points and gives ten times the points
        /// as gold; e.g. a Perfect hit without noPerfect gives 200 points and 2000 gold. A zone
        /// with no case here, such as Killed, scores 0.
        /// </summary>
        void HitResult(String weaponType)
        {
            Vector3 resultPosition = position + Vector3.up * 3;
            float combo = 5.25f;
            // Combo shrinks with level and difficulty: level 4 at difficulty 2 gives 5.25 - 0.0625
            // × 8 = 4.75.
            combo -= 0.0625f * Settings.currentLevel * Settings.difficult;

            var score = 0;
            switch (timeZone)
            {
                case TimeZone.Bad:
                    if (weaponType.Equals("Valcan"))
                    {
                        EffectManager.GetEffectAtPoint("FX_Excellent", resultPosition);
                        score = 100;
                    }
                    else
                    {
                        EffectManager.GetEffectAtPoint("FX_Bad", resultPosition);
                        score = 50;
                    }
                    break;
                case TimeZone.Good:
                    // With combo 4.75, a Good hit adds 0.5225 fever time and 0.1 × 2.375 = 0.2375
                    // play time, or 0.55 of that during fever.
                    GameInfo.feverTime += 0.11f * combo;
                    var addTime = .1f;
                    addTime *= (combo * 0.5f) * (GameInfo.isFever ? 0.55f : 1);
                    GameManager.instance.AddTime(addTime);

                    // Shotgun and Valcan are graded one step higher in the Good and Excellent
                    // zones; in the Bad zone only Valcan is.
                    if (weaponType.Equals("Shotgun") || weaponType.Equals("Valcan"))
                    {
                        EffectManager.GetEffectAtPoint("FX_Excellent", resultPosition);
                        score = 150;
                    }
                    else
                    {
                        EffectManager.GetEffectAtPoint("FX_Good", resultPosition);
                        score = 100;
                    }
                    break;
                case TimeZone.Perfect:
                    GameInfo.feverTime += 0.66f * combo;
                    var perfectTime = .4f;
                    perfectTime *= combo * 0.5f * (GameInfo.isFever ? 0.7f : 1);
                    GameManager.instance.AddTime(perfectTime);

                    // A mole that lost its hat to a punch tops out at Excellent points even inside
                    // the Perfect window.
                    if (noPerfect)
                    {
                        EffectManager.GetEffectAtPoint("FX_Excellent", resultPosition);
                        score = 150;
                    }
                    else
                    {
                        EffectManager.GetEffectAtPoint("FX_Perfect", resultPosition);
                        score = 200;
                    }
                    break;
                case TimeZone.Excellent:
                    GameInfo.feverTime += 0.22f * combo;
                    var excellTime = .2f;
                    excellTime *= combo * 0.5f * (GameInfo.isFever ? 0.6f : 1);
                    GameManager.instance.AddTime(excellTime);

                    if (weaponType.Equals("Shotgun") || weaponType.Equals("Valcan"))
                    {
                        EffectManager.GetEffectAtPoint("FX_Perfect", resultPosition);
                        score = 200;
                    }
                    else
                    {
                        EffectManager.GetEffectAtPoint("FX_Excellent", resultPosition);
                        score = 150;
                    }
                    break;
            }

            GameManager.instance.AddGolds(score * 10);
            ScoreManager.instance.AddScores(score, position);
        }

        /// <summary>
        /// Records the new phase and sets the timing zone from the pair of new phase and nextState,
        /// so a caller must set nextState first whenever the zone depends on it.
        /// </summary>
        void ChangeState(MoleState moleState)
        {
            currentState = moleState;

            switch (currentState)
            {
                case MoleState.Up:
                    // Up with nextState Ready is the first rise to the ready height (Bad); Up with
                    // any other nextState is the rise out of the hold (Good).
                    switch (nextState)
                    {
                        case MoleState.Ready:
                            timeZone = TimeZone.Bad;
                            break;
                        default:
                            timeZone = TimeZone.Good;
                            break;
                    }
                    break;
                case MoleState.Waiting:
                    switch (nextState)
                    {
                        // Reached only when Update sets nextState to Down before switching to
                        // Waiting, which opens the Perfect window at the top of the rise.
                        case MoleState.Down:
                            if (noPerfect)
                            {
                                timeZone = TimeZone.Excellent;
                            }
                            else
                            {
                                timeZone = TimeZone.Perfect;
                                Vector3 fxPos = position + Vector3.up * 2;
                                EffectManager.GetEffectAtPoint("FX_Aura", fxPos);
                                moleBehaviour.StartCoroutine(ChangeTimeZone());
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case MoleState.Down:
                    timeZone = TimeZone.Bad;
                    break;
                case MoleState.Dead:
                    // The collider stays disabled for the rest of the death; Start enables it
                    // again on the next appearance.
                    moleBehaviour.SetType(MoleType.Dead);
                    moleBehaviour.capsuleCollider.enabled = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ends the Perfect window 0.4 s after it opens by switching the grade to Excellent.
        /// </summary>
        IEnumerator ChangeTimeZone()
        {
            yield return new WaitForSeconds(.4f);
            timeZone = TimeZone.Excellent;
        }
        #endregion

        /// <summary>
        /// Begins an appearance: clears the per-appearance flags, moves the mole to its starting
        /// height, resets the tilt to -15 degrees on x and starts the first rise toward the ready
        /// height.
        /// </summary>
        public override void Start()
        {
            _isHit = false;
            _hasKilled = false;
            noPerfect = false;

            Vector3 pos = position;
            pos.y = startPosition.y;
            position = pos;

            localRoation = new Vector3(-15, 0, 0);

            // nextState must be Ready before ChangeState(Up) so that the opening rise gets the Bad
            // zone.
            nextState = MoleState.Ready;
            ChangeState(MoleState.Up);
            moleBehaviour.capsuleCollider.enabled = true;
        }

        /// <summary>
        /// Per frame: Up rises to the ready height of -1.8, Ready holds until tickTime, Up rises
        /// again to 0.5, Waiting holds through the Perfect and then Excellent window, and Down
        /// sinks and counts a miss; Dead plays the kill animation.
        /// </summary>
        public override void Update()
        {
            switch (currentState)
            {
                case MoleState.Ready:
                    if (tickTime <= Time.time)
                    {
                        // Fires the stored nextState (Up) and then sets nextState to Waiting, so
                        // the second rise ends in the hold phase.
                        ChangeState(nextState);
                        nextState = MoleState.Waiting;
                    }
                    break;
                case MoleState.Up:
                    Vector3 upPosition = position;
                    var spawnSpeedUp = GameInfo.isFever ? this.spawnSpeed * 1.33f : this.spawnSpeed;
                    upPosition += (Vector3.up * Time.deltaTime * spawnSpeedUp);
                    switch (nextState)
                    {
                        case MoleState.Ready:
                            // Clamps at -1.8 and sets the hold time; in fever the hold is 20%
                            // shorter, e.g. readyTime 1 gives 0.8 s.
                            if (upPosition.y >= -1.8f)
                            {
                                upPosition.y = -1.8f;
                                tickTime = Time.time + readyTime;
                                if (GameInfo.isFever)
                                    tickTime -= readyTime * 0.2f;
                                ChangeState(nextState);
                                nextState = MoleState.Up;
                            }
                            break;
                        default:
                            if (upPosition.y >= 0.5f)
                            {
                                upPosition.y = 0.5f;
                                if (moleBehaviour.moleType.Equals(MoleType.Stone))
                                {
                                    // Stone moles stay up for three times the waiting time, other
                                    // moles for half of it.
                                    tickTime = Time.time + waitingTime * 3;
                                }
                                else
                                {
                                    tickTime = Time.time + waitingTime * 0.5f;
                                }
                                // nextState must become Down before ChangeState(Waiting) so that
                                // ChangeState sees Down and opens the Perfect window.
                                var _nextState = nextState;
                                nextState = MoleState.Down;
                                ChangeState(_nextState);
                            }
                            break;
                    }
                    position = upPosition;
                    break;
                case MoleState.Waiting:
                    if (Time.time >= tickTime)
                    {
                        ChangeState(nextState);
                    }
                    break;
                case MoleState.Down:
                    Vector3 downPosition = position;
                    var spawnSpeedDown = GameInfo.isFever ? this.spawnSpeed * 1.33f : this.spawnSpeed;
                    downPosition -= (Vector3.up * Time.deltaTime * spawnSpeedDown);
                    // Reaching the start height ends the appearance; Pickaxe and Sunglass moles
                    // grant their bonuses whenever they sink back down here.
                    if (downPosition.y <= startPosition.y)
                    {
                        downPosition.y = startPosition.y;
                        _hitCount = 0;

                        var currentMoleType = moleBehaviour.moleType;
                        var isFeverMole = moleBehaviour.isFeverMole;
                        switch (currentMoleType)
                        {
                            case MoleType.Pickaxe:
                                DisplayManager.instance.ShowInfoPop("+Hole", position);
                                GameManager.instance.AddHole();
                                break;
                            case MoleType.Sunglass:
                                DisplayManager.instance.ShowInfoPop("+Mole", position);
                                GameManager.instance.AddRoutine(1);
                                break;
                        }

                        // A mole that sinks here counts as a miss and cuts fever time by 0.3 × (5
                        // - difficulty), e.g. 0.9 at difficulty 2, unless it is a fever mole or a
                        // carrot, or the game is over.
                        if (!isFeverMole && !GameInfo.isGameover && !currentMoleType.Equals(MoleType.Carrot))
                        {
                            GameInfo.feverTime -= 0.3f * (5 - Settings.difficult);

                            EffectManager.GetEffectAtPoint("FX_Miss", downPosition);
                            GameManager.instance.AddMiss();
                            ScoreManager.instance.ResetCombo();
                        }
                        this.activation = false;
                    }
                    position = downPosition;
                    break;
                case MoleState.Dead:
                    Vector3 rotation = localRoation;
                    // Spins at 720 degrees per second around y in the direction Kill chose, while
                    // drifting up at half the spawn speed until the timer set in Kill runs out.
                    rotation.y += Time.deltaTime * 720 * _rotWay;
                    localRoation = rotation;

                    Vector3 destroyObj = position;
                    destroyObj += Vector3.up * Time.deltaTime * this.spawnSpeed * 0.5f;
                    if (Time.time >= tickTime)
                    {
                        EffectManager.GetEffectAtPoint("FX_Fight", destroyObj);
                        this.activation = false;
                    }
                    position = destroyObj;
                    break;
                default:
                    break;
            }
        }
    }
}
