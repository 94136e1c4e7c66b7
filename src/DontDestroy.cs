/*
 * Keeps the attached object alive across scene loads, starting from its Awake.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
