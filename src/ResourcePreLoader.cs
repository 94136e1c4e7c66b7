/*
 * Spawns one copy of each distinct child found under the given track roots, plus the effects
 * GameFX instantiates, at the stage position. It shows them to a dedicated load camera for about
 * one second, then hides them and calls the supplied callback. Load wraps each spawned object in a
 * ResourceInfo and starts Load_Coroutine. The coroutine calls Enable on every wrapper, waits,
 * calls Disable on each, then invokes onEnd. Each wrapper records at construction which children
 * to activate and which particles and animations to play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourcePreLoader : MonoBehaviour {
    static ResourcePreLoader instance = null;

    [SerializeField] private Camera loadCam;
    [SerializeField] private Transform stage;

    private List<ResourceInfo> resourceInfos = new List<ResourceInfo> ();
    private List<CarGhost> ghosts = new List<CarGhost> ();
    private Action onEnd = () => { };
    Dictionary<int, List<GameObject>> originLayers =
        new Dictionary<int, List<GameObject>> ();
    Dictionary<Camera, float> camInfos = new Dictionary<Camera, float> ();

    /// <summary>
    /// Returns whichever instance ran Awake last, or null before any has.
    /// </summary>
    public static ResourcePreLoader Get () {
        return instance;
    }

    /// <summary>
    /// Each call appends to resourceInfos without clearing it, so a later call also shows again the
    /// objects spawned by earlier calls.
    /// </summary>
    public void Load (List<GameObject> _targetRoots, Action _onEnd) {
        this.onEnd = _onEnd;

        Vector3 _pos = this.stage.position;

        for (int i = 0; i < _targetRoots.Count; i++) {
            List<string> checkList = new List<string> ();

            for (int j = _targetRoots[i].transform.childCount, index = 0; index < j; index++) {
                Transform _child = _targetRoots[i].transform.GetChild (index);

                // Start and end sign children are skipped, so they are never spawned here.
                if ("P_Sign_00_StartPoint" == _child.name ||
                    "P_Sign_00_EndPoint" == _child.name ||
                    "P_Sign_00_EndPoint_R" == _child.name) {
                    continue;
                }

                // Deduplicates by name. For example, children named A, B, A give checkList [A, B],
                // so one copy of each prefab is built however often it appears.
                if (-1 == checkList.FindIndex (_e => _e == _child.name)) {
                    checkList.Add (_child.name);
                }
            }

            for (int j = 0; j < checkList.Count; j++) {
                GameObject temp = BuilderUtil.CreateBlock (checkList[j], stage,
                    PrefabUtil.GetStagePrefabPath (checkList[j]), _pos, Vector3.zero);

                // A block that could not be created comes back null and gets no wrapper.
                if (null == temp) {
                    continue;
                }

                this.resourceInfos.Add (new ResourceInfo (temp,
                    this.stage));
            }
        }

        // FindObjectOfType returns null when the scene has no GameFX, and the Instantiate call on
        // it would then throw.
        GameFX gameFX = FindObjectOfType<GameFX> ();
        List<GameObject> gameFXes = gameFX.Instantiate ();

        for (int i = 0; i < gameFXes.Count; i++) {
            // Effects without an AutoRecycleAfterSecond component are wrapped unchanged.
            AutoRecycleAfterSecond temp = gameFXes[i].GetComponent<AutoRecycleAfterSecond> ();
            if (null != temp) {
                temp.enabled = false;
            }

            this.resourceInfos.Add (new ResourceInfo (gameFXes[i],
                this.stage));
        }

        StartCoroutine (Load_Coroutine ());
    }

    void Awake () {
        instance = this;
        // The load camera stays hidden except while Load_Coroutine runs.
        loadCam.gameObject.SetActive (false);
    }

    /// <summary>
    /// Add throws on a key already present, so calling this again without clearing camInfos fails
    /// for cameras recorded before.
    /// </summary>
    void SaveCamInfos () {
        Camera[] temp = FindObjectsOfType<Camera> ();
        for (int i = 0; i < temp.Length; i++) {
            this.camInfos.Add (temp[i], temp[i].depth);
        }
    }

    void RestoreCamInfos () {
        foreach (KeyValuePair<Camera, float> pair in this.camInfos) {
            pair.Key.depth = pair.Value;
        }
    }

    /// <summary>
    /// Groups the pool's direct children by layer so RestoreObjectPoolInfo can set each one back.
    /// </summary>
    void SaveObjectPoolInfoForRestore () {
        Transform tf = ObjectPool.instance.transform;
        for (int i = tf.childCount, index = 0; index < i; index++) {
            GameObject child = tf.GetChild (index).gameObject;

            if (false == this.originLayers.ContainsKey (child.layer)) {
                this.originLayers[child.layer] = new List<GameObject> ();
            }
            this.originLayers[child.layer].Add (child);
        }
        this.originLayers[tf.gameObject.layer].Add (tf.gameObject);
    }

    /// <summary>
    /// Detaches the pool to the scene root and zeroes its position. It then reapplies each saved
    /// layer through SetLayer and clears the record so the next save starts empty.
    /// </summary>
    void RestoreObjectPoolInfo () {
        Transform tf = ObjectPool.instance.transform;
        tf.parent = null;
        tf.localPosition = Vector3.zero;

        foreach (KeyValuePair<int, List<GameObject>> pair in this.originLayers) {
            List<GameObject> list = pair.Value;
            for (int i = 0; i < list.Count; i++) {
                list[i].SetLayer (pair.Key);
            }
        }
        this.originLayers.Clear ();
    }

    IEnumerator Load_Coroutine () {
        loadCam.gameObject.SetActive (true);

        for (int i = 0; i < this.resourceInfos.Count; i++) {
            resourceInfos[i].Enable ();
        }

        for (int i = 0; i < ghosts.Count; i++) {
            ghosts[i].SetAlpha (0.1f);
        }

        // Waits one frame, then one second of scaled time, while the load camera renders the
        // activated objects.
        yield return null;
        yield return new WaitForSeconds (1);

        loadCam.gameObject.SetActive (false);

        // Disable deactivates only each wrapper's root, so the children switched on by Enable stay
        // active beneath it.
        for (int i = 0; i < this.resourceInfos.Count; i++) {
            resourceInfos[i].Disable ();
        }
        this.onEnd ();
    }

    /// <summary>
    /// Snapshot, taken at construction, of which parts of a spawned object to switch on during
    /// preload.
    /// </summary>
    private class ResourceInfo {
        private GameObject target;
        private Transform stage;

        private List<GameObject> enabledTargets = new List<GameObject> ();
        private List<ParticleSystem> particles = new List<ParticleSystem> ();
        private List<Collider> colliders = new List<Collider> ();
        private List<Animation> animations = new List<Animation> ();
        private List<AudioSource> sounds = new List<AudioSource> ();

        public ResourceInfo (GameObject _target, Transform _stage) {
            this.target = _target;
            this.stage = _stage;

            // Collects every object in the hierarchy whose own activeSelf is false, inactive
            // descendants included because includeInactive is true. Enable later activates exactly
            // these.
            Transform[] target_children = this.target.GetComponentsInChildren<Transform> (true);
            for (int i = 0; i < target_children.Length; i++) {
                if (false == target_children[i].gameObject.activeSelf) {
                    this.enabledTargets.Add (target_children[i].gameObject);
                }
            }

            ParticleSystem[] target_particle = this.target.GetComponentsInChildren<ParticleSystem> (true);
            if (false == target_particle.IsNullOrEmpty ()) {
                this.particles = new List<ParticleSystem> (target_particle);
            }

            // Enabled colliders, and enabled audio sources below, are switched off at once and
            // remembered. Ones already disabled are left out, and Enable does not turn any of them
            // back on.
            Collider[] target_colliders = this.target.GetComponentsInChildren<Collider> (true);
            if (false == target_colliders.IsNullOrEmpty ()) {
                for (int i = 0; i < target_colliders.Length; i++) {
                    if (target_colliders[i].enabled) {
                        target_colliders[i].enabled = false;
                        this.colliders.Add (target_colliders[i]);
                    }
                }
            }

            Animation[] target_anim = this.target.GetComponentsInChildren<Animation> (true);
            if (false == target_anim.IsNullOrEmpty ()) {
                this.animations = new List<Animation> (target_anim);
            }

            AudioSource[] target_sound = this.target.GetComponentsInChildren<AudioSource> (true);
            if (false == target_sound.IsNullOrEmpty ()) {
                for (int i = 0; i < target_sound.Length; i++) {
                    if (target_sound[i].enabled) {
                        target_sound[i].enabled = false;
                        this.sounds.Add (target_sound[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the root to the stage's current position before activating, playing particles and
        /// playing animations.
        /// </summary>
        public void Enable () {
            this.target.transform.position = stage.position;

            for (int i = 0; i < this.enabledTargets.Count; i++) {
                this.enabledTargets[i].SetActive (true);
            }

            for (int i = 0; i < this.particles.Count; i++) {
                this.particles[i].Play ();
            }

            for (int i = 0; i < this.animations.Count; i++) {
                this.animations[i].Play ();
            }

        }
        
        public void Disable () {
            this.target.SetActive (false);
        }
    }
}
