/*
 * Runs the sniper game mode on a GameManager. Initiate must come first to grab the camera,
 * display, joypad and sniper weapon; Start then builds the hole and mole banks, and StartShow
 * launches one spawning coroutine per active hole. Each coroutine waits until its index is below
 * currentCount, pops a mole of random type from a hole, and returns the hole once the mole
 * deactivates. Update sways the camera joint and turns the camera from joypad input.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay.Snipe
{
    public class GameControl : GameSystem
    {
        JoypadControl joypadControl
        {
            get; set;
        }

        public override void Initiate(GameManager gameManager)
        {
            this.gameManager = gameManager;
            cameraControl = gameManager.cameraControl;
            displayManager = DisplayManager.instance;

            joypadControl = JoypadControl.instance;

            WeaponSystem.Initiate(Resources.Load("Bullet_Sniper") as GameObject);
            WeaponManager.instance.InitiateSniper();
        }

        public override void Start(int activeCount)
        {
            holeBank = new HoleBank(gameManager.holePrefab);
            this.activeCount = activeCount;
            holeBank.ActivateHoles(activeCount);

            moleBank = new MoleBank(gameManager.molePrefab);
        }

        public override void AddHole()
        {
            holeBank.ActivateHole();
            activeCount++;
        }

        public override void StartShow()
        {
            // Harder settings run more routines. Difficulty 2 at level 3 gives 2 + 2*4*0.125 = 3,
            // so routineCount goes from 1 to 4, and this sum is not capped at activeCount.
            float offset = 2f + Settings.difficult * (Settings.currentLevel + 1) * 0.125f;
            routineCount += Mathf.FloorToInt(offset);
            currentCount = routineCount;

            for (int i = 0; i < activeCount; i++)
            {
                gameManager.StartCoroutine(GameRoutine(i));
            }
        }

        IEnumerator GameRoutine(int index)
        {
            while (!GameInfo.isGameover)
            {
                // A routine whose index is at or beyond currentCount idles here until AddRoutine
                // raises the count.
                yield return new WaitWhile(() => index > (currentCount - 1));
                // The delay is random between 1 and 3 + difficulty*level*0.125 seconds, so 1 to 4
                // s at difficulty 2, level 4.
                yield return new WaitForSeconds(Random.Range(1.0f, (Settings.difficult * Settings.currentLevel * 0.125f) + 3.0f));
                HoleBehaviour holeBehaviour_ = holeBank.GetHole();
                MoleBehaviour moleControl_ = moleBank.DequeueMoleAtPoint(holeBehaviour_.position, MoleType.Normal, false);

                moleControl_.isFeverMole = GameInfo.isFever;

                // Integer Range excludes 100, so the hat chance is (6 + difficulty)%, for example
                // 8% at difficulty 2.
                if (UnityEngine.Random.Range(0, 100) <= (5 + Settings.difficult))
                {
                    moleControl_.isHat = true;
                }

                int pValue = UnityEngine.Random.Range(0, 100);
                // A pValue at or below 25 - 2*difficulty picks a special mole: k 0-5 gives Doctor
                // with a hat, 6-30 Radio, 31-60 Funk, and anything else Pickaxe. A pValue up to 75
                // picks Normal or Cheak by parity, and the rest are Sunglass.
                int ranValue = 25 - (Settings.difficult * 2);
                if (pValue <= ranValue)
                {
                    int k = Random.Range(0, 100);
                    if (k <= 5)
                    {
                        moleControl_.isHat = true;
                        moleControl_.SetType(MoleType.Doctor);
                    }
                    else if (k <= 30)
                        moleControl_.SetType(MoleType.Radio);
                    else if (k <= 60)
                        moleControl_.SetType(MoleType.Funk);
                    else
                        moleControl_.SetType(MoleType.Pickaxe);
                }
                else if (pValue <= 75)
                {
                    if (pValue % 2 != 0)
                        moleControl_.SetType(MoleType.Normal);
                    else
                        moleControl_.SetType(MoleType.Cheak);
                }
                else
                {
                    moleControl_.SetType(MoleType.Sunglass);
                }
                // The hole goes back to the bank only after this routine's mole deactivates.
                yield return new WaitWhile(() => moleControl_.activation);
                holeBank.BackToBank(holeBehaviour_);
            }
        }

        float elapedTime
        {
            get;
            set;
        }

        public override void Update()
        {
            JointUpdate();
            CameraUpdate();
        }

        private void JointUpdate()
        {
            Vector3 cameraRotation = cameraControl.jointNode.localRotation.eulerAngles;
            if (joypadControl.pressed)
            {
                // Holding the joypad slows the sway phase to 0.1 per second, against 0.66 when
                // released. The x angle swings within ±0.3 degrees.
                elapedTime += 0.1f * Time.deltaTime;
            }
            else
            {
                elapedTime += 0.66f * Time.deltaTime;
            }
            float verticalValue = 0.3f * Mathf.Sin(elapedTime);
            cameraRotation.x = verticalValue;
            cameraControl.jointNode.localEulerAngles = cameraRotation;
        }

        private void CameraUpdate()
        {
            Vector3 cameraRotation = cameraControl.cameraNode.localEulerAngles;
            Vector3 inputValue = joypadControl.value;
            // Stick deflection above 0.8 turns the camera at 6 degrees per unit of input per
            // second, otherwise 2. Vertical input is inverted for pitch.
            int power = (inputValue.magnitude > 0.8f) ? 6 : 2;
            cameraRotation.x += -inputValue.y * power * Time.deltaTime;
            cameraRotation.y += inputValue.x * power * Time.deltaTime;
            cameraControl.cameraNode.localEulerAngles = cameraRotation;
        }

        public override void Destroy()
        {
            // Do nothing
        }
    }
}
