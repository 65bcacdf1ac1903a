/*
 * Keeps an object pool for one prefab. Inactive objects wait in a list under a dedicated parent.
 * Spawn reuses the first waiting object or makes a new one, and Despawn parks an object again. The
 * OnSpawn and OnDespawn messages let components on the object reset themselves. SpawnSound reuses
 * only an object whose AudioSource clip matches the requested name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class Pool
    {
        private const string ON_SPAWN = "OnSpawn";
        private const string ON_DESPAWN = "OnDespawn";

        private Transform objectParent;
        private GameObject prefab;

        private List<GameObject> objectContainer = new List<GameObject>();

        /// <summary>
        /// Making this constructor private forces callers to supply a prefab and a manager
        /// transform.
        /// </summary>
        private Pool() { }

        public Pool(GameObject prefab, Transform poolManagerTransform)
        {
            this.prefab = prefab;

            // Parked objects are grouped under "<prefab name>PoolParent", which is placed beneath
            // the manager's transform.
            var parent = new GameObject(prefab.name + "PoolParent");
            parent.transform.SetParent(poolManagerTransform);

            objectParent = parent.transform;
        }

        public void ClearPool()
        {
            // Destroys the parent and every object parked under it. Objects that are spawned out
            // are not under this parent, so they are left alone.
            GameObject.DestroyImmediate(objectParent.gameObject);
        }

        /// <summary>
        /// Pool에서 prefab을 꺼내거나 없으면 새로 생성해서 반환한다.
        /// </summary>
        public GameObject Spawn()
        {
            if (objectContainer.Count > 0)
            {
                // Takes objects from the front of the list; RemoveAt(0) shifts the rest down.
                var go = objectContainer[0];
                objectContainer.RemoveAt(0);

                // Detaches the object to the scene root so it no longer sits under the pool
                // parent.
                go.transform.SetParent(null);
                go.SetActive(true);

                go.SendMessage(ON_SPAWN, SendMessageOptions.DontRequireReceiver);

                return go;
            }

            var gameObject = (GameObject)GameObject.Instantiate(prefab);
            // Setting the name to the prefab name, without the "(Clone)" suffix, lets
            // PoolMgr.Despawn find this pool by the object's name.
            gameObject.name = prefab.name;
            gameObject.SendMessage(ON_SPAWN, SendMessageOptions.DontRequireReceiver);

            return gameObject;
        }

        public GameObject SpawnSound(string audioClipName)
        {
            if (objectContainer.Count > 0)
            {
                // Scans for a parked object whose AudioSource clip has the requested name, and
                // logs and skips objects without an AudioSource. When nothing matches, a new
                // instance is made even though other objects are parked.
                for(int i=0; i<objectContainer.Count; i++)
                {
                    var go = objectContainer[i];
                    AudioSource audioSource = go.GetComponent<AudioSource>();
                    if (audioSource == null)
                    {
                        UnityEngine.Debug.LogError("Not registered pool called on Pool.SpawnSound() : " + audioClipName);
                        continue;
                    }

                    // 오디오 소스에 들어 있는 오디오 클립의 이름이 매개변수로 받은 오디오 이름과 같은지 확인
                    // 동시에 같은 소리를 플레이 해야 할 때 이펙트가 겹치면 팡팡 하니 들리지 않는 문제 해결 중
                    if (audioSource.clip.name.Equals(audioClipName))
                    {
                        objectContainer.RemoveAt(i);

                        go.transform.SetParent(null);
                        go.SetActive(true);

                        go.SendMessage(ON_SPAWN, SendMessageOptions.DontRequireReceiver);

                        return go;
                    }
                }
            }

            var spawnedObject = (GameObject)GameObject.Instantiate(prefab);
            spawnedObject.name = prefab.name;
            spawnedObject.SendMessage(ON_SPAWN, SendMessageOptions.DontRequireReceiver);

            return spawnedObject;
        }

        public void ReserveSpawn(int count)
        {
            // Tops the pool up to count. For example, count 5 with 2 parked objects creates 3
            // more, and a count of 2 or less creates none.
            var needSpawnCount = count - objectContainer.Count;
            if (needSpawnCount <= 0)
            {
                return;
            }

            for (int i = 0; i < needSpawnCount; ++i)
            {
                var gameObject = (GameObject)GameObject.Instantiate(prefab);
                gameObject.name = prefab.name;

                // Reserved objects are parked inactive, just as despawned objects are.
                gameObject.SetActive(false);
                gameObject.transform.SetParent(objectParent);

                objectContainer.Add(gameObject);
            }
        }

        public void Despawn(GameObject go)
        {
            // No duplicate check is made, so despawning the same object twice adds it to the list
            // twice.
            objectContainer.Add(go);

            go.SendMessage(ON_DESPAWN, SendMessageOptions.DontRequireReceiver);

            // OnDespawn is sent before the object is reparented and deactivated.
            go.transform.SetParent(objectParent);
            go.SetActive(false);
        }

        public void Flush()
        {
            // Only parked objects are destroyed; objects that are spawned out keep existing.
            foreach (var gameObject in objectContainer)
            {
                GameObject.DestroyImmediate(gameObject);
            }
            objectContainer.Clear();
        }
    }
}
