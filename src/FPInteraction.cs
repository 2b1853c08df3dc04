/*
 * Handles first-person interaction with scene objects that carry an Interactable. Each frame
 * Update casts a ray from the centre of the main camera's screen, records the Interactable it hits
 * in viewobject, maps its type onto objecttype, outlines it and runs the action for a click: grab,
 * drag, throw, pick up, read, open doors, fire triggers or switch to a cutscene camera. The ray
 * flag gates all of this; holding an object, reading a document or viewing a cutscene clears it,
 * and the release paths in Update and FixedUpdate set it back. OnGUI draws the crosshair chosen
 * from objecttype and currentCursor, plus the open document. While door is set, ApplyDoorPhysics
 * turns a physical door with vertical mouse movement, and ShowSubtitle passes examine text to the
 * scene's SubtitleManager.
 */
using UnityEngine;

/// <summary>
/// The player object needs MouseLook, CharacterMotor, FPSControllerExtended, SoundsManager,
/// MeleeHandler, HealthComponent, SampleInventory and an AudioSource, and the main camera needs a
/// MouseLook, because all of them are fetched and used without null checks.
/// </summary>
public class FPInteraction : MonoBehaviour {
/// <summary>
/// Maximum ray length in world units; objects farther from the camera never count as in view.
/// </summary>
public float interactionDistance = 2f;
public int examineTextSize = 12;
/// <summary>
/// Speed given to non-kinematic rigidbodies that the character controller walks into; see
/// OnControllerColliderHit.
/// </summary>
public float pushPower = 2f;
/// <summary>
/// When false, the raycast and every click action are skipped for the frame. It is cleared while an
/// object is held, a document is open or a cutscene camera is active.
/// </summary>
private bool ray = true;
/// <summary>
/// False while an object is held, so OnGUI drops the examine icon for Physical objects and keeps
/// only the grab icon.
/// </summary>
private bool showEye = true;
/// <summary>
/// Multiplies the offset from player to held object, so an object held farther away gets a larger
/// throw.
/// </summary>
public float throwForce = 5f;
/// <summary>
/// Child camera of the last camCut object entered, kept so that Update can switch it off again on
/// exit.
/// </summary>
private Camera camcut;
[HideInInspector]
public bool ispull;
[HideInInspector]
public bool currentCursor;
public Texture2D defaultCursor;
[HideInInspector]
public bool isInView;
public Texture2D examineCursor;
public Font examineFont;
public FontStyle examineFontStyle;
public Color examineTextColor;
/// <summary>
/// Copied into SubtitleManager.texttime each time ShowSubtitle shows text.
/// </summary>
public float examineTextTime;
public Texture2D grabUseCursor;
[HideInInspector]
public enum objtype {
	Static,
	Physical,
	Key,
	battery,
	first,
	doc,
	Door,
	flash,
	weapon,
	camCut,
	triger
}

[HideInInspector]
public objtype objecttype;
/// <summary>
/// Object currently grabbed or dragged; null when the player holds nothing.
/// </summary>
private GameObject pickedObject;
public Texture2D pickupCursor;
[HideInInspector]
public bool showdoc;
/// <summary>
/// Built once in Start from the examine fields, so changes to those fields made later have no
/// effect; handed to SubtitleManager.
/// </summary>
private GUIStyle style;
/// <summary>
/// True while a camCut child camera is rendering over the player view.
/// </summary>
private bool viewMode;
private string viewedText;
/// <summary>
/// Last Interactable hit by the ray. It stays set after the ray leaves, so its shaders can be
/// restored and OnGUI can keep reading its settings.
/// </summary>
private GameObject viewobject;
/// <summary>
/// Single shader restored to every renderer of viewobject when its outline is removed.
/// </summary>
private Shader iniShader;
private SubtitleManager guimanager;
[HideInInspector]
public bool usedoorphysics;
/// <summary>
/// Physical door last clicked; nothing here clears it, so ApplyDoorPhysics runs every frame after
/// the first such click.
/// </summary>
private GameObject door;
private Interactable doorinter;
private GUIStyle documentstyle;
private bool throwClick;

// Use this for initialization
void Start () {
	// Locks the cursor so the screen centre, where the ray starts, is the player's aim.
	Screen.lockCursor = true;
	this.style = new GUIStyle();
	this.style.alignment = TextAnchor.MiddleCenter;
	this.style.fontSize = this.examineTextSize;
	this.style.normal.textColor = this.examineTextColor;
	this.style.fontStyle = this.examineFontStyle;
	this.style.font = this.examineFont;
	// Takes the first SubtitleManager in the scene; later subtitle calls use it with no null
	// check, so the scene needs one.
	this.guimanager = FindObjectOfType<SubtitleManager>();
}

// Update is called once per frame
void Update () {
	// The right click is kept for the next physics step, which may come frames later.
	if(Input.GetMouseButtonDown(1))
	{
		throwClick = true;
	}
	// While dragging, the Interactable's dragSfx plays looped when either movement axis is
	// non-zero and stops when both are zero.
	if(ispull)//if player are dragging obj
	{
		if(pickedObject)
		{
			if(pickedObject.GetComponent<Interactable>().dragSfx)
			{
				if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)//player moves
				{
					if(!pickedObject.audio.isPlaying)
					{
						pickedObject.audio.clip = pickedObject.GetComponent<Interactable>().dragSfx;
						pickedObject.audio.loop = true;
						pickedObject.audio.Play();
					}
				}
				else//player doesn't moves
				{
					if(Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0)
					{
						pickedObject.audio.Stop();
					}
				}
			}
		}
	}
	// Runs before the raycast, every frame once any physical door has been clicked.
	if(door)
	{
		ApplyDoorPhysics();
	}
	if(showdoc)
	{
		// Closing the document restores time scale and mouse look. Because ray is set back before
		// the raycast block below, the same click is also seen by that block this frame.
		if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
		{
			audio.Stop();
			Time.timeScale = 1;
			GetComponent<MouseLook>().enabled = true;
			Camera.main.GetComponent<MouseLook>().enabled = true;
			showdoc = false;
			ray = true;
		}
	}
	if(viewMode)
	{
		// Undoes the camCut setup: lowers the camera depth back to 0, disables it and re-enables
		// movement, sound, look and this object's audio.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
		{
			camcut.depth = 0;
			GetComponent<CharacterMotor>().enabled = true;
			GetComponent<FPSControllerExtended>().enabled = true;
			GetComponent<SoundsManager>().enabled = true;
			GetComponent<MouseLook>().enabled = true;
			Camera.main.GetComponent<MouseLook>().enabled = true;
			camcut.enabled = false;
			Screen.showCursor = false;
			guimanager.showtext = false;
			guimanager.StopCoroutine("textCount");
			ray = true;
			viewMode = false;
			audio.enabled = true;
		}
	}
	RaycastHit hit;
	// Centre of the screen in pixels; ScreenPointToRay turns it into a ray from the main camera
	// through the crosshair.
	Vector3 rayOrigin = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
	if(ray == true)
	{
		if(viewMode == false)
		{
			if(Physics.Raycast(Camera.main.ScreenPointToRay(rayOrigin), out hit, this.interactionDistance))
			{
				// Only objects whose hit transform carries an Interactable count; any other hit
				// falls to the else branch that removes the outline.
				if(hit.transform.gameObject.GetComponent<Interactable>())
				{
					isInView = true;
					Interactable inter = hit.transform.GetComponent<Interactable>();
					// Moving straight from one interactable to another restores the first one.
					if(viewobject && viewobject != hit.transform.gameObject && viewobject.GetComponentInChildren<Interactable>().isHighlightable)
					{
						foreach(Renderer r in viewobject.GetComponentsInChildren<Renderer>())
						{
							r.material.shader = iniShader;
						}
					}
					viewobject = hit.transform.gameObject;
					// Types not listed here leave objecttype at the value from the previously
					// viewed object.
					switch(inter.objectType)
					{
					case Interactable.Type.Static:
						objecttype = objtype.Static;
						break;
					case Interactable.Type.Physical_Grab:
						objecttype = objtype.Physical;
						break;
					case Interactable.Type.Key_Pickup:
						objecttype = objtype.Key;
						break;
					case Interactable.Type.Door:
						objecttype = objtype.Door;
						break;
					case Interactable.Type.First_Aid_Kit:
						objecttype = objtype.first;
						break;
					case Interactable.Type.Document:
						objecttype = objtype.doc;
						break;
					case Interactable.Type.Battery_recharge:
						objecttype = objtype.battery;
						break;
					case Interactable.Type.Flashlight:
						objecttype = objtype.flash;
						break;
					case Interactable.Type.Trigger:
						objecttype = objtype.triger;
						break;
					case Interactable.Type.Camera_Cut:
						objecttype = objtype.camCut;
						break;
					case Interactable.Type.Weapon:
						objecttype = objtype.weapon;
						break;
					}
					// A triggerCount of -1 means unlimited and a positive value means uses remain.
					// At 0 the object is neither outlined nor given its type cursor, and
					// currentCursor keeps its previous value.
					if(inter.triggerCount == -1 || inter.triggerCount > 0)
					{
						if(inter.isHighlightable)
						{
							// Renderer.material gives each renderer its own material instance, so
							// swapping the shader changes only this object.
							foreach(Renderer r in viewobject.GetComponentsInChildren<Renderer>())
							{
								// iniShader is a single shared field. It only records a shader that is
								// not the outline shader, so repeated frames on the same object
								// never overwrite it with the outline. Every renderer is later
								// restored to this one shader.
								if(r.material.shader != Shader.Find("Toon/Basic Outline"))
								{
									iniShader = r.material.shader;
								}
								r.material.shader = Shader.Find("Toon/Basic Outline");
								// The outline shader is looked up by name and must be present in
								// the build, or Shader.Find finds nothing.
								r.material.SetColor("_OutlineColor", inter.highlightColor);
							}
						}
						this.currentCursor = false;
					}
					//Weapon use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.weapon)
					{
						// Every MeleeHandler entry whose name equals weaponName is marked as
						// owned, the subtitle is hidden and the pickup object is removed.
						if(this.GetComponent<MeleeHandler>().weapons.Length != 0)
						{
							foreach(MeleeHandler.weaponS w in this.GetComponent<MeleeHandler>().weapons)
							{
								if(w.name == inter.weaponName)
								{
									w.have = true;
								}
							}
						}
						guimanager.showtext = false;
						guimanager.StopCoroutine("textCount");
						Destroy(hit.transform.gameObject);
					}
					//Physical Use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.Physical)
					{
						pickedObject = hit.transform.gameObject;
						pickedObject.rigidbody.useGravity = false;
						if(pickedObject.GetComponent<Interactable>().isPull == false)
						{
							pickedObject.AddComponent("FixedJoint");
							pickedObject.GetComponent<FixedJoint>().connectedBody = GameObject.Find("FixedJoint").rigidbody;
						}
						else
						{
							ispull = true;
							// The second assignment replaces the first, so only FreezePositionY
							// remains; freezeRotation then locks all rotation axes as well.
							pickedObject.rigidbody.constraints = RigidbodyConstraints.None;
							pickedObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
							pickedObject.rigidbody.freezeRotation = true;
							GetComponent<CharacterMotor>().inputJump = false;
							this.GetComponent<FPSControllerExtended>().canCrouch = false;
							this.GetComponent<FPSControllerExtended>().canSprint = false;
							// Parenting makes the object move with the player. Player speeds are
							// capped to dragSpeed and jump, crouch, sprint and mouse look are
							// turned off until release.
							pickedObject.transform.parent = this.transform;
							this.GetComponent<CharacterMotor>().movement.maxForwardSpeed = pickedObject.GetComponent<Interactable>().dragSpeed;
							this.GetComponent<CharacterMotor>().movement.maxBackwardsSpeed = pickedObject.GetComponent<Interactable>().dragSpeed;
							this.GetComponent<CharacterMotor>().movement.maxSidewaysSpeed = pickedObject.GetComponent<Interactable>().dragSpeed;
							GetComponent<MouseLook>().enabled = false;
							Camera.main.GetComponent<MouseLook>().enabled = false;
						}
						// With ray off, the miss branches that restore shaders no longer run, so
						// the outline is removed here.
						showEye = false;
						ray = false;
						if(viewobject && viewobject.GetComponentInChildren<Interactable>().isHighlightable)
						{
							foreach(Renderer r in viewobject.GetComponentsInChildren<Renderer>())
							{
								r.material.shader = iniShader;
							}
						}
					}
					//Subtitle use
					if(Input.GetMouseButtonDown(1) && objecttype != objtype.Door && objecttype != objtype.doc)
					{
						viewedText = inter.examineText;
						ShowSubtitle();
					}
					//Camera Cut Scene
					if(Input.GetMouseButtonDown(1) && objecttype == objtype.camCut)
					{
						// GetComponentInChildren also checks the object itself. Depth 2 draws this
						// camera over lower-depth cameras until exit sets it to 0.
						if(viewobject.gameObject.GetComponentInChildren<Camera>())
						{
							camcut = viewobject.gameObject.GetComponentInChildren<Camera>();
							camcut.enabled = true;
							camcut.depth = 2;
							GetComponent<CharacterMotor>().enabled = false;
							GetComponent<FPSControllerExtended>().enabled = false;
							GetComponent <SoundsManager>().enabled = false;
							GetComponent<MouseLook>().enabled = false;
							Camera.main.GetComponent<MouseLook>().enabled = false;
							audio.enabled = false;
							ray = false;
							viewMode = true;
							if(viewobject && viewobject.GetComponentInChildren<Interactable>().isHighlightable)
							{
								foreach(Renderer r in viewobject.GetComponentsInChildren<Renderer>())
								{
									r.material.shader = iniShader;
								}
							}
						}
						else
						{
							Debug.LogWarning("No camera were found as a child of " + viewobject.gameObject.name);
						}
					}
					//Document, book use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.doc)
					{
						// The document is hidden and its collider disabled, but it is not
						// destroyed. It is moved under the Player-tagged object's "Documents"
						// child, and OnGUI keeps reading its text settings through viewobject.
						if(showdoc == false)
						{
							if(inter.readSfx)
							{
								AudioSource.PlayClipAtPoint(inter.readSfx, transform.position);
							}
							ray = false;
							showdoc = true;
							this.currentCursor = true;
							guimanager.showtext = false;
							guimanager.StopCoroutine("textCount");
							// A timeScale of 0 stops FixedUpdate, so throwing cannot happen while
							// a paused document is open.
							if(inter.pauseGame == true)
							{
								GetComponent<MouseLook>().enabled = false;
								Camera.main.GetComponent<MouseLook>().enabled = false;
								Time.timeScale = 0;
							}
							inter.gameObject.renderer.enabled = false;
							inter.collider.enabled = false;
							inter.gameObject.transform.parent = GameObject.FindGameObjectWithTag("Player").transform.FindChild("Documents");
						}
					}
					//Key use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.Key)
					{
						// keyTargetName must name an active scene object with an Interactable;
						// GameObject.Find returns the first match, and that door is unlocked.
						GameObject.Find(hit.transform.gameObject.GetComponent<Interactable>().keyTargetName).GetComponent<Interactable>().locked = false;
						if(inter.keyPickupSfx)
						{
							AudioSource.PlayClipAtPoint(inter.keyPickupSfx, transform.position);
						}
						guimanager.showtext = false;
						guimanager.StopCoroutine("textCount");
						Destroy(hit.transform.gameObject);
					}
					//Flash pickup
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.flash)
					{
						// Sets the flashlight as owned, plays the pickup clip at the player, hides
						// the subtitle and removes the pickup.
						GetComponent<FPSControllerExtended>().haveFlashlight = true;
						if(inter.flashlightPickupSfx)
						{
							AudioSource.PlayClipAtPoint(inter.flashlightPickupSfx, transform.position);
						}
						guimanager.showtext = false;
						guimanager.StopCoroutine("textCount");
						Destroy(hit.transform.gameObject);
					}
					//Trigger use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.triger)
					{
						// Example: a triggerCount of 2 gives two uses. The first click leaves 1
						// and the second leaves 0, after which clicks do nothing here. -1 is never
						// decremented.
						if(inter.triggerCount == -1 || inter.triggerCount > 0)
						{
							if(inter.triggerCount != -1)
							{
								inter.triggerCount -= 1;
							}
							if(inter.muteAudio == true)
							{
								// The main camera's AudioSource is the music channel: the trigger
								// can stop it and swap in musicclip with its own loop and volume.
								Camera.main.audio.Stop();
							}
							if(inter.playAudio)
							{
								AudioSource.PlayClipAtPoint(inter.playAudio, hit.transform.position, inter.soundEffectVolume);
							}
							if(inter.musicclip)
							{
								Camera.main.audio.loop = inter.loopAudio;
								Camera.main.audio.volume = inter.musicVolume;
								Camera.main.audio.clip = inter.musicclip;
								Camera.main.audio.Play();
							}
							if(inter.stopPlayingAnimations == true)
							{
								hit.transform.gameObject.animation.Stop();
							}
							if(inter.playAnimation)
							{
								// Crossfades over 0.3 seconds and stops every other animation on
								// the object.
								hit.transform.gameObject.animation.CrossFade(inter.playAnimation.name, 0.3F, PlayMode.StopAll);
							}
							// Each light is flipped on its own, so a mix of lit and unlit lights
							// stays mixed, only inverted. Only the object and its direct children
							// are checked, not deeper descendants.
							if(inter.isLight)
							{
								if(hit.transform.gameObject.light)
								{
									if(hit.transform.gameObject.light.enabled)
									{
										hit.transform.gameObject.light.enabled = false;
									}
									else
									{
										hit.transform.gameObject.light.enabled = true;
									}
								}
								for(int i = 0, j = hit.transform.childCount;i<j;i++)
								{
									if(hit.transform.GetChild(i).gameObject.light)
									{
										if(hit.transform.GetChild(i).light.enabled)
										{
											hit.transform.GetChild(i).light.enabled = false;
										}
										else
										{
											hit.transform.GetChild(i).light.enabled = true;
										}
									}
								}
							}
							// parameterValue must parse as the chosen type, because int.Parse and
							// float.Parse throw on text they cannot read. DontRequireReceiver
							// means no error when no script has the method.
							if(inter.callFunction != string.Empty)
							{
								if(inter.parameterValue != string.Empty)
								{
									switch(inter.parameterType)
									{
									case Interactable.msgtype.Int:
										hit.transform.gameObject.SendMessage(inter.callFunction, int.Parse(inter.parameterValue), SendMessageOptions.DontRequireReceiver);
										break;
									case Interactable.msgtype.Float:
										hit.transform.gameObject.SendMessage(inter.callFunction, float.Parse(inter.parameterValue), SendMessageOptions.DontRequireReceiver);
										break;
									case Interactable.msgtype.String:
										hit.transform.gameObject.SendMessage(inter.callFunction, inter.parameterValue, SendMessageOptions.DontRequireReceiver);
										break;
									}
								}
								else
								{
									hit.transform.gameObject.SendMessage(inter.callFunction, SendMessageOptions.DontRequireReceiver);
								}
							}
						}
					}
					//Door use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.Door && inter.locked == false)
					{
						// Animated doors toggle between their open and close animations. Clicks
						// are ignored while an animation is playing, so isClosed always matches
						// the last animation started.
						if(inter.physicalDoor != true)
						{
							if(inter.isClosed == true)
							{
								// Example with an unlockSfx: click 1 only plays the unlock sound
								// and openedText; click 2 opens; click 3 closes. Without an
								// unlockSfx, openedText is shown once on the click that opens.
								if(inter.onetimelocked == false && inter.unlockSfx)
								{
									if(inter.openedText != string.Empty)
									{
										viewedText = inter.openedText;
										ShowSubtitle();
									}
									AudioSource.PlayClipAtPoint(inter.unlockSfx, hit.transform.position);
									inter.onetimelocked = true;
								}
								else
								{
									if(!inter.unlockSfx && inter.openedText != string.Empty && inter.onetimelocked != true)
									{
										viewedText = inter.openedText;
										ShowSubtitle();
										inter.onetimelocked = true;
									}
									if(!hit.transform.animation.isPlaying)
									{
										hit.transform.gameObject.animation.CrossFade(inter.doorOpenAnimation);
										if(inter.doorOpenSfx)
										{
											AudioSource.PlayClipAtPoint(inter.doorOpenSfx, hit.transform.position);
										}
										inter.isClosed = false;
									}
								}
							}
							else
							{
								if(!hit.transform.animation.isPlaying)
								{
									hit.transform.gameObject.animation.CrossFade(inter.closeAnimation);
									if(inter.closeSfx)
									{
										AudioSource.PlayClipAtPoint(inter.closeSfx, hit.transform.position);
									}
									inter.isClosed = true;
								}
							}
						}
						else
						{
							// Physical doors use the same first-click unlock step, then get set up
							// for mouse steering instead of an animation.
							if(inter.onetimelocked == false && inter.unlockSfx)
							{
								if(inter.openedText != string.Empty)
								{
									viewedText = inter.openedText;
									ShowSubtitle();
								}
								AudioSource.PlayClipAtPoint(inter.unlockSfx, hit.transform.position);
								inter.onetimelocked = true;
							}
							else
							{
								if(!inter.unlockSfx && inter.openedText != string.Empty && inter.onetimelocked != true)
								{
									viewedText = inter.openedText;
									ShowSubtitle();
									inter.onetimelocked = true;
								}
								//Apply Door Physisc
								usedoorphysics = true;
								door = hit.transform.gameObject;
								// A HingeJoint is added only if missing, and its axis is set to
								// world-up Y so the door swings horizontally.
								if(!door.hingeJoint)
								{
									door.AddComponent("HingeJoint");
								}
								if(door.hingeJoint)
								{
									door.hingeJoint.axis = new Vector3(0f, 1f, 0f);
								}
								// Removing the constraints lets the hinge and ApplyDoorPhysics
								// move the door; reaching a limit freezes it again.
								door.rigidbody.constraints = RigidbodyConstraints.None;
								doorinter = door.GetComponent<Interactable>();
							}
						}
					}
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.Door && inter.locked == true)
					{
						// A locked door plays its doorLocked clip if one is set and shows its
						// examineText.
						if(viewobject.GetComponent<Interactable>().doorLocked)
						{
							AudioSource.PlayClipAtPoint(inter.doorLocked, hit.transform.position);
						}
						viewedText = viewobject.GetComponent<Interactable>().examineText;
						ShowSubtitle();
					}
					//Battery recharge use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.battery)
					{
						// Moves the flashlight transform to the camera's position.
						GetComponent<FPSControllerExtended>().flash.position = Camera.main.transform.position;
						// A negative counter is raised to 0 before the recharge is added. Example:
						// a counter of -3 with a recharge of 10 gives 10, not 7.
						if(GetComponent<FPSControllerExtended>().counter < 0f)
						{
							GetComponent<FPSControllerExtended>().counter = 0f;
						}
						GetComponent<FPSControllerExtended>().counter += inter.batteryRechargeTime;
						GetComponent<FPSControllerExtended>().flashlightTime = GetComponent<FPSControllerExtended>().counter;
						// width2 grows by the same recharge amount as counter.
						GetComponent<FPSControllerExtended>().width2 += inter.batteryRechargeTime;
						if(inter.pickupSfx)
						{
							AudioSource.PlayClipAtPoint(inter.pickupSfx, transform.position);
						}
						Destroy(hit.transform.gameObject);
					}
					//First Aid Kit use
					if(Input.GetMouseButtonDown(0) && objecttype == objtype.first)
					{
						// hp is the health missing from 100. Example: with healthAmount 30, health
						// 50 gives 80, while health 80 (20 missing) is capped at 100.
						float hp = 100 - GetComponent<HealthComponent>().health;
						if(hp >= inter.healthAmount)
						{
							GetComponent<HealthComponent>().health += inter.healthAmount;
						}
						else
						{
							GetComponent<HealthComponent>().health = 100;
						}
						if(inter.healthPickupSfx)
						{
							AudioSource.PlayClipAtPoint(inter.healthPickupSfx, transform.position);
						}
						Destroy(hit.transform.gameObject);
					}
				}
				else
				{
					// The ray hit something without an Interactable: remove the last outline and
					// show the default cursor.
					if(viewobject && viewobject.GetComponentInChildren<Interactable>().isHighlightable)
					{
						foreach(Renderer r in viewobject.GetComponentsInChildren<Renderer>())
						{
							r.material.shader = iniShader;
						}
					}
					this.currentCursor = true;
					isInView = false;
				}
			}
			else
			{
				// Nothing was hit. The outline is removed, and the cursor is left alone while a
				// door is being steered.
				if(viewobject && viewobject.GetComponentInChildren<Interactable>().isHighlightable)
				{
					foreach(Renderer r in viewobject.GetComponentsInChildren<Renderer>())
					{
						r.material.shader = iniShader;
					}
				}
				if(!usedoorphysics)
				{
					this.currentCursor = true;
				}
				isInView = false;
			}
		}
	}
	// Releasing the left button drops a held object, so grabbing lasts only while the button stays
	// down. The doc and viewMode checks keep this from firing while ray is off for reading or a
	// cutscene.
	if(ray == false && showdoc == false && viewMode == false && Input.GetMouseButtonUp(0))
	{
		if(pickedObject)
		{
			// Undoes the drag setup: unparents the object, freezes it in place, restores walkSpeed
			// and the jump, sprint, crouch and look controls, and stops the drag sound.
			if(pickedObject.GetComponent<Interactable>().isPull == true)
			{
				ispull = false;
				pickedObject.transform.parent = null;
				pickedObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				GetComponent<CharacterMotor>().movement.maxBackwardsSpeed = GetComponent<FPSControllerExtended>().walkSpeed;
				GetComponent<CharacterMotor>().movement.maxForwardSpeed = GetComponent<FPSControllerExtended>().walkSpeed;
				GetComponent<CharacterMotor>().movement.maxSidewaysSpeed = GetComponent<FPSControllerExtended>().walkSpeed;
				GetComponent<CharacterMotor>().inputJump = true;
				GetComponent<FPSControllerExtended>().canSprint = true;
				GetComponent<FPSControllerExtended>().canCrouch = true;
				GetComponent<MouseLook>().enabled = true;
				Camera.main.GetComponent<MouseLook>().enabled = true;
				if(pickedObject.audio.isPlaying)
				{
					pickedObject.audio.Stop();
				}
			}
			// Shared by both modes: removes the joint if one exists, turns gravity back on and
			// frees the player to aim the ray again.
			Destroy(pickedObject.GetComponent<FixedJoint>());
			pickedObject.collider.attachedRigidbody.useGravity = true;
			pickedObject = null;
			showEye = true;
			ray = true;
		}
	}
}

