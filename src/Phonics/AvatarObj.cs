using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Holds an avatar object and its Animator for other scripts to use. Start and Update are
    /// empty.
    /// </summary>
    public class AvatarObj : MonoBehaviour
    {
        public GameObject avatar;
        public Animator anim;

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
