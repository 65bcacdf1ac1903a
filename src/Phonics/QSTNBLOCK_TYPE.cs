namespace Phonics
{
    /// <summary>
    /// Kind of one word block made by Quiz.MakeQuestionList. NORM and HINT are the names
    /// CsBlockItm.SetWordColor uses for NORMAL and ACCENT, so they share their values.
    /// </summary>
    public enum QSTNBLOCK_TYPE
    {
        NORMAL = 0,
        ACCENT = 1,
        BLANK = 2,
        SPACE = 3,
        NEWLINE = 4,
        NORM = NORMAL,
        HINT = ACCENT
    }
}
