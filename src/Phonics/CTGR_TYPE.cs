namespace Phonics
{
    /// <summary>
    /// Category number (ctgrNo) of each category colour set in CtgrClrMngr.
    /// </summary>
    public enum CTGR_TYPE
    {
        CTGRTP_STUDY = 1,
        CTGRTP_REMEMBER = 2,
        CTGRTP_CONVERSATION = 3,
        CTGRTP_READTALK = 4,
        CTGRTP_BRAXXXXXXXXXXXXXXXRY = 5
    }
}
