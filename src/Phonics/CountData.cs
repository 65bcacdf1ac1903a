using UnityEngine;
using UnityEngine.UI;
namespace Phonics
{
    /// <summary>
    /// Both Unity callbacks are empty, so the component has no effect.
    /// </summary>
    public class CountData : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
