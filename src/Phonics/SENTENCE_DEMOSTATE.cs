namespace Phonics
{
    /// <summary>
    /// Demonstration mode of the sentence study. NORMAL is the name SntncstudyHeader uses for
    /// SENTENCESTUDY_DEMONSTRATION_NORMAL, and 0 is the default of the manager field.
    /// </summary>
    public enum SENTENCE_DEMOSTATE
    {
        SENTENCESTUDY_DEMONSTRATION_NORMAL = 0,
        SENTENCESTUDY_DEMONSTRATION_DRILL = 1,
        NORMAL = SENTENCESTUDY_DEMONSTRATION_NORMAL
    }
}
