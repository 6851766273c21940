namespace Draberio.Normal
{
    /// <summary>
    /// One saved normal level: open or not, the best lives per difficulty (-1 = locked) and the
    /// difficulty of the last new best.
    /// </summary>
    public struct LevelInfo
    {
        public int index;
        public bool isOpen;
        public int easy;
        public int normal;
        public int hard;
        public int hell;
        public int cleared;
    }
}
