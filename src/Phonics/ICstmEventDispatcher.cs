namespace Phonics
{
    /// <summary>
    /// Marks the scene managers that take part in EventMngr events. Nothing is called through it.
    /// </summary>
    public interface ICstmEventDispatcher
    {
    }
}
