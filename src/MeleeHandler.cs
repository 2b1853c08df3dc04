/*
 * Runs first-person melee weapons whose objects sit under a "Weapons" child of the main camera.
 * Start finds each configured weapon's object by name, hides it and sets its clip wrap modes. Each
 * Update the visible weapon plays walk or idle clips; left click plays a random attack clip and
 * starts a timer coroutine that arms one forward raycast hit; each weapon's key draws or holsters
 * it. The fields canDamage, chosenmelee, currentweap, activeWeapon and holstering carry state
 * between the click, the coroutine, the hit check and the holster step.
 */
using UnityEngine;
using System.Collections;

public class MeleeHandler : MonoBehaviour {
	[System.Serializable]
	public class weaponS {
		public string name;
		public KeyCode inputKey = KeyCode.Alpha1;
		public bool have;
		public AnimationClip withdrawAnim;
		public AnimationClip idleAnim;
		public AnimationClip walkAnim;
		public AnimationClip[] attackAnim;
		/// <summary>
		/// Filled in by Start from the name lookup, and used without a null check throughout
		/// Update.
		/// </summary>
		[HideInInspector]
		public Transform slot;
		
		public AudioClip hitSfx;
		public AudioClip withdrawSfx;
		public AudioClip attackSfx;
		
		/// <summary>
		/// Sent with SendMessage to the object the ray hits, with damageAmount as the argument; a
		/// target without that method is ignored.
		/// </summary>
		public string damageMethodName = "GotHit";
		public float damageAmount = 20f;
		public float attackDistance = 2.5f;
		/// <summary>
		/// Seconds after an attack starts before the hit check is armed.
		/// </summary>
		public float damageDelay = 1.5f;
		public LayerMask hitLayer;
	}
	private bool holstering;
	private GameObject currentweap;
	private string attackAnimName;
	/// <summary>
	/// Set by the attack coroutine and cleared by the first hit or once the chosen attack clip
	/// stops playing.
	/// </summary>
	private bool canDamage;
	private int chosenmelee;
	private weaponS activeWeapon;
	public weaponS[] weapons;
	private void Start () {
		if (weapons.Length > 0) {
			foreach (weaponS weap in weapons) {
				weap.slot = Camera.main.transform.FindChild("Weapons").FindChild(weap.name);
				weap.slot.gameObject.SetActive(false);
				// Withdraw and attack clips play once so IsPlaying turns false when they end,
				// which the checks in Update rely on; idle and walk loop.
				if (weap.withdrawAnim) {
					weap.withdrawAnim.wrapMode = WrapMode.Once;
				}
				if (weap.idleAnim) {
					weap.idleAnim.wrapMode = WrapMode.Loop;
				}
				if (weap.walkAnim) {
					weap.walkAnim.wrapMode = WrapMode.Loop;
				}
				if (weap.attackAnim.Length > 0) {
					foreach (AnimationClip attack in weap.attackAnim) {
						attack.wrapMode = WrapMode.Once;
					}
				}
			}
		}
	}	
	private void Update() {
		// holstering is set only by a holster with a withdraw clip; the object is hidden once that
		// reversed clip stops playing.
		if (holstering && !currentweap.animation.isPlaying) {
			holstering = false;
			currentweap.SetActive(false);
		}
		// A swing that ends without touching anything must not hit later, so arming lapses with
		// the clip.
		if (canDamage && activeWeapon != null && !currentweap.animation.IsPlaying(activeWeapon.attackAnim[chosenmelee].name)) {
			canDamage = false;
		}
		if (weapons.Length > 0) {
			foreach (weaponS weap in weapons) {
				// Only a visible weapon is animated or can hit, and none while a holster clip
				// runs.
				if (weap.slot.gameObject.activeSelf && !holstering) {
					RaycastHit hit;
					// The ray starts at the weapon and points along the player's forward, limited
					// to attackDistance and hitLayer.
					if (Physics.Raycast(weap.slot.position, transform.forward, out hit, weap.attackDistance, weap.hitLayer) && canDamage) {
						canDamage = false;
						hit.transform.gameObject.SendMessage(weap.damageMethodName, weap.damageAmount, SendMessageOptions.DontRequireReceiver);
						if (weap.hitSfx) {
							AudioSource.PlayClipAtPoint(weap.hitSfx, transform.position);
						}
					}
					// Walk plays only when moving, not crouching, with input held and grounded;
					// otherwise idle. Neither starts while an attack or withdraw clip is playing,
					// so those are not cut short.
					if (GetComponent<CharacterController>().velocity != Vector3.zero && !GetComponent<FPSControllerExtended>().isCrouching) {
						if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) {
							if (GetComponent<CharacterController>().isGrounded && weap.walkAnim && weap.attackAnim.Length > 0 && !weap.slot.animation.IsPlaying(weap.attackAnim[chosenmelee].name)) {
								if (weap.withdrawAnim) {
									if (!weap.slot.animation.IsPlaying(weap.withdrawAnim.name)) {
										weap.slot.animation.Play(weap.walkAnim.name, PlayMode.StopSameLayer);
									}									
								}
								else {
									weap.slot.animation.Play(weap.walkAnim.name, PlayMode.StopSameLayer);
								}
							}
						}					
						else {
							if (weap.idleAnim && weap.attackAnim.Length > 0 && !weap.slot.animation.IsPlaying(weap.attackAnim[chosenmelee].name)) {
								if (weap.withdrawAnim) {
									if (!weap.slot.animation.IsPlaying(weap.withdrawAnim.name)) {
										weap.slot.animation.Play(weap.idleAnim.name, PlayMode.StopSameLayer);
									}
								}
								else {
									weap.slot.animation.Play(weap.idleAnim.name, PlayMode.StopSameLayer);
								}
							}
						}
					}
					else {
						if (weap.idleAnim && weap.attackAnim.Length > 0 && !weap.slot.animation.IsPlaying(weap.attackAnim[chosenmelee].name)) {
							if (weap.withdrawAnim) {
								if (!weap.slot.animation.IsPlaying(weap.withdrawAnim.name)) {
									weap.slot.animation.Play(weap.idleAnim.name, PlayMode.StopSameLayer);
								}
							}
							else {
								weap.slot.animation.Play(weap.idleAnim.name, PlayMode.StopSameLayer);
							}
						}
					}
					// The click is ignored while FPInteraction reports isInView and for weapons
					// not owned.
					if (Input.GetMouseButtonDown(0) && !GetComponent<FPInteraction>().isInView && weap.have) {
						if (weap.withdrawAnim) {
							// With a withdraw clip, a new attack waits until both the withdraw and
							// the current attack clip have finished.
							if (!weap.slot.animation.IsPlaying(weap.withdrawAnim.name) && !weap.slot.animation.IsPlaying(weap.attackAnim[chosenmelee].name)) {
								// Integer Random.Range excludes its upper bound: three clips give
								// 0, 1 or 2.
								chosenmelee = Random.Range(0, weap.attackAnim.Length);
								currentweap = weap.slot.gameObject;
								attackAnimName = weap.attackAnim[chosenmelee].name;
								weap.slot.animation.CrossFade(weap.attackAnim[chosenmelee].name, 0.3f, PlayMode.StopSameLayer);
								if (weap.idleAnim) {
									// CompleteOthers queues the return to idle until the attack
									// clip finishes.
									weap.slot.animation.CrossFadeQueued(weap.idleAnim.name, 0.3f, QueueMode.CompleteOthers);
								}
								StartCoroutine("attack");
								if (weap.attackSfx) {
									audio.PlayOneShot(weap.attackSfx);
								}
							}
						}
						else {
							chosenmelee = Random.Range(0, weap.attackAnim.Length);
							currentweap = weap.slot.gameObject;
							attackAnimName = weap.attackAnim[chosenmelee].name;
							weap.slot.animation.CrossFade(weap.attackAnim[chosenmelee].name, 0.3f, PlayMode.StopSameLayer);
							if (weap.idleAnim) {
								weap.slot.animation.CrossFadeQueued(weap.idleAnim.name, 0.3f, QueueMode.CompleteOthers);
							}
							StartCoroutine("attack");
							if (weap.attackSfx) {
								audio.PlayOneShot(weap.attackSfx);
							}
						}
					}					
				}
				// Ignored while a holster animation is still running, so the weapon cannot
				// be redrawn mid-holster.
				if (Input.GetKeyDown(weap.inputKey) && weap.have && !holstering) {
					// Drawing hides every other weapon first, so one weapon is shown at a time.
					if (!weap.slot.gameObject.activeSelf) {
						HideAllWeapons();
						weap.slot.gameObject.SetActive(true);
						activeWeapon = weap;
						// chosenmelee indexes the attack clips of the weapon drawn last.
						chosenmelee = 0;
						if (weap.withdrawAnim) {
							// Reset to forward speed, because holstering leaves this clip at speed
							// -1.
							weap.slot.animation[weap.withdrawAnim.name].speed = 1f;
							weap.slot.animation.Play(weap.withdrawAnim.name);
						}
						if (weap.idleAnim) {
							weap.slot.animation.PlayQueued(weap.idleAnim.name);
						}
						if (weap.withdrawSfx) {
							audio.PlayOneShot(weap.withdrawSfx);
						}
					}
					else {
						if (weap.withdrawAnim) {
							if (!weap.slot.animation.IsPlaying(weap.attackAnim[chosenmelee].name) && !weap.slot.animation.IsPlaying(weap.withdrawAnim.name)) {
								// Holstering plays the withdraw clip backwards from its end;
								// starting at time 0 with speed -1 would end at once.
								weap.slot.animation[weap.withdrawAnim.name].speed = -1f;
								weap.slot.animation[weap.withdrawAnim.name].time= weap.slot.animation[weap.withdrawAnim.name].length;
								weap.slot.animation.Play(weap.withdrawAnim.name, PlayMode.StopSameLayer);
								currentweap = weap.slot.gameObject;
								holstering = true;
								activeWeapon = null;
							}
						}						
						else {
							// Without a withdraw clip the weapon is hidden immediately.
							weap.slot.gameObject.SetActive(false);
							activeWeapon = null;
						}
					}
				}
			}
		}
		// On a ladder every weapon is hidden each frame.
		if (GetComponent<FPSControllerExtended>().isLadder) {
			HideAllWeapons();
		}
	}
	
	private void HideAllWeapons() {
		if (weapons.Length > 0) {
			foreach (weaponS weap in weapons) {
				weap.slot.gameObject.SetActive(false);
			}
		}
	}
	
	private IEnumerator attack() {
		// Waits the active weapon's damageDelay, then arms the single hit that the raycast in
		// Update uses up.
		yield return new WaitForSeconds(activeWeapon.damageDelay);
		canDamage = true;
	}
}
