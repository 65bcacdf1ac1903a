namespace Util
{
    /// <summary>
    /// Scaling mode of ImageFitter.
    /// </summary>
    public enum FITTYPE
    {
        FIT_BORDER,
        FIXSCALE_INNER,
        FIXSCALE_OUTER,
        NOSCALE,
        FIXSCALE_INNER_NO_ENLARGE
    }
}
