/*
 * Destroys its own GameObject on the first frame its ParticleSystem is not playing.
 */
using UnityEngine;

public class AutoDestroyEff : MonoBehaviour
{
    ParticleSystem particle;

    void Start()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (!particle.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
