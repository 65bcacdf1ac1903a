/*
 * Abstract contract every table registered with TableMgr meets: Load from text, and Unload.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{
    public abstract class TableBase
    {
        public abstract bool Load(string data);
        public abstract void Unload();
    }
}
