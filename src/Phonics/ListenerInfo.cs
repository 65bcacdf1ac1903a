/*
 * Declares a serializable UnityEvent that carries an int, and a serializable holder for int
 * callbacks, int events and a popup reference.
 */
using UnityEngine.Events;
using System;

namespace Phonics
{
    [System.Serializable]
    public class MyIntEvent : UnityEvent<int> {}

    [Serializable]
    public class ListenerInfo
    {
        public UnityAction<int> outterListener;
        public UnityAction<int> innerAction;
        public ICstmPopup refPopVw;

        public UnityAction<int> postOutterListener;
        public MyIntEvent outterEvent;
        public MyIntEvent postOutterEvent;
    }
}
