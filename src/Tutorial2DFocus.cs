/*
 * Keeps this object on top of a tagged target, finding the target by tag on enable and copying its
 * world position every frame.
 */
using UnityEngine;

public class Tutorial2DFocus : MonoBehaviour {

    [SerializeField]
    private string targetTag = string.Empty;

    private GameObject target;

    private void OnEnable() {
        // The lookup runs only while no target is cached.
        if(null == target) {
            target = GameObject.FindGameObjectWithTag(targetTag);
        }
    }

    private void Update() {
        if(null != target){
            this.transform.position = target.transform.position;
        }
    }
}
