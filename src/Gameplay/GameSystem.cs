/*
 * Base class for a game mode. It holds references to the manager, camera, display, and the hole
 * and mole banks. It also keeps three counters that limit how many spawn routines may run.
 * Subclasses supply setup, start, per-frame update, hole addition and teardown.
 */
using UnityEngine;

namespace Gameplay
{
    public abstract class GameSystem
    {
        protected GameManager gameManager
        {
            get; set;
        } = null;

        protected CameraControl cameraControl
        {
            get; set;
        }

        protected DisplayManager displayManager
        {
            get; set;
        }

        protected HoleBank holeBank
        {
            get; set;
        }

        protected MoleBank moleBank
        {
            get; set;
        }

        public HoleBehaviour[] GetHoles()
        {
            return holeBank.GetHoles();
        }

        protected int activeCount
        {
            get;
            set;
        }

        protected int currentCount
        {
            get;
            set;
        }

        protected int routineCount
        {
            get;
            set;
        } = 1;

        public abstract void Initiate(GameManager gameManager);

        public abstract void Start(int activeCount);

        public abstract void StartShow();

        public abstract void Update();

        public abstract void AddHole();

        /// <summary>
        /// Raises the allowed routine count by one, caps it at activeCount and copies it to
        /// currentCount. With activeCount 3, routineCount goes 1, 2, 3, 3.
        /// </summary>
        public virtual void AddRoutine(int count)
        {
            routineCount++;
            if(routineCount > activeCount)
            {
                routineCount = activeCount;
            }
            currentCount = routineCount;
        }

        public abstract void Destroy();
    }
}
