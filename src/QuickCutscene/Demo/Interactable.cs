using UnityEngine;
using System.Collections;
//`System.Collections` provides the IEnumerator interface which is required by Coroutines

//`public` defines how accessible this code is to other scripts.
//`class` is a structure used to encapsulate methods (aka functions) and variables.
//`Interactable` the name of this class.
//`:` similar to "extends" in Java, means the class `Interactable` derives from a built-in class called `MonoBehaviour`.
//`MonoBehavior` defines a GameObject that can be attached to a scene.
public class Interactable : MonoBehaviour
{
	
	public AudioClip dragSfx;
	public float batteryRechargeTime;
	public string callFunction;
	public string closeAnimation;
	public AudioClip closeSfx;
	
	[HideInInspector]
	public bool onetimelocked;
	
	[HideInInspector]
	public float angle;
	public bool isPull;
	
	private bool firsttimecollided;
	
	public Texture2D document;
	public AudioClip doorLocked;
	public string doorOpenAnimation;
	public AudioClip doorOpenSfx;
	[Range(0, 1)]
	public float soundEffectVolume = 1;
	public float dragSpeed = 0.8f;
	
	public AudioClip flashlightPickupSfx;
	public Color highlightColor = Color.black;
	public AudioClip healthPickupSfx;
	public float healthAmount = 50;
	
	public bool isClosed = true;
	public bool isLight;
	public bool locked = true;
	public AudioClip keyPickupSfx;
	
	public string keyTargetName;
	public enum Type
	{//`enum` defines a set of named constants.
		Static,
		Physical_Grab,
		Key_Pickup,
		Battery_recharge,
		First_Aid_Kit,
		Document,
		Door,
		Flashlight,
		Weapon,
		Camera_Cut,
		Trigger
	}//The above code lists the type of interactable objects that are available in this engine.
	public enum msgtype
	{
		Int,
		Float,
		String
	}
	public Type objectType;
	public AudioClip pickupSfx;
	public AnimationClip playAnimation;
	public bool loopAudio;
	public AudioClip playAudio;
	public AudioClip readSfx;
	public string weaponName;
	//There are some settings for items requiring an `Animation` component.
	public bool stopPlayingAnimations = false;//If the player should stop all other animations when picking up this object.
	public bool muteAudio = false;//If the player should stop playing all other audio sources when picking up this object.
	public AudioClip musicclip;
	[HideInInspector]
	public AudioClip unlockSfx;
	public string openedText;
	public bool physicalDoor;
	public float maxAngle;
	public AudioClip closedSfx;
	public float minAngle;
	public msgtype parameterType;
	public string parameterValue;
	public AudioClip impactSfx;
	public Font textFont;
	public FontStyle textFontStyle;
	public string documentName;
	public bool isHighlightable = true;
	public string examineText = "Examine text here...";
	public bool pauseGame = true;
	public int triggerCount = -1;
	[Range(0, 1)]
	public float musicVolume = 1;
	public bool openClockwise = true;
	public float openForce = 120;
	[Range(0, 1)]
	public float impactVolume = 1;
	public Color textFontColor = new Color(255, 255, 255, 1);
	public int textFontSize = 18;
	public float documentwidth = 500;
	public float documentHeight = 500;
	public Vector2 textOffset = new Vector2(35, 120);
	[Range(0, 1)]
	public float dragVolume = 1;

