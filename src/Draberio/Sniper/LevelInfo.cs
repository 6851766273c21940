namespace Draberio.Sniper
{
    /// <summary>
    /// One saved sniper level: opened, cleared and the lives left at the clear.
    /// </summary>
    public struct LevelInfo
    {
        public int index;
        public bool opened;
        public bool cleared;
        public int clearedDifficult;
    }
}
