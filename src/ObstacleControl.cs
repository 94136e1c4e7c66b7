/*
 * Runs an obstacle's animation cycle, its projectile firing, or both. Awake pools the projectile,
 * builds the start-delay wait and starts StartAnimation_Loop, which idles frame by frame until
 * playAni is set, and it dispatches the two sound types. LazyStart, reached through the start
 * trigger, picks the animation path or the shooting-only path; the toggle trigger stops both,
 * clears started and restarts when on. With useAnimation and useShooting both set, shots come from
 * inside the animation cycle and StartShooting_Loop is never used. The playAni, shoot and
 * loopStopped flags let OnEnable resume whichever loops were running before the object was
 * disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleControl : MonoBehaviour, IStartTriggerTarget, IToggleTriggerTarget {
	public bool autoStart					= true;
	public bool loop						= true;
	
	public bool useAnimation				= false;
	public WELVANIXAnimation anim				= null;
	[Range(0, 5)]
	public float aniSpeed					= 1;
	[Range(0, 10)]
	public float aniDelay					= 0;
	[Range(0, 40)]
	public float aniDuration				= 0;
	
	public bool useShooting					= false;
	public GameObject projectile			= null;
	public Transform pivot					= null;
	[Range(0, 10)]
	public float shootDelay					= 1;
	[Range(0, 40)]
	public float shootDuration				= 5;
	public GameObject particle              = null;
	
	public SoundType sfxEffectStart         = SoundType.None;
	public SoundType sfxEffectFire          = SoundType.None;
	
	private bool started					= false;
	private bool playAni					= false;
	private bool shoot						= false;
	private bool usePool					= false;
	private bool loopStopped				= false;
	readonly int PROJECTILE_COUNT			= 10;
	
	private WELVANIXWaitForSeconds welvanixWait;

	void Awake() {
		if (null != projectile) {
			projectile.CreatePool(PROJECTILE_COUNT);
		}
		
		if (useAnimation) {
			anim.SetSpeed(aniSpeed);
            // Built once from the current aniDelay and reused for each start delay, so later
            // changes to aniDelay are not picked up.
            welvanixWait = new WELVANIXWaitForSeconds(aniDelay);
		}
		
		// Starts even when useAnimation is false; the loop then just yields each frame because
		// playAni never becomes true.
		StartCoroutine(StartAnimation_Loop());

        G.DispatchEvent(EventCreator.InitObstacleControl(new List<SoundType>(){ sfxEffectStart, sfxEffectFire }));
	}
	
	void OnEnable() {
		// Coroutines stop when the object is disabled; re-enabling restarts the loop coroutine
		// and resets the flags.
		if (loopStopped) {
			loopStopped = false;
			StartCoroutine(StartAnimation_Loop());
			if (shoot) {
				// Started by name so that StopShooting's StopCoroutine by name can stop it; the
				// restarted loop waits shootDelay again before its first cycle.
				StartCoroutine("StartShooting_Loop");
			}
		}
		
		if (playAni) {
			StartAnimation();
		}
	}
	
	void OnDisable() {
		// playAni and shoot are kept as they are, so OnEnable knows which loops to resume.
		loopStopped = true;
	}
	
	public void LazyStart() {
		// Repeated start triggers do nothing until a non-looping cycle ends or the toggle trigger
		// clears started.
		if (started) {
			return;
		}
		
		if (useAnimation) {			
			anim.SetSpeed(aniSpeed);
			StartAnimation();
		} else if (useShooting) {
			StartShooting();
		}
	}
	
	public void InitPool(GameObject _projectile) {
		// Awake also pools any projectile assigned in the inspector, but only this method sets
		// usePool, which switches FireProjectile from instantiating to spawning.
		projectile		= _projectile;
		projectile.CreatePool(PROJECTILE_COUNT);
		usePool			= true;
	}
	
	private void StartAnimation() {
		// playAni goes false and straight back to true in the same call, so a cycle that is
		// already running is not interrupted.
		StopAnimation();
		
		started			= true;
		playAni			= true;
	}
	
	private void StopAnimation() {
		if (playAni) {
			playAni		= false;
		}
	}
	

    private IEnumerator StartAnimation_Loop() {
		while (true) {
			if (!playAni) {
                yield return null;
				continue;
			}

            while (!Game.isReady) {
                yield return null;
            }

			// The delay applies once per start, before the first cycle, not before each repeat.
			if (0 < aniDelay) {
				yield return welvanixWait;
			}

            while (true) {
				if (!playAni) {
					break;
				}
				
				anim.Play();

				// Timing example: aniDuration 3, shootDelay 1 gives play, wait 1, fire, wait 2, so
				// each cycle lasts 3 seconds. With aniDuration 0.5 the cycle is just the 1 second
				// shot delay.
				if (useShooting) {
					if (0 < shootDelay) {
						yield return new WELVANIXWaitForSeconds(shootDelay);
					}
				
					FireProjectile();
					
					if (aniDuration > shootDelay) {
						yield return new WELVANIXWaitForSeconds(aniDuration - shootDelay);
					} else if (0 >= shootDelay) {
						yield return null;
					}
				} else {
					yield return new WELVANIXWaitForSeconds(aniDuration);
				}
				
				if (!loop) {
					// Clears started so LazyStart can run again; the break falls back to the outer
					// loop, which idles until playAni is set.
					started		= false;
					StopAnimation();
					break;
				}
			}
		}
	}
	
	private void StartShooting() {
		started				= true;
		shoot				= true;
		
		StartCoroutine("StartShooting_Loop");
	}
	
	private void StopShooting() {
		if (shoot) {
			StopCoroutine("StartShooting_Loop");
			shoot			= false;
		}
	}
	
	private IEnumerator StartShooting_Loop() {
		// First shot comes after shootDelay plus shootDuration, e.g. 1 + 5 = 6 seconds, and then
		// every shootDuration.
		if (0 < shootDelay) {
			yield return new WELVANIXWaitForSeconds(shootDelay);
		}
		
		while (true) {
			yield return new WELVANIXWaitForSeconds(shootDuration);
			FireProjectile();
			
			if (!loop) {
				started 	= false;
				StopShooting();
				break;
			}
		}		
	}
	
	private void FireProjectile() {
		if (!CanFire()) {
			return;
		}

		Obstacle o = null;
        if (usePool) {
			o = projectile.Spawn(pivot.position, pivot.rotation).GetComponent<Obstacle>();
			o.UsePool();
		} else {
			o = ResourceAssetService.Instantiate(projectile).GetComponent<Obstacle>();
			o.transform.position = pivot.position;
			o.transform.rotation = pivot.rotation;
		}
		
		if (null != o && o.isMoveable) {
			o.LazyStart();
		}
		
		if (null != particle) {
			// The particle is switched on at each shot and is never switched off here.
			particle.SetActive(true);
		}
	}
	
	private bool CanFire() {
		return true;		
	}
	
	// Trigger: Start
	public void OnSignTriggerStart() {
		LazyStart();
	}
	
	// Trigger: Toggle
	public void OnSignTriggerToggle(bool _isOn) {
		// StopAnimation does not reset started, so it is cleared here before LazyStart.
		if (playAni) {
			StopAnimation();
		}
		
		if (shoot) {
			StopShooting();
		}
		
		started = false;
		
		if (_isOn) {
			LazyStart();
		}
	}
}
