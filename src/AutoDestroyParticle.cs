/*
 * Destroys its own GameObject once its particle system stops being alive.
 */
using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour
{
    void Update()
    {
        if (!this.GetComponent<ParticleSystem>().IsAlive())
        {
            Destroy(this.gameObject);
        }
    }
}
