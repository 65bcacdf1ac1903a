/*
 * Lazily created singleton that caches prefabs loaded from Resources by path and hands out
 * instantiated copies. PreLoadPrepab fills the cache. The LoadResouce overloads check the cache
 * first and fall back to PreLoadPrepab, and each successful call returns a fresh instance while
 * the cached prefab stays untouched. LoadText reads a text asset directly on every call, without
 * caching.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// @brief  Class For Manage Resources (Inherit from MonoBehaviour)
    /// </summary>
    public class ResourceManager : MonoBehaviour
    {
        // class public variables
        public static ResourceManager Instance
        {
            get
            {
                // If no instance is set but an object named "ResourceManager" already exists, the
                // getter logs an error and returns null instead of creating a second one, so
                // callers must handle null.
                if (_instance == null)
                {
                    if (GameObject.Find("ResourceManager") != null)
                    {
                        Debug.LogError("Can create ResourceManager GameObject cause already exist");
                        return null;
                    }

                    GameObject go = new GameObject("ResourceManager");
                    _instance = go.AddComponent<ResourceManager>();
                    // The object survives scene loads, so the prefab cache lasts for the whole
                    // session.
                    DontDestroyOnLoad(go);
                }

                return _instance;
            }
        }

        // singleton instance
        private static ResourceManager _instance = null;

        // public functions
        public bool PreLoadPrepab(string pathAndFileName)
        {
            GameObject prefab;
            if (_prefabContainer.TryGetValue(pathAndFileName, out prefab))
            {
                return true;
            }

            prefab = (GameObject)Resources.Load(pathAndFileName);

            // Failed loads are not cached, so a missing path is retried from Resources on every
            // call.
            if (prefab == null)
            {
                Debug.Log("Fail to load of prefab : " + pathAndFileName);
                return false;
            }

            _prefabContainer.Add(pathAndFileName, prefab);
            return true;
        }

        public GameObject LoadResouce(string pathAndFileName)
        {
            GameObject prefab;
            if (_prefabContainer.TryGetValue(pathAndFileName, out prefab) == false)
            {
                if (PreLoadPrepab(pathAndFileName) == false)
                {
                    return null;
                }

                // PreLoadPrepab has just added the entry, so this lookup fills prefab.
                _prefabContainer.TryGetValue(pathAndFileName, out prefab);
            }

            return Instantiate(prefab);
        }

        public T LoadResouce<T>(string pathAndFileName, Transform parent = null)
        {
            GameObject prefab;
            if (_prefabContainer.TryGetValue(pathAndFileName, out prefab) == false)
            {
                if (PreLoadPrepab(pathAndFileName) == false)
                {
                    return default(T);
                }

                _prefabContainer.TryGetValue(pathAndFileName, out prefab);
            }

            GameObject go = Instantiate(prefab);
            T component = go.GetComponent<T>();

            // If the prefab lacks T, the clone is destroyed at once and default(T) is returned, so
            // nothing is left in the scene.
            if (component == null)
            {
                Debug.Log("Not exist Component of prefab : " + prefab.name);
                DestroyImmediate(go);
                return default(T);
            }

            if (parent != null)
            {
                Transform trans = go.transform;
                // SetParent keeps the world position; the local position and scale are then reset
                // so the instance sits at the parent's origin at unit scale, while its rotation is
                // left unchanged.
                trans.SetParent(parent);

                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
            }

            return component;
        }

        public string LoadText(string pathAndFileName)
        {
            TextAsset textAssetData = Resources.Load<TextAsset>(pathAndFileName);

            if (textAssetData == null)
            {
                Debug.LogError("Fail to load text asset : " + pathAndFileName);
                // Returns an empty string, not null, when the asset cannot be loaded.
                return string.Empty;
            }

            return textAssetData.text;
        }

        // private variables
        private Dictionary<string, GameObject> _prefabContainer = new Dictionary<string, GameObject>();
    }
}
