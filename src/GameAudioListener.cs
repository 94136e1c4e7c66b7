/*
 * Attaches the scene's AudioListener to its own object, which follows the car. When a CAR_INIT
 * event arrives, it starts copying the car's position to the listener about ten times per second
 * until the car is gone.
 */
using UnityEngine;

public class GameAudioListener : MonoBehaviour
{
    /// <summary>
    /// A second call only logs an error. Creation still goes ahead, and instance then refers to the
    /// new object.
    /// </summary>
    public static void Create()
    {
        if (null != instance)
        {
            Debug.LogError(string.Format("{0} is already created", instance.name));
        }

        instance = new GameObject().AddComponent<GameAudioListener>();
        instance.name = "GameAudioListener";
    }

    private void Awake()
    {
        gameObject.AddComponent<AudioListener>();
        AddListeners();
    }

    private void OnDestroy()
    {
        RemoveListeners();
        instance = null;
    }

    private void AddListeners()
    {
        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.CAR_INIT, OnInitCharacter);
    }

    private void RemoveListeners()
    {
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EGameEvent>(SolvonorEventType.CAR_INIT, OnInitCharacter);
        }
    }

    /// <summary>
    /// Position updates are spaced 0.1 s apart rather than every frame. The loop ends once the
    /// target is null or destroyed.
    /// </summary>
    private System.Collections.IEnumerator TrackTarget()
    {
        while (true)
        {
            if (null == target)
            {
                break;
            }

            transform.position = target.position;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Each CAR_INIT event retargets the listener and starts another tracking loop.
    /// </summary>
    private void OnInitCharacter(EGameEvent _e)
    {
        target = _e.carActor.transform;
        StartCoroutine(TrackTarget());
    }

    private static GameAudioListener instance = null;

    private Transform target;
}
