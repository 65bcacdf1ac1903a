/*
 * Keeps one Pool per prefab name under this transform and forwards spawn, despawn, reserve and
 * flush calls to it. Every lookup uses a name, so a spawned object has to keep its prefab's name
 * for Despawn to find its pool. Calls that name an unregistered pool log an error or do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class PoolMgr : MonoBehaviour
    {
        Dictionary<string, Pool> poolContainer = new Dictionary<string, Pool>();

        public void Create()
        {

        }

        public void Delete()
        {

        }

        public bool IsRegisterPool(GameObject prefab)
        {
            if (poolContainer.ContainsKey(prefab.name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registration is keyed only by name, so a second prefab with the same name gets the
        /// existing pool, which holds the first prefab.
        /// </summary>
        public Pool RegisterPool(GameObject prefab)
        {
            Pool pool;
            if (poolContainer.TryGetValue(prefab.name, out pool))
            {
                return pool;
            }

            pool = new Pool(prefab, transform);
            poolContainer.Add(prefab.name, pool);
            return pool;
        }

        public Pool GetPool(string prefabName)
        {
            Pool pool;
            if (poolContainer.TryGetValue(prefabName, out pool))
            {
                return pool;
            }
            return null;
        }

        /// <summary>
        /// Gives the component of type T from the spawned object, or null when the object has no
        /// such component.
        /// </summary>
        public T Spawn<T>(string prefabName) where T : Component
        {
            var gameObject = Spawn(prefabName);
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// 꺼낸 객체를 받는 메서드
        /// </summary>
        public GameObject Spawn(string prefabName)
        {
            Pool pool;
            if (poolContainer.TryGetValue(prefabName, out pool))
            {
                return pool.Spawn();
            }

            Debug.LogError("Not registered pool called on PoolMgr.Spawn() : " + prefabName);
            return null;
        }

        /// <summary>
        /// 사운드 소리만을 가져오기 위한 메서드
        /// </summary>
        public GameObject SpawnSound(string prefabName, string audioClipName)
        {
            Pool pool;
            if (poolContainer.TryGetValue(prefabName, out pool))
            {
                return pool.SpawnSound(audioClipName);
            }

            Debug.LogError("Not registered pool called on PoolMgr.SpawnSound() : " + prefabName);
            return null;
        }

        /// <summary>
        /// 재활용 풀에 특정 객체를 반납하는 메서드
        /// </summary>
        public void Despawn(GameObject go)
        {
            // An object whose name matches no registered pool is left as it is, with no log
            // message.
            Pool pool;
            if (poolContainer.TryGetValue(go.name, out pool))
            {
                pool.Despawn(go);
            }
        }

        /// <summary>
        /// Requires RegisterPool to have been called first; otherwise it only logs an error.
        /// </summary>
        public void ReserveSpawn(GameObject prefab, int count)
        {
            Pool pool;
            if (poolContainer.TryGetValue(prefab.name, out pool))
            {
                pool.ReserveSpawn(count);
            }
            else
            {
                Debug.LogError("Not registered pool called on PoolMgr.ReserveSpawn() : " + prefab.name);
            }
        }

        public void Flush(string prefabName)
        {
            Pool pool;
            if (poolContainer.TryGetValue(prefabName, out pool))
            {
                pool.Flush();
            }
        }

        /// <summary>
        /// Destroys each pool's parent object, but the dictionary entries remain, so RegisterPool
        /// and GetPool still return those same Pool objects afterwards.
        /// </summary>
        public void ClearPool()
        {
            foreach (var pool in poolContainer)
            {
                pool.Value.ClearPool();
            }
        }
    }
}
