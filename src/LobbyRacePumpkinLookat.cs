using UnityEngine;

public class LobbyRacePumpkinLookat : MonoBehaviour {
    [SerializeField]
    Transform target;
	
	// Update is called once per frame
	void Update () {
        // Turns to face the target every frame, so a moving target is followed.
        transform.LookAt(target);
    }
}
