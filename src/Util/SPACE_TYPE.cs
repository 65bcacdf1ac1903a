namespace Util
{
    /// <summary>
    /// CameraShaker moves localPosition for LOCAL and position for WORLD.
    /// </summary>
    public enum SPACE_TYPE
    {
        LOCAL,
        WORLD
    }
}
