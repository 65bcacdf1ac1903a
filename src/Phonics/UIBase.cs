using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Base of the popup item views. Show activates the item; Create, Delete and Stop do nothing
    /// unless a subclass overrides them.
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        public virtual void Create()
        {
        }

        public virtual void Delete()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Stop()
        {
        }
    }
}
