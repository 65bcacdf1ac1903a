namespace Phonics
{
    /// <summary>
    /// Key of each popup in PopupMngr, which maps it to its view class and prefab.
    /// </summary>
    public enum POPUPNAME
    {
        NOTICE,
        DOWNLOAD,
        READY,
        SETTING,
        MOLE_SETTING,
        STEP,
        STEPOPTION,
        RECORDRESULT,
        STUDYRESULT,
        CHRSELECT,
        DIM
    }
}