void FixedUpdate()
{
	// Only a held, non-pull object can be thrown. throwClick is cleared after every fixed step, so
	// a right click made while not holding anything cannot throw later.
	if(throwClick && ray == false && showdoc == false && viewMode == false && ispull == false)
	{
		// DestroyImmediate removes the joint before AddForce in the same step; Destroy would leave
		// it attached until the end of the frame.
		DestroyImmediate(pickedObject.GetComponent<FixedJoint>());
		pickedObject.collider.attachedRigidbody.useGravity = true;
		// Force is the player-to-object offset times throwForce. Example: an object 1.5 units
		// ahead with throwForce 5 gets a force of 7.5 along that direction.
		pickedObject.rigidbody.AddForce((pickedObject.transform.position - this.transform.position) * this.throwForce);
		showEye = true;
		ray = true;
		pickedObject = null;
	}
	throwClick = false;
}

void OnGUI () {
	if(this.currentCursor == false)
	{
		// The examine icon appears only when examineText is neither empty nor the "Examine text
		// here..." placeholder. Static, Door, doc and camCut icons are centred; for the other
		// types the examine icon sits right of and below the centre and the action icon to its
		// left.
		switch(objecttype)
		{
		case objtype.Static:
			if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2 - this.examineCursor.width / 2, Screen.height / 2 - this.examineCursor.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
			}
			break;
		case objtype.Physical:
			if(showEye)
			{
				if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
				{
					GUI.DrawTexture(new Rect(Screen.width / 2, Screen.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
				}
				GUI.DrawTexture(new Rect(Screen.width / 2 - this.grabUseCursor.width, Screen.height / 2, this.grabUseCursor.width, this.grabUseCursor.height), this.grabUseCursor);
			}
			else
			{
				GUI.DrawTexture(new Rect(Screen.width / 2 - this.grabUseCursor.width, Screen.height / 2, this.grabUseCursor.width, this.grabUseCursor.height), this.grabUseCursor);
			}
			break;
		case objtype.Key:
			if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2, Screen.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
			}
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.pickupCursor.width, Screen.height / 2, this.pickupCursor.width, this.pickupCursor.height), this.pickupCursor);
			break;
		case objtype.weapon:
			if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2, Screen.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
			}
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.pickupCursor.width, Screen.height / 2, this.pickupCursor.width, this.pickupCursor.height), this.pickupCursor);
			break;
		case objtype.Door:
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.grabUseCursor.width / 2, Screen.height / 2 - this.grabUseCursor.height / 2, this.grabUseCursor.width, this.grabUseCursor.height), this.grabUseCursor);
			break;
		case objtype.battery:
			if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2, Screen.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
			}
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.pickupCursor.width, Screen.height / 2, this.pickupCursor.width, this.pickupCursor.height), this.pickupCursor);
			break;
		case objtype.first:
			if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2, Screen.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
			}
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.pickupCursor.width, Screen.height / 2, this.pickupCursor.width, this.pickupCursor.height), this.pickupCursor);
			break;
		case objtype.doc:
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.examineCursor.width / 2, Screen.height / 2 - this.examineCursor.height / 2, this.examineCursor.width, this.examineCursor.height), this.pickupCursor);
			break;
		case objtype.flash:
			if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2, Screen.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
			}
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.pickupCursor.width, Screen.height / 2, this.pickupCursor.width, this.pickupCursor.height), this.pickupCursor);
			break;
		case objtype.triger:
			// An exhausted trigger (count 0) draws no icon at all.
			if(viewobject.GetComponent<Interactable>().triggerCount == -1 || viewobject.GetComponent<Interactable>().triggerCount > 0)
			{
				if(viewobject && viewobject.GetComponent<Interactable>().examineText != "Examine text here..." && viewobject.GetComponent<Interactable>().examineText != string.Empty)
				{
					GUI.DrawTexture(new Rect(Screen.width / 2, Screen.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
				}
				GUI.DrawTexture(new Rect(Screen.width / 2 - this.grabUseCursor.width, Screen.height / 2, this.grabUseCursor.width, this.grabUseCursor.height), this.grabUseCursor);
			}
			break;
		case objtype.camCut:
			if(viewMode == false)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2 - this.examineCursor.width / 2, Screen.height / 2 - this.examineCursor.height / 2, this.examineCursor.width, this.examineCursor.height), this.examineCursor);
			}
			break;
		}
	}
	else
	{
		// The default crosshair is hidden while SampleInventory reports that the inventory is
		// open.
		if(GetComponent<SampleInventory>().isInventory == false)
		{
			GUI.DrawTexture(new Rect(Screen.width / 2 - this.defaultCursor.width / 2, Screen.height / 2 - this.defaultCursor.height / 2, this.defaultCursor.width, this.defaultCursor.height), this.defaultCursor);
		}
	}
	if(showdoc == true)
	{
		// OnGUI can run several times a frame, and each call builds a new style from the viewed
		// document's font, size, style, colour and textOffset, with the offset truncated to whole
		// pixels.
		documentstyle = new GUIStyle();
		documentstyle.font = viewobject.GetComponent<Interactable>().textFont;
		documentstyle.fontSize = viewobject.GetComponent<Interactable>().textFontSize;
		documentstyle.fontStyle = viewobject.GetComponent<Interactable>().textFontStyle;
		documentstyle.normal.textColor = viewobject.GetComponent<Interactable>().textFontColor;
		documentstyle.alignment = TextAnchor.UpperLeft;
		documentstyle.padding.left = (int)viewobject.GetComponent<Interactable>().textOffset.x;
		documentstyle.padding.top = (int)viewobject.GetComponent<Interactable>().textOffset.y;
		if(viewobject.GetComponent<Interactable>().document)
		{
			documentstyle.normal.background = viewobject.GetComponent<Interactable>().document;
			// The box is centred on screen. Example: on a 1920x1080 screen a 600x800 document sits
			// at x = 960 - 300 = 660 and y = (1080 - 800) / 2 = 140.
			GUI.Box(new Rect((Screen.width / 2) - (viewobject.GetComponent<Interactable>().documentwidth / 2f), (Screen.height - viewobject.GetComponent<Interactable>().documentHeight) / 2f, viewobject.GetComponent<Interactable>().documentwidth, viewobject.GetComponent<Interactable>().documentHeight), viewobject.GetComponent<Interactable>().examineText, documentstyle);
		}
		else
		{
			// Without a document texture, a default-skin box gives the background and a second box
			// with the text style draws the text over it.
			GUI.Box(new Rect((Screen.width / 2) - (viewobject.GetComponent<Interactable>().documentwidth / 2f), (Screen.height - viewobject.GetComponent<Interactable>().documentHeight) / 2f, viewobject.GetComponent<Interactable>().documentwidth, viewobject.GetComponent<Interactable>().documentHeight), string.Empty);
			GUI.Box(new Rect((Screen.width / 2) - (viewobject.GetComponent<Interactable>().documentwidth / 2f), (Screen.height - viewobject.GetComponent<Interactable>().documentHeight) / 2f, viewobject.GetComponent<Interactable>().documentwidth, viewobject.GetComponent<Interactable>().documentHeight), viewobject.GetComponent<Interactable>().examineText, documentstyle);
		}
	}
}

