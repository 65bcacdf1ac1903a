/*
 * Gives each MonoBehaviour subclass a static instance accessor. Awake caches the component, and
 * the getter searches the scene with FindObjectOfType when nothing is cached yet.
 */
using UnityEngine;

namespace Util
{
	public class BaseSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		public static T instance{
			get{
			    T _ret = _instance;
				if(ReferenceEquals(_ret, null)) {
					_ret = GetInstanceObject();
				}
				return _ret;
			}
		}

		private void Awake() {
			_instance = this as T;
		}

		private static T GetInstanceObject() {
			_instance = FindObjectOfType<T>().GetComponent<T>();
		    return _instance;
		}
	}
}
