/*
 * Declares a MonoBehaviour that has no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class SpeechRecognition : MonoBehaviour
    {
    }
}
