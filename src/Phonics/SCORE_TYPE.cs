namespace Phonics
{
    /// <summary>
    /// Score type of a step, compared with CtgrStepData.score_tp (SCORETYPE_QUIZ,
    /// SCORETYPE_VOICERECORD, SCORETYPE_READONLY).
    /// </summary>
    public enum SCORE_TYPE
    {
        SCORE_TYPE_QUIZ = 1,
        SCORE_TYPE_VOICE = 2,
        SCORE_TYPE_BOARD = 3
    }
}
