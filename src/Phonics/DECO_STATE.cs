namespace Phonics
{
    /// <summary>
    /// Decoration of a sentence item: none, the normal one or the drill one.
    /// </summary>
    public enum DECO_STATE
    {
        DECO_STATE_NONE,
        DECO_STATE_NORMAL,
        DECO_STATE_DRILL
    }
}
