namespace Util
{
    /// <summary>
    /// CameraShaker shakes all targets together (WITH) or each one alone along x (ALONE).
    /// </summary>
    public enum GROUP_TYPE
    {
        WITH,
        ALONE
    }
}
