namespace Phonics
{
    /// <summary>
    /// Button layout of PopupNotice: one OK button, YES and NO, or no button at all.
    /// </summary>
    public enum POPUPSTYLE
    {
        OK,
        YES_NO,
        DIM
    }
}
