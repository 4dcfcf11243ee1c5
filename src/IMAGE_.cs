namespace Rankings
{
    /// <summary>
    /// 順位上昇下落
    /// </summary>
    public enum IMAGE_ : uint { SAME, UP, DOWN, TOP };
}
