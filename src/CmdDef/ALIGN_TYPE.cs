namespace CmdDef
{
    /// <summary>
    /// Horizontal alignment of a line of word blocks (BaseCnttMngr.GetLeftMarginOfAlign).
    /// </summary>
    public enum ALIGN_TYPE
    {
        LEFT,
        CENTER,
        RIGHT
    }
}
