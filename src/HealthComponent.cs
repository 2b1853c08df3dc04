using UnityEngine;
using System.Collections;

public class HealthComponent : MonoBehaviour {
		
	public string loadSceneOnDeath;
	public float health = 100;
	public float fallingDamage = 5;
	public Texture2D hurtLayout;
	public float hurtLayoutTime = 0.3f;
	public float hurtDistance = 4;
	private GameObject go; //Container for GUI Texture.
	public float loadDelay = 5;
	
	private SoundsManager soundmgr;
	
	void Start () {
		soundmgr = gameObject.GetComponent<SoundsManager>();
		// This overwrites any Inspector value, so death always reloads the current scene.
		loadSceneOnDeath = Application.loadedLevelName;
	}
	
	void Update () {
		
		if (health <= 0) {
				if ( loadSceneOnDeath != "" ) {
					// Waits for the hurt sound to finish; the coroutine starts again every frame
					// after that while health is 0 or less.
					if (!audio.isPlaying) {
						StartCoroutine ("loadScene");
				}
			}
		}
	}
		
	void SubtractHealth(float healthAmount) {
		
		if (hurtLayout) { //If we have the texture.
			// Each hit makes its own overlay, which its own showhurt clears and removes.
			go = new GameObject ("HurtLayout");
			go.transform.position = Vector3.zero;
			go.AddComponent ("GUITexture");
			go.guiTexture.pixelInset = new Rect (0, 0, Screen.width, Screen.height); //Set the pixel width and height.
			
			StartCoroutine(showhurt(go));
		} 
		// Health is not clamped and can go below zero.
		health -= healthAmount;
		
		if(soundmgr.hurtSfx){audio.PlayOneShot(soundmgr.hurtSfx);}
	}
	
	IEnumerator showhurt(GameObject go) {
		go.guiTexture.texture = hurtLayout; //Show the hurt image.
		
		yield return new WaitForSeconds(hurtLayoutTime); //Wait seconds.
		
		go.guiTexture.texture = null; //Hide the hurt image.
		Destroy(go);
	}
	
	
		IEnumerator loadScene() {
		yield return new WaitForSeconds(loadDelay);
		Application.LoadLevel (loadSceneOnDeath);
	}
	
}
