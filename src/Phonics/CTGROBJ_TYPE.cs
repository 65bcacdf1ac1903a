namespace Phonics
{
    /// <summary>
    /// Kind of object CtgrClrMngr.InitCatagoryColor paints with the category colours.
    /// </summary>
    public enum CTGROBJ_TYPE
    {
        OBJTP_BACKGROUND,
        OBJTP_HEADER_BG,
        OBJTP_POPUP_STDRSLTVW,
        OBJTP_WORDITEM_READY,
        OBJTP_WORDITEM_DONE,
        OBJTP_OBJCTVSTUDY_ANSWRBTN_BG,
        OBJTP_OBJCTVSTUDY_OBJANSWR_BG,
        OBJTP_BLCKTCHSTUDY_BLOCKITM_BG,
        OBJTP_SNTNCSTUDY_SNTNCITM_BG,
        OBJTP_SENTENCEITEM
    }
}