void OnControllerColliderHit (ControllerColliderHit hit)
{
	Rigidbody body = hit.collider.attachedRigidbody;
	
	// Only movable, non-kinematic bodies are pushed.
	if (body == null || body.isKinematic)
	{
		return;
	}
	
	// A move direction with y below -0.3, such as landing on top of a body, does not push it.
	if (hit.moveDirection.y < -0.3F)
	{
		return;
	}
	
	Vector3 pushDir = new Vector3 (hit.moveDirection.x, 0, hit.moveDirection.z);
	
	// The body's velocity is set, not added to. Example: a moveDirection of (0.6, -0.2, 0.8) with
	// pushPower 2 gives (1.2, 0, 1.6).
	body.velocity = pushDir * pushPower;
}

void ShowSubtitle()
{
	// Text equal to the placeholder string is never shown, matching the placeholder check in
	// OnGUI.
	if(viewedText != "Examine text here...")
	{
		guimanager.style = this.style;
		guimanager.text = viewedText;
		guimanager.texttime = examineTextTime;
		// The coroutine is started by name, so the StopCoroutine("textCount") calls elsewhere can
		// stop it.
		guimanager.StartCoroutine("textCount");
	}
}

void ApplyDoorPhysics()
{
	// Releasing the button ends steering, but the hinge and free constraints stay until a limit is
	// reached.
	if(Input.GetMouseButtonUp(0))
	{
		usedoorphysics = false;
		GetComponent<MouseLook>().enabled = true;
		Camera.main.gameObject.GetComponent<MouseLook>().enabled = true;
		door.audio.Stop();
	}
	// The door turns only while usedoorphysics is set and vertical mouse movement passes the 0.1
	// dead zone. Example: openForce 90 at 60 frames per second turns it 1.5 degrees per frame.
	// Mouse look is paused so the same movement does not also tilt the view.
	if(Input.GetAxis("Mouse Y") > 0.1 && usedoorphysics == true)
	{
		GetComponent<MouseLook>().enabled = false;
		Camera.main.gameObject.GetComponent<MouseLook>().enabled = false;
		if(doorinter.openClockwise)
		{
			door.transform.Rotate(0f, doorinter.openForce * Time.deltaTime, 0f);
		}
		else
		{
			door.transform.Rotate(0f, -1f * doorinter.openForce * Time.deltaTime, 0f);
		}
		// A sound starts only when none is playing, so continuous dragging does not restart the
		// clip every frame.
		if(!door.audio.isPlaying)
		{
			if(doorinter.doorOpenSfx)
			{
				door.audio.clip = doorinter.doorOpenSfx;
				door.audio.loop = false;
				door.audio.Play();
			}
		}
	}
	else if(Input.GetAxis("Mouse Y") < -0.1 && usedoorphysics == true)
	{
		GetComponent<MouseLook>().enabled = false;
		Camera.main.gameObject.GetComponent<MouseLook>().enabled = false;
		if(doorinter.openClockwise)
		{
			door.transform.Rotate(0f, -1f * doorinter.openForce * Time.deltaTime, 0f);
		}
		else
		{
			door.transform.Rotate(0f, doorinter.openForce * Time.deltaTime, 0f);
		}
		if(!door.audio.isPlaying)
		{
			if(doorinter.closeSfx)
			{
				door.audio.clip = doorinter.closeSfx;
				door.audio.loop = false;
				door.audio.Play();
			}
		}
	}
	// localEulerAngles.y is reported from 0 to 360, so the limits must be given in that range.
	// Passing a limit by more than 2 degrees snaps the door to it, plays closedSfx at minAngle,
	// removes the hinge, refreezes the door and ends steering.
	if(doorinter.openClockwise)
	{
		if(door.transform.localEulerAngles.y > (doorinter.maxAngle + 2f) || door.transform.localEulerAngles.y < (doorinter.minAngle - 2f))
		{
			door.audio.Stop();
			if(door.transform.localEulerAngles.y > (doorinter.maxAngle + 2f))
			{
				// The two-argument Vector3 sets z to 0, so snapping also clears any roll.
				door.transform.localEulerAngles = new Vector3(door.transform.localEulerAngles.x, doorinter.maxAngle);
			}
			else if(door.transform.localEulerAngles.y < (doorinter.minAngle - 2f))
			{
				door.transform.localEulerAngles = new Vector3(door.transform.localEulerAngles.x, doorinter.minAngle);
				if(doorinter.closedSfx)
				{
					door.audio.PlayOneShot(doorinter.closedSfx);
				}
			}
			Destroy(door.hingeJoint);
			door.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			usedoorphysics = false;
			GetComponent<MouseLook>().enabled = true;
			Camera.main.gameObject.GetComponent<MouseLook>().enabled = true;
		}
	}
	if(!doorinter.openClockwise)
	{
		// For doors that open the other way, the allowed range is maxAngle - 2 to minAngle + 2, so
		// maxAngle is expected to be the lower value; opening decreases y.
		if(door.transform.localEulerAngles.y > (door.GetComponent<Interactable>().minAngle + 2f) || door.transform.localEulerAngles.y < (door.GetComponent<Interactable>().maxAngle - 2f))
		{
			door.audio.Stop();
			if(door.transform.localEulerAngles.y < (doorinter.maxAngle - 2f))
			{
				door.transform.localEulerAngles = new Vector3(door.transform.localEulerAngles.x, doorinter.maxAngle);
			}
			else if(door.transform.localEulerAngles.y > (doorinter.minAngle + 2f))
			{
				door.transform.localEulerAngles = new Vector3(door.transform.localEulerAngles.x, doorinter.minAngle);
				if(doorinter.closedSfx)
				{
					door.audio.PlayOneShot(doorinter.closedSfx);
				}
			}
			Destroy(door.hingeJoint);
			door.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			usedoorphysics = false;
			GetComponent<MouseLook>().enabled = true;
			Camera.main.gameObject.GetComponent<MouseLook>().enabled = true;
		}	
	}
}
}
