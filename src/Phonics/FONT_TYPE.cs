namespace Phonics
{
    /// <summary>
    /// Word type handed to CsBlockItm.SetWord: 1 is its WORDTYPE_SNTNC, 2 its WORDTYPE_SPELL.
    /// </summary>
    public enum FONT_TYPE
    {
        QSTN = 1,
        ANSWR = 2
    }
}
