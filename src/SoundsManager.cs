/*
 * Plays the player's sounds: footsteps repeated with InvokeRepeating, whose rate and volume depend
 * on walking, sprinting, crouching or a ladder, and whose clip comes from the tag of the surface
 * last touched; plus one-shot jump, flashlight and death sounds. It also applies fall damage.
 * Update keeps the flags nomore, issprint, onecrouch, oneladder, onetime and invoki so each
 * repeating invoke is started once and cancelled when movement stops or changes. Death, when
 * health reaches zero while grounded, hides the weapons, disables control and may add a
 * full-screen overlay; after that Update only cancels footsteps.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundsManager : MonoBehaviour {
	private KeyCode sprintkey;
	private KeyCode flashkey;
	private KeyCode focuskey;
	/// <summary>
	/// True while no walking footstep loop runs; invoki asks for one to start at walkRate.
	/// </summary>
	private bool nomore = true;
	private bool isdead;
	
	public AudioClip concreteFootsteps;
	public AudioClip metalFootsteps;
	public AudioClip woodFootsteps;
	public AudioClip grassFootsteps;
	public AudioClip ladderFootsteps;
	private AudioClip currentHit;
	private static Dictionary<string, int> cm;
	private CharacterController chcon;
	private FPSControllerExtended fpsextended;
	private HealthComponent health;
	
	public float walkRate = 0.5f;
	
	public float runRate = 0.3f;
	
	public float ladderRate = 0.5f;
	
	public float crouchRate = 0.8f;
	
	public float walkSfxVolume = 0.4f;
	
	public float runSfxVolume = 0.8f;	
	
	public float crouchVolume = 0.1f;
	
	public float volumeRandomness = 0.3f;
	public float pitchRandomness = 0.3f;
	
	public bool muteOnCrouch;
	private float currentVolume;
	private bool issprint;
	private bool invoki;
	private bool ishurted;
	
	public AudioClip hurtSfx;

	public AudioClip jumpSfx;
	
	public AudioClip dieSfx;
	
	public AudioClip flashlightSfx;
	private bool onetime;
	private bool oneladder;
	private bool onecrouch;
	
	private void Start () {
		sprintkey = GetComponent<FPSControllerExtended>().sprintKey;
		flashkey = GetComponent<FPSControllerExtended>().flashlightKey;
		chcon = GetComponent<CharacterController>();
		fpsextended = GetComponent<FPSControllerExtended>();
		health = GetComponent<HealthComponent>();
		currentVolume = walkSfxVolume;
		focuskey = GetComponent<FPSControllerExtended>().flashlightFocusKey;
	}
	
	private void Update () {
		if (!isdead) {
			// Death is taken only on the ground, and isdead makes this run once.
			if (health.health <= 0f && chcon.isGrounded && !isdead) {
				isdead = true;
				if (Camera.main.transform.FindChild("Weapons").childCount > 0) {
					for (int i=0;i<Camera.main.transform.FindChild("Weapons").childCount;i++) {
						Camera.main.transform.FindChild("Weapons").GetChild(i).gameObject.SetActive(false);
					}
				}
				if (dieSfx) {
					audio.pitch = 1f;
					audio.volume = 1f;
					audio.PlayOneShot(dieSfx);
		        }
		        GetComponent<CharacterMotor>().canControl = false;
		        fpsextended.enabled = false;
		        GetComponent<MouseLook>().enabled = false;
		        Camera.main.gameObject.GetComponent<MouseLook>().enabled = false;
		        if (GetComponent<HealthComponent>().hurtLayout) {
			        // Full-screen GUITexture showing the health component's hurtLayout.
			        GameObject child = new GameObject("HurtLayout");
			        child.transform.position = Vector3.zero;
			        child.AddComponent("GUITexture");
			        child.guiTexture.pixelInset = new Rect(0,0,Screen.width,Screen.height);
			        child.guiTexture.texture = GetComponent<HealthComponent>().hurtLayout;	
		        }
	        }
		  	// Airborne with no ground within hurtDistance below, and not on a ladder, counts as a
		  	// fall long enough to hurt.
		  	if (!chcon.isGrounded && !Physics.Raycast(transform.position, -Vector3.up, health.hurtDistance) && 
		        	!fpsextended.isLadder){
		      	ishurted = true;
		        }
		        if (ishurted && chcon.isGrounded) {
		        	// Fall damage is sent on landing only when hurtSfx is assigned.
		        	if (hurtSfx) {
		        		ishurted = false;
		        		SendMessage("SubtractHealth", health.fallingDamage);
		        	}
		        }
		        if (chcon.isGrounded) {
		   		if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)	{		  			
		        		if (nomore) {
		        			if (!onecrouch) {
		        				// A walk loop starts only when none runs and the player is neither
		        				// crouching nor on a ladder.
		        				if (!GetComponent<FPSControllerExtended>().isCrouching && !GetComponent<FPSControllerExtended>().isLadder) {
			        		  		nomore = false; 
			        		  		currentVolume = walkSfxVolume;
			        		  		invoki = true;	
		        		  		}
		        		  	}									
		        		} 
		        	}	        	
		        }	        
		        // Releasing all movement stops footsteps unless the crouch branch below handles
		        // them.
		        if ((Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0) && !onecrouch) {
		        	CancelInvoke("playfoot");                  		
		        	nomore = true;
		        	issprint = false;
		        }
		        if (Input.GetKeyUp(sprintkey) && issprint) {
		        	CancelInvoke("playfoot");
		        	nomore = true;
		        	issprint = false;
		        }
		        if (invoki) {
		        	invoki = false;
		        	// The first step sounds 0.2 seconds after the loop starts.
		        	InvokeRepeating("playfoot", 0.2f, walkRate);
		   	}        
		        // Sprinting needs a running walk loop, forward input above 0.1, and no sprint lock
		        // or crouch; it swaps in a faster, louder loop.
		        if (Input.GetKeyDown(sprintkey) && !nomore && !issprint && 
		        	!fpsextended.locksprint && !onecrouch && Input.GetAxis("Vertical") > 0.1) {
		        		issprint = true;             	
		        		CancelInvoke("playfoot");
		        		currentVolume = runSfxVolume;
		        		InvokeRepeating("playfoot", 0.2f, runRate);    
		        }	
		        if (chcon.isGrounded && Input.GetButtonDown("Jump") && jumpSfx && !GetComponent<FPSControllerExtended>().isLadder) {
		        	audio.pitch = 1f;
		        	audio.volume = 1f;
		        	audio.PlayOneShot(jumpSfx);
		        }		        
		        if (Input.GetKeyDown(flashkey) && flashlightSfx && GetComponent<FPSControllerExtended>().haveFlashlight) {
		        	audio.pitch = 1f;
		        	audio.volume = 1f;
		        	audio.PlayOneShot(flashlightSfx);
		        }       
		        // onetime makes this run once per lock: the sprint loop drops back to walk volume
		        // through invoki.
		        if (fpsextended.locksprint && !onetime)	{
		        	onetime = true;
		        	CancelInvoke("playfoot");
		        	if (chcon.isGrounded) {
			   		if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)	{
				 			currentVolume = walkSfxVolume;
				 			invoki = true;
				 		}
				 	}
		       }
		       if (!fpsextended.locksprint) {
		       		onetime = false;
		       }
		       if (fpsextended.isCrouching && !onecrouch) {
		       		if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) {
		       			// The crouch loop plays at crouchVolume and crouchRate unless muteOnCrouch
		       			// is set; onecrouch marks it running.
		       			if (!muteOnCrouch) {
		       				onecrouch = true;
			       			CancelInvoke("playfoot");
			       			currentVolume = crouchVolume;
			       			InvokeRepeating("playfoot", 0.2f, crouchRate); 
		       			}
				}			
		       }
		       if (fpsextended.isCrouching && onecrouch && Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0) {
		       			CancelInvoke("playfoot");
			       		onecrouch = false;
		       }	       
		       // Leaving a crouch while moving asks for a walk loop, which starts on the next
		       // Update through invoki.
		       if (!fpsextended.isCrouching && onecrouch) {
				onecrouch = false;
				CancelInvoke("playfoot");
				if (chcon.isGrounded) {
			   		if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)	{
				 		invoki = true;
				 	}
				}
		       }	
		       // Footsteps stop in the air, and nomore lets the walk loop restart on landing.
		       if (!chcon.isGrounded) {
		       		CancelInvoke("playfoot");
		       		nomore = true;
		       }
		       // The ladder loop replaces footsteps once per ladder stay and is cancelled on
		       // leaving it.
		       if (fpsextended.isLadder && !oneladder && ladderFootsteps) {
		       		oneladder = true;
		       		CancelInvoke("playfoot");
		       		InvokeRepeating("playladder", 0.2f, ladderRate);
		       }
		       if (!fpsextended.isLadder && ladderFootsteps) {
		       		oneladder = false;
		       		CancelInvoke("playladder");
		       }
		       // Pressing and releasing the focus key both click while the flashlight is on.
		       if (Input.GetKeyDown(focuskey) && flashlightSfx && GetComponent<FPSControllerExtended>().isFlash) {
		       		audio.pitch = 1f;
		       		audio.volume = 1f;
		        	audio.PlayOneShot(flashlightSfx);
		       }
		       if (Input.GetKeyUp(focuskey) && flashlightSfx && GetComponent<FPSControllerExtended>().isFlash) {
		       		audio.pitch = 1f;
		       		audio.volume = 1f;
		        	audio.PlayOneShot(flashlightSfx);
		       }
		} else {
			CancelInvoke("playfoot");
		}
	}
		
	private void playfoot () {
		// pitchRandomness 0.3 gives pitch 0.7 to 1.3; for crouching, volume 0.1 with randomness
		// 0.3 draws from -0.2 to 0.4, and Abs turns -0.2 into 0.2.
		audio.pitch = Random.Range(1f - pitchRandomness, 1f + pitchRandomness);
		if (audio.enabled) {
	    		audio.PlayOneShot(currentHit, 
	    		Mathf.Abs(Random.Range(currentVolume - volumeRandomness, currentVolume + volumeRandomness)));
	    	}
	}
	
	private void playladder () {
		audio.pitch = Random.Range(1f - pitchRandomness, 1f + pitchRandomness);
	    	audio.PlayOneShot(ladderFootsteps, Mathf.Abs(Random.Range(currentVolume - volumeRandomness, 
	    	currentVolume + volumeRandomness)));
	}
	
	private void OnControllerColliderHit (ControllerColliderHit hit) {
        	// Each controller contact sets the footstep clip from the surface tag; any other tag
        	// uses concrete.
        	switch(hit.gameObject.tag) {
        		case "Concrete":
        			currentHit = concreteFootsteps;
        			break;
        		case "Wood":
        			currentHit = woodFootsteps;
        			break;
        		case "Metal":
        			currentHit = metalFootsteps;
        			break;
        		case "Grass":
        			currentHit = grassFootsteps;
        			break;
        		default:
        			currentHit = concreteFootsteps;
        			break;
        	}
     }
}
