namespace CmdDef
{
    /// <summary>
    /// Which box of the conversation header is lit: none, record, rewind one or rewind all.
    /// </summary>
    public enum CONVERSATION_STATE
    {
        ACTIVESTT_NONE,
        ACTIVESTT_RECORD_ONE,
        ACTIVESTT_REWIND_ONE,
        ACTIVESTT_REWIND_ALL
    }
}
