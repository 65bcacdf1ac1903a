namespace Phonics
{
    /// <summary>
    /// State of the sentence and conversation study managers.
    /// </summary>
    public enum GAME_STATE
    {
        READY_FOR_PLAY,
        DEMONSTRATION,
        PLAYQUIZ,
        READY_FOR_REWIND,
        PLAYREWIND,
        RESULT
    }
}