	void Start()
	{
		// The Rigidbody must exist before the lines below use it, so this check comes first.
		if (((objectType == Interactable.Type.Door) && physicalDoor) || (objectType == Interactable.Type.Physical_Grab))
		{
			if (!rigidbody)
			{
				gameObject.AddComponent("Rigidbody");
			}
		}
		if ((objectType == Interactable.Type.Door) && physicalDoor)
		{//This code sets up a physical door. If the selected `Interactable.Type` is `Door`, and the checkbox in the inspector panel `physicalDoor` is true, then the rigidbody's default gravity will be disabled and the `RigidBody` will be frozen. As a note, `RigibBody` objects are the components that deal with physics.
			rigidbody.useGravity = false;
			// A physical door starts with all position and rotation frozen and without gravity, so
			// it does not move until its constraints are changed.
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}
		else
		{
			if (objectType == Interactable.Type.Physical_Grab)
			{//Ccollision detection type. This mode defines how fast-moving object will interact with other objects.
				rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;//ContinuousDynamic sweeps the object's collider through space against static and dynamic colliders.
			}
		}
		if ((objectType == Interactable.Type.Physical_Grab) && isPull)
		{
			// A pull-type grab object is frozen the same way, so it is never moved by physics on
			// its own.
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			if ((dragSfx) && !audio)
			{
				gameObject.AddComponent("AudioSource");
			}
		}
		// OnCollisionEnter plays through audio, so any object with impactSfx needs an AudioSource
		// here.
		if ((impactSfx) || (physicalDoor))
		{
			{
				if (!audio)
				{
					gameObject.AddComponent("AudioSource");
				}
			}
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		// This needs an object tagged Player with FPInteraction and MouseLook, and a main camera
		// with MouseLook. Otherwise the lookup throws.
		if (((objectType == Interactable.Type.Door) && physicalDoor) && GameObject.FindGameObjectWithTag("Player").GetComponent<FPInteraction>().usedoorphysics)
		{
			GameObject.FindGameObjectWithTag("Player").GetComponent<FPInteraction>().usedoorphysics = false;
			//"Pulls" the `MouseLook` components in the scene by setting the `enabled` boolean to true.
			GameObject.FindGameObjectWithTag("Player").GetComponent<MouseLook>().enabled = true;
			Camera.main.gameObject.GetComponent<MouseLook>().enabled = true;
		}
		if (impactSfx)
		{
			// The first collision is always silent, which covers the contact when the object first
			// settles. After that, a sound only starts when none is playing, so impacts never
			// overlap.
			if (firsttimecollided == true)
			{
				if (audio.isPlaying == false)
				{
					audio.PlayOneShot(impactSfx, impactVolume);
				}
			}
			firsttimecollided = true;
		}
	}
}

public class QCDebugLine : MonoBehaviour 
{
	void Awake () 
	{
		// The renderer is hidden in built players and in play mode. It stays visible only while
		// editing.
		if( (!Application.isEditor) || (Application.isPlaying) )
		{
			if( renderer ) renderer.enabled = false;
		}
	}
}

namespace QuickCutscene.Demo
{
	/// <summary> This class just writes out the fact this method has been called. </summary>
	public class QCDemoBroadcastMessageReceiver : MonoBehaviour
	{	
		/// <summary> This is called by the broadcast message from the cutscene. </summary>
		public void ThisMethod()
		{
			Debug.Log("This method has been called!");
		}
	}
}

namespace QuickCutscene.Demo
{
	/// <summary>
	/// This class reloads the level if the 0 key is used. And sets up a button to stop a 
	/// cutscene if something goes wrong.
	/// </summary>
	public class QCDemoStartScript : MonoBehaviour 
	{
		/// <summary> The first cutscene. </summary>
		public QuickCutsceneController demoCutscene;
		
		// Update is called once per frame
		void Update () 
		{
			// GetKeyDown is true only on the frame 0 is pressed, so holding it reloads once.
			if(Input.GetKeyDown("0"))
			{
				Application.LoadLevel(Application.loadedLevel);
			}
		}//End function Update
		
		void OnGUI()
		{
			// demoCutscene must be assigned, or every OnGUI call throws.
			if(demoCutscene.playingCutscene)
			{
				//This makes a button available to stop the cutscene at any time.
				if(GUI.Button(new Rect(0, 0, 100, 20), "Stop cutscene"))
				{
					demoCutscene.EndCutscene();
				}
			}
		}//End function OnGUI
	}//End class QCDemoStartScript
}//End namespace

namespace QuickCutscene.Demo
{	
	public class JoystickToEvents : MonoBehaviour
	{
		static public void Do (Transform root, Transform camera, ref float speed, ref float direction)
		{//begin function Do
			//Forwards and Backwards is determined as an (x,z) vector.
			Vector3 characterDirection = root.forward;
			
			//Adding the forwards and backwards values as a vector.
			float h = Input.GetAxis ("Horizontal");
			float v = Input.GetAxis ("Vertical");
			Vector3 worldDirection = new Vector3(h, 0, v);
			
			//Finds the direction the camera is looking at.
			Vector3 cameraDirection = camera.forward;
			// Pitch is dropped so that looking up or down does not tilt or shorten the movement on
			// the ground plane.
			cameraDirection.y = 0.0f; // kill camera pitch
			//Makes a quaternian to simulate where the camera is looking at.
			Quaternion cameraToWorld = Quaternion.FromToRotation(Vector3.forward, cameraDirection);
			
			//Obtains the world direction.
			Vector3 moveDirection = cameraToWorld * worldDirection;
			
			//Take a copy of the horzontal and vertical axes to clamp and use later.
			Vector2 axes = new Vector2(h, v);
			
			// A diagonal with h = 1 and v = 1 has magnitude 1.414, which is clamped to 1. This
			// keeps diagonals no faster than straight input.
			speed = Mathf.Clamp (axes.magnitude, 0f, 1f);//Display's the masgnitude of movement as an animation.
			
			// Below this threshold the stick is treated as at rest, so a tiny drift cannot turn
			// the character.
			if (speed > 0.01f)
			{
				Vector3 cross = Vector3.Cross (characterDirection, moveDirection);
				// Angle / 180 maps 0–180 degrees to 0–1, and the sign of cross.y picks the side.
				// Input 90 degrees off the character's forward gives ±0.5, and input straight
				// behind gives ±1.
				direction = Vector3.Angle (characterDirection, moveDirection) / 180f * (cross.y < 0 ? -1 : 1);
			}
			else
			{
				direction = 0f;
			}
		}
	}//Ends class JoystickToEvents
}//Ends namespace

namespace QuickCutscene.Demo
{
	[RequireComponent(typeof(Animator))]
	public class QCLocomotionPlayer : MonoBehaviour 
	{
		/// <summary> The animator. </summary>
		protected Animator animator;//verifies there is an animator component.
		
