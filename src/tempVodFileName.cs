/*
 * Holds one shared static string, empty until some code assigns it.
 */
using UnityEngine;

public class tempVodFileName : MonoBehaviour
{
    public static string tempVodName = "";
}
