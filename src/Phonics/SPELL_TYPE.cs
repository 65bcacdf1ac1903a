namespace Phonics
{
    /// <summary>
    /// Kind of one letter, as Quiz.CheckSpellType sorts it.
    /// </summary>
    public enum SPELL_TYPE
    {
        SPELLTP_CONSONANT,
        SPELLTP_CONSONANT_SPCL,
        SPELLTP_VOWEL,
        SPELLTP_NUMBER,
        SPELLTP_ETC
    }
}