		/// <summary> The speed. </summary>
		float speed;
		
		/// <summary> The direction. </summary>
		float direction;
		
		/// <summary> The locomotion. </summary>
		QCLocomotion locomotion;

		// Use this for initialization
		void Start () 
		{
			animator = GetComponent<Animator>();
			
			locomotion = new QCLocomotion(animator);//Creates a class of type QCLocomotion variable locomotion.
		}//End function Start
		
		// Update is called once per frame
		void Update () 
		{
			if(animator && Camera.main)
			{
				JoystickToEvents.Do(transform, Camera.main.transform, ref speed, ref direction);
				
				// Speed becomes 0–6 and direction becomes -180 to 180, the units passed to
				// locomotion.Do.
				locomotion.Do(speed*6f, direction*180);//Applies motion out in this format (Character's speed (speed * 6) and forwards verses the backwards direction (direction * 180).
			}
		}//End function Update
	}//End class QCLocomotionPlayer : MonoBehaviour
}//End namespace

namespace QuickCutscene.Demo
{
	/// <summary>
	/// This class is used to switch to one cutscene to the next. 
	/// </summary>
	public class QCSequentialPlayer : MonoBehaviour 
	{
		/// <summary> The array of cutscenes. </summary>
		public QuickCutsceneController[] cutscenes;
		
		/// <summary> Create an associated array of cutscenes. </summary>
		void Start () 
		{
			//Here we create an array of existing QuickcutsceneControllers that are
			//being referenced to by components QuickCutscene.
			cutscenes = System.Array.ConvertAll(FindObjectsOfType(typeof(QuickCutsceneController)), item => (QuickCutsceneController)item);
		}//End function Start

		/// <summary> Switch to each scene with the number keys. </summary>
		void Update () 
		{
			// Each length check lets scenes with fewer than four cutscenes run without an index
			// error.
			if(Input.GetKeyDown(KeyCode.Keypad1) && cutscenes.Length > 0)
			{
				cutscenes[0].ActivateCutscene();
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad2) && cutscenes.Length > 1)
			{
				cutscenes[1].ActivateCutscene();
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad3) && cutscenes.Length > 2)
			{
				cutscenes[2].ActivateCutscene();
			}
			
			if(Input.GetKeyDown(KeyCode.Keypad4) && cutscenes.Length > 3)
			{
				cutscenes[3].ActivateCutscene();
			}
		}//End function Update
	}//End class QCSequentialPlayer : MonoBehaviour
}//End namespace

public class QCTargetFrameRate : MonoBehaviour
{
	[SerializeField]private int targetFramerate;
	[SerializeField]private bool useUpdate;

	private void Start()
	{
		// While this is nonzero, game time advances by exactly 1/targetFramerate per frame
		// whatever the real frame time is. Zero turns this off.
		Time.captureFramerate = targetFramerate;//This lets you have more control 
		//over playing back laggy video. Over riding it's erratic timing to enforce a 
		//rigid framerate.
		if(!useUpdate)//If "Use Update" is selected in the inspector panel...
		{
			// Update only re-applies the value every frame when useUpdate is set, which overrides
			// anything else that changes it later.
			enabled = false;//Stop the script.
		}
	}//End Function Start

	private void Update()
	{
		Time.captureFramerate = targetFramerate;
	}
}

/// <summary> 
/// This script is a Helper script to Quick Cutscene and requires
///	the user to have the Quick Cutscene Controller attached to a game object first.
///	 The location of the trigger will start the cutscene in gameplay and then shrink 
///	 to hide it's self. 
/// </summary>
namespace QuickCutscene.utils
{
	/// <summary>
	/// This script is attached to the game object that you desire to make the trigger 
	/// which will start the cutscene. 
	/// </summary>
	/// <remarks>
	/// At the moment the default size of all trigger objects is a cube. The first spinner 
	/// corrolates to a trigger object's x-axis and the third refers to the trigger object's z-axis.
	/// </remarks>
	public class QCTriggerScript : MonoBehaviour 
	{
		/// <summary> The target cutscene. </summary>
		[SerializeField]
		QuickCutsceneController targetCutscene;
		
