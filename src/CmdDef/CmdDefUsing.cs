// Most callers name ALIGN_TYPE and CONVERSATION_STATE without the CmdDef qualifier.
global using CmdDef;
