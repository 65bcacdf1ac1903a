namespace Phonics
{
    /// <summary>
    /// Word type passed straight to an int parameter of CsBlockItm.SetWord, hence consts and not
    /// an enum. FRONT is CsBlockItm.WORDTYPE_SNTNC.
    /// </summary>
    public static class WORD_VIEW_TYPE
    {
        public const int FRONT = 1;
    }
}
