namespace Phonics
{
    /// <summary>
    /// A sentence item whose height the sentence list reads to lay out and scroll.
    /// </summary>
    public interface ICsSntncItm
    {
        float GetItemHeight();
    }
}
