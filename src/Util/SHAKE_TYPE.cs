namespace Util
{
    /// <summary>
    /// Stored by CameraShaker only; nothing reads it.
    /// </summary>
    public enum SHAKE_TYPE
    {
        POSITION
    }
}
