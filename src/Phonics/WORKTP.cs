namespace Phonics
{
    /// <summary>
    /// Study work type, as StudyInfo.WORKTYPE_CLASSWORK and WORKTYPE_FREEWORK.
    /// </summary>
    public enum WORKTP
    {
        DEFAULT = 1,
        PERFECT = 3
    }
}
