using UnityEngine;

/// <summary>
/// Has no behaviour; Start and Update are both empty.
/// </summary>
public class StepPopupManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    void Update()
    {

    }
}
