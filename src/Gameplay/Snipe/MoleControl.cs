/*
 * Runs one mole in sniper mode as a state machine. Start puts it back at its start height and
 * enters the Start state. Update then moves it through rise, look around, rise further, run, rest,
 * walk and stop, and some of those transitions set the scoring TimeZone. The first event that
 * matches this mole's name marks it as hit. A Sniper hit deactivates the mole, launches a separate
 * physics body away from the shot origin, kills the mole and scores by distance and TimeZone. In
 * the Dead state the mole spins and rises for 0.6 s, then shows an effect and deactivates.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay.Snipe
{
    public enum MoleState { None, Start, LookAround, Up, Run, Rest, Walk, Stop, Dead };
    public enum TimeZone { Killed, Bad, Good, Perfect, Excellent };

    public class MoleControl : MoleSystem
    {
        /// <summary>
        /// Set by the first matching event and cleared in Start, so each spawn reacts to at most
        /// one hit.
        /// </summary>
        private bool _isHit;
        /// <summary>
        /// Chooses the score multiplier in Result. States with no case in ChangeState keep the
        /// previous value.
        /// </summary>
        private TimeZone timeZone { get; set; }
        private bool noPerfect { get; set; }
        private bool isHat
        {
            get { return moleBehaviour.isHat; }
            set { moleBehaviour.isHat = value; }
        }
        public override void Initiate(MoleBehaviour moleBehaviour)
        {
            this.moleBehaviour = moleBehaviour;
        }
        public override void EventListener(EventData eventData)
        {
            if (eventData.eventName.Equals(moleName))
            {
                EventProcess(eventData);
            }
        }
        private void EventProcess(EventData eventData)
        {
            // Repeat events, and events arriving after death, are ignored.
            if (_isHit || currentState.Equals(MoleState.Dead))
            {
                return;
            }
            _isHit = true;
            string weaponType = (string)eventData.data;
            // The explode object is enabled for any matching weapon, before the weapon name is
            // checked.
            if (moleBehaviour.currentExplode != null)
            {
                moleBehaviour.currentExplode.isHat = this.isHat;
                moleBehaviour.currentExplode.isEnable = true;
            }
            // Other weapon names still set _isHit, so this mole ignores later hits until Start
            // runs again.
            if (weaponType == "Sniper")
            {
                activation = false;
                throwObject.transform.position = position;
                // The throw body starts at the mole's position and current tilt.
                throwObject.transform.localRotation = Quaternion.Euler(localRoation);
                throwObject.SetActive(true);
                // dataAlt must hold a nested EventData whose data is the shot origin as a Vector3,
                // otherwise this cast fails.
                Vector3 origin = (Vector3)((EventData)eventData.dataAlt).data;
                Vector3 force = position - origin;
                // The push points away from the shooter and is lifted by 0.5. A horizontal unit
                // vector (1,0,0) becomes an impulse of (15, 7.5, 0).
                force = force.normalized + Vector3.up * 0.5f;
                throwRigidbody.AddForce(force * 15f, ForceMode.Impulse);
                AudioManager.instance.PlaySFX("Sniper_Hit");
                AudioManager.instance.PlaySFX("Mole_Dead", 0.1f);
                // Kill runs before Result and sets y to 0, so the scored distance uses the
                // grounded position.
                Kill();
                Result(weaponType);

            }
        }
        private void Kill()
        {
            // rotWay is static, so successive kills across all moles alternate their spin
            // direction. The instance keeps its own copy.
            rotWay *= -1;
            _rotWay = rotWay;
            GameInfo.killCount++;
            Vector3 pos = position;
            pos.y = 0f;
            position = pos;
            // The death animation lasts 0.6 s before the mole deactivates.
            tickTime = Time.time + 0.6f;
            ChangeState(MoleState.Dead);
        }
        private void Result(string weaponType)
        {
            Vector3 effectPoint = position + Vector3.up * 3f;
            int difficult = Settings.difficult;
            float dist = Vector3.Distance(Camera.main.transform.position, position);
            var bestDist = ObjectivePanel.bestHit;
            // Keeps the longest hit distance as the best record.
            if (dist > bestDist) ObjectivePanel.bestHit = dist;
            // The m is a literal in the format string, so a distance of 42.7 is shown as "43m".
            DisplayManager.instance.ShowInfoPop(dist.ToString("0m"), position);
            switch (timeZone)
            {
                case TimeZone.Bad:
                    EffectManager.GetEffectAtPoint("FX_Bad", effectPoint);
                    // The distance is floored before multiplying: 42.7 gives 42*5 = 210 gold and
                    // score.
                    int scores = 5 * Mathf.FloorToInt(dist);
                    GameManager.instance.AddGolds(scores);
                    ScoreManager.instance.AddScores(scores, position);
                    break;
                case TimeZone.Good:
                    EffectManager.GetEffectAtPoint("FX_Good", effectPoint);
                    scores = 10 * Mathf.FloorToInt(dist);
                    GameManager.instance.AddGolds(scores);
                    ScoreManager.instance.AddScores(scores, position);
                    break;
                case TimeZone.Perfect:
                    EffectManager.GetEffectAtPoint("FX_Perfect", effectPoint);
                    // Perfect pays 20 per metre and Excellent pays 15.
                    scores = 20 * Mathf.FloorToInt(dist);
                    GameManager.instance.AddGolds(scores);
                    ScoreManager.instance.AddScores(scores, position);
                    break;
                case TimeZone.Excellent:
                    EffectManager.GetEffectAtPoint("FX_Excellent", effectPoint);
                    scores = 15 * Mathf.FloorToInt(dist);
                    GameManager.instance.AddGolds(scores);
                    ScoreManager.instance.AddScores(scores, position);
                    break;
            }
        }
        private IEnumerator ChangeTimeZone()
        {
            yield return new WaitForSeconds(0.4f);
            timeZone = TimeZone.Excellent;
        }
        private MoleState currentState { get; set; } = MoleState.None;
        private MoleState nextState { get; set; } = MoleState.None;
        private Vector3 direction { get; set; } = Vector3.zero;
        /// <summary>
        /// Shared by every mole, which lets spin directions alternate between kills.
        /// </summary>
        private static int rotWay { get; set; } = 1;
        private int _rotWay = 1;
        protected GameObject throwObject { get; set; }
        protected Rigidbody throwRigidbody { get; set; }
        public override void Start()
        {
            _isHit = false;
            var pos = position;
            // Only the height is reset. The x and z position stay as they were set.
            pos.y = startPosition.y;
            position = pos;
            localRoation = new Vector3(-15, 0, 0);
            // Each mole creates its own throw body from the first prefab once, and hides it at
            // each start until a sniper hit.
            if (throwObject == null)
                throwObject = GameObject.Instantiate(moleBehaviour.thorowPrefabs[0]);
            // The rigidbody is fetched on each Start, and the body stays hidden until a Sniper
            // hit.
            throwRigidbody = throwObject.GetComponent<Rigidbody>();
            throwObject.SetActive(false);
            ChangeState(MoleState.Start);
        }
        private void ChangeState(MoleState moleState)
        {
            // LookAround, Up and Walk have no case, so they keep Perfect, Excellent and Good
            // respectively.
            currentState = moleState;
            switch (currentState)
            {
                case MoleState.Start:
                    timeZone = TimeZone.Perfect;
                    break;
                case MoleState.Run:
                    timeZone = TimeZone.Excellent;
                    break;
                case MoleState.Rest:
                    timeZone = TimeZone.Good;
                    break;
                case MoleState.Stop:
                    timeZone = TimeZone.Bad;
                    break;
                case MoleState.Dead:
                    // Switches the behaviour to its dead look.
                    moleBehaviour.SetType(MoleType.Dead);
                    break;
            }
        }
        public override void Update()
        {
            switch (currentState)
            {
                case MoleState.Start:
                    Vector3 pos = position;
                    // The mole rises at spawnSpeed until it reaches y = -0.5.
                    pos += Vector3.up * Time.deltaTime * spawnSpeed;
                    if (pos.y >= -0.5f)
                    {
                        pos.y = -0.5f;
                        // Look-around time example: level 2 and difficult 3 gives 6 + 0.75 = 6.75
                        // s.
                        float time = 0.125f * Settings.currentLevel * Settings.difficult;
                        time = 6f + time;
                        tickTime = Time.time + time;
                        ChangeState(MoleState.LookAround);
                    }
                    position = pos;
                    break;
                case MoleState.LookAround:
                    if (Time.time >= tickTime)
                    {
                        ChangeState(MoleState.Up);
                    }
                    break;
                case MoleState.Up:
                    Vector3 posUp = position;
                    posUp += Vector3.up * Time.deltaTime * spawnSpeed;
                    // The mole rises again to y = 0.5, then starts running.
                    if (posUp.y >= 0.5f)
                    {
                        posUp.y = 0.5f;
                        // Level 2 and difficult 3 gives a run time between 15 and 16.5 s. At level
                        // 0 it is exactly 15 s.
                        float runTime = 0.25f * Settings.currentLevel * Settings.difficult;
                        runTime += 15f;
                        runTime = Random.Range(15f, runTime);
                        tickTime = Time.time + runTime;
                        // The direction is flattened to the ground plane and normalised.
                        Vector3 upDirection = Random.insideUnitSphere;
                        upDirection.y = 0;
                        direction = upDirection.normalized;
                        ChangeState(MoleState.Run);
                    }
                    position = posUp;
                    break;
                case MoleState.Run:
                    // The mole turns toward its direction by at most 0.1 rad per frame and moves
                    // at 5 units per second.
                    moleBehaviour.transform.forward = Vector3.RotateTowards(moleBehaviour.transform.forward, direction, 0.1f, 0f);
                    moleBehaviour.position += direction * 5f * Time.deltaTime;
                    // Each frame has a 1-in-600 chance of picking a new heading, roughly once
                    // every 10 s at 60 fps.
                    if (Random.Range(0, 600) < 1)
                    {
                        Vector3 runDirection = Random.insideUnitSphere;
                        runDirection.y = 0;
                        direction = runDirection.normalized;
                    }
                    if (Time.time >= tickTime)
                    {
                        float restTime = 0.25f * Settings.currentLevel * Settings.difficult;
                        restTime += 15f;
                        restTime = Random.Range(15f, restTime);
                        tickTime = Time.time + restTime;
                        ChangeState(MoleState.Rest);
                    }
                    break;
                case MoleState.Rest:
                    if (Time.time >= tickTime)
                    {
                        // Walk time example: level 2 and difficult 3 gives 12 to 12.9 s. Walking
                        // is slower, at 3 units per second.
                        float walkTime = 0.15f * Settings.currentLevel * Settings.difficult;
                        walkTime += 12f;
                        walkTime = Random.Range(12f, walkTime);
                        tickTime = Time.time + walkTime;
                        Vector3 walkDirection = Random.insideUnitSphere;
                        walkDirection.y = 0;
                        direction = walkDirection.normalized;
                        ChangeState(MoleState.Walk);
                    }
                    break;
                case MoleState.Walk:
                    moleBehaviour.transform.forward = Vector3.RotateTowards(moleBehaviour.transform.forward, direction, 0.1f, 0f);
                    moleBehaviour.position += direction * 3f * Time.deltaTime;
                    // A 1-in-800 chance per frame of a new heading while walking.
                    if (Random.Range(0, 800) < 1)
                    {
                        Vector3 turnDirection = Random.insideUnitSphere;
                        turnDirection.y = 0;
                        direction = turnDirection.normalized;
                    }
                    if (Time.time >= tickTime)
                    {
                        // Stop has no exit, so the mole stays in place with TimeZone Bad until it
                        // is hit.
                        ChangeState(MoleState.Stop);
                    }
                    break;
                case MoleState.Dead:
                    Vector3 rotation = localRoation;
                    // The mole spins at 720 degrees per second in the direction chosen at Kill.
                    rotation.y += Time.deltaTime * 720f * _rotWay;
                    localRoation = rotation;

                    Vector3 deadPosition = this.position;
                    // The mole rises at half spawnSpeed while dying.
                    deadPosition += Vector3.up * Time.deltaTime * spawnSpeed * 0.5f;
                    if (Time.time >= tickTime)
                    {
                        EffectManager.GetEffectAtPoint("FX_Fight", deadPosition);
                        activation = false;
                    }
                    this.position = deadPosition;
                    break;
                case MoleState.Stop:
                    break;
            }
        }
    }
}
