/*
 * Holds per-effect data — a target GameObject, an origin vector, a motion-type string, a coroutine
 * and a sequence number — alongside two motion-name constants, with no behavior of its own.
 */
using System.Collections;
using UnityEngine;

namespace Util
{
    public class MEffBuffer
    {
        public const string MOTION_SCALEINOUT       =   "MOTION_SCALEINOUT";
        public const string MOTION_BIGGER           =   "MOTION_BIGGER";

        public GameObject tarObj;

        public Vector3 orgnVctr;

        public string motionTp       =   "";

    
        public IEnumerator coroutineFunc;

        public int seq;


    }
}
