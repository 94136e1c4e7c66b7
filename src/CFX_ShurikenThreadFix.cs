using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    ParticleSystem[] systems;

    void OnEnable()
    {
        // The systems are gathered once per enable, so child systems added afterwards are not
        // paused or restarted.
        systems = GetComponentsInChildren<ParticleSystem>();

        // HACK: Disable emission by default, to prevent bursts being emitted due
        // to thread synchronization overhead. First burst is instead emitted
        // on next frame, in coroutine below.
        foreach (ParticleSystem ps in systems)
        {
            var em = ps.emission;
            em.enabled = false;
        }

        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        yield return null;

        foreach (ParticleSystem ps in systems)
        {
            var em = ps.emission;
            em.enabled = true;
            // Emission is switched back on before Play; passing true also restarts child systems.
            ps.Play(true);
        }
    }
}
