/*
 * Checks the attached particle system every half second from each enable onward. Once neither it
 * nor its children are alive, it deactivates or destroys the whole object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        // Unity stops coroutines when the object is deactivated, so each re-enable begins a fresh
        // check loop.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();

        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!ps.IsAlive(true))
            {
                if (OnlyDeactivate)
                    gameObject.SetActive(false);
                else
                    GameObject.Destroy(gameObject);
                // Ends the loop so a deactivated object is not checked again.
                break;
            }
        }
    }
}
