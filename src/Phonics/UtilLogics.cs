using UnityEngine;
using Util;

namespace Phonics
{
    /// <summary>
    /// Scene helper for UI objects. As a BaseSingleton it must sit on an object of the scene that
    /// uses it.
    /// </summary>
    public class UtilLogics : BaseSingleton<UtilLogics>
    {
        /// <summary>
        /// Clones s_prefab under s_parent. With s_isResetTransform the clone sits at the parent's
        /// origin at unit scale.
        /// </summary>
        public GameObject CreateUIGameObject(GameObject s_prefab, Transform s_parent, bool s_isResetTransform)
        {
            GameObject t_obj = Instantiate(s_prefab);
            t_obj.transform.SetParent(s_parent);
            if (s_isResetTransform)
            {
                t_obj.transform.localPosition = Vector3.zero;
                t_obj.transform.localScale = Vector3.one;
            }
            return t_obj;
        }

        public void DestroyGameObject(GameObject s_obj)
        {
            Destroy(s_obj);
        }
    }
}