		void OnTriggerEnter (Collider other)
		{
			//If there is not an active cutscene ongoing...
			if(!targetCutscene.playingCutscene)
			{
				//...start the assigned cutscene...
				targetCutscene.ActivateCutscene();
				//...and then call the following function...
				CallVanish();
			}
		}//End function OnTriggerEnter
		
		/// <summary> 
		/// This method is called to start the element of this script that will shrink
		/// the trigger object and then disable this script. 
		/// </summary>
		public void CallVanish()
		{
			// Both run side by side. Finish caps the whole shrink at 3 seconds.
			StartCoroutine("Finish");
			StartCoroutine("Vanish");
		}//End function CallVanish
		
		/// <summary> 
		/// This method animates the trigger object to shrink down to the 
		/// z-axis in size until finished. 
		/// </summary>
		IEnumerator Vanish ()
		{
			// Each step takes 0.05 off x and z and pins y at 2. From a z of 1 that is 20 steps of
			// at least 0.02 s each, so about 0.4 s or more.
			transform.localScale = new Vector3(transform.localScale.x - 0.05f, 2, transform.localScale.z - 0.05f);
			yield return new WaitForSeconds (0.02f);
			if(transform.localScale.z > 0)
			{
				// It restarts itself by name so that StopCoroutine("Vanish") in Finish can stop
				// it. A coroutine started any other way would not be stopped by the string call.
				StartCoroutine("Vanish");
			}
			else
			{
				// The last step can overshoot below zero, so the scale is snapped to exactly zero.
				transform.localScale = Vector3.zero;//Equal to new Vector3(0, 0, 0).
			}
		}//End function Vanish
		
		/// <summary> 
		/// This method waits 3 seconds after it is started, then stops the method 
		/// Vanish and disables this script. 
		/// </summary>
		IEnumerator Finish()
		{
			yield return new WaitForSeconds(3);
			// Disabling a MonoBehaviour does not stop its running coroutines, so Vanish is stopped
			// by name before the script is disabled.
			StopCoroutine("Vanish");
			enabled = false;
		}//End function Finish
	}//End class QCTriggerScript : MonoBehaviour
}//End neamspace

namespace QuickCutscene.Utils
{
	/// <summary> This class handles the modification of bezier curves. </summary>
	public class QCBezier
	{//begin class QCBezier
		/// <summary> The 2D bezier final position. </summary>
		/// <param name='t'> A scalar to modify the velocity of the trail. </param>
		/// <param name='Start'> The staring location of the trail. </param>
		/// <param name='Control'> The location of the control that determines the arch of the curve. </param>
		/// <param name='End'> The desired final destination of the trail. </param>
		public static Vector3 Bezier2( float t, Vector3 Start, Vector3 Control, Vector3 End )
		{//being function Bezier2
			// Quadratic Bezier. t = 0 gives Start and t = 1 gives End. t = 0.5 gives 0.25·Start +
			// 0.5·Control + 0.25·End, so the curve bends toward Control but never reaches it.
			return ( 1 - t ) * ( 1 - t ) * Start + 2 * t * ( 1 - t ) * Control + t * t * End ;
		}//End funciton Bezier2
		
		/// <summary> The 3d bezier final position. </summary>
		/// <param name='t'> A scalar to modify the velocity of the trail. </param>
		/// <param name='s'> The starting location of the trail. </param>
		/// <param name='st'> The location of the first control that determines the arch of the curve. This can also be though of as a start velocity. </param>
		/// <param name='et'> The location of the second control that determines the arch of the curve. This can also be thought of as an end velocity. </param>
		/// <param name='e'> The end location of the trail. </param>
		public static Vector3 Bezier3( float t, Vector3 s, Vector3 st, Vector3 et, Vector3 e )
		{
			// Horner form of the cubic Bezier, so it costs three multiplies by t. At t = 0 it
			// returns s, and at t = 1 every term except e cancels, so it returns e.
			return ( ( ( -s + 3 * ( st - et ) + e ) * t + ( 3 * ( s + et ) - 6 * st ) ) * t + 3 * ( st - s ) ) * t + s;
		}//End function Bezier3, which calls and determines the necessary velocities of the bezier curve from A -> B
	}//end class QCBezier
}//End namespace

namespace QuickCutscene.utils
{
	/// <summary> This was a class to see where objects would be for developer debug purposes." </summary>
	/*This class is unused in the final version but it is here because it may 
	 * become usefull if people find need to edit without running the game. */
	[ExecuteInEditMode]
	public class QCSceneViewCameraFollow : MonoBehaviour 
	{
	}//End class
}//End namespace
