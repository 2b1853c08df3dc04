/*
 * Pauses the game and shows an IMGUI list of the documents kept as children of the Player's
 * "Documents" object; clicking an entry opens that document using the text, font and background
 * from its Interactable. Update handles the key state: the inventory key or Escape closes the list
 * and unpauses, while Escape or the left mouse button closes an open document back to the list.
 * Pausing sets timeScale to 0, frees the cursor and disables both MouseLook components, and
 * unpausing reverses each step. The GUI styles are built once in Start from the inspector font
 * settings.
 */
using UnityEngine;

public class SampleInventory : MonoBehaviour {
	[HideInInspector]
	public bool isInventory;
	public KeyCode inventoryKey = KeyCode.I;
	public Texture2D inventoryBackground;
	
	private GUIStyle style;
	private GUIStyle titlestyle;
	public float inventoryBoxWidth = 400f;
	/// <summary>
	/// Running y position of the next button; OnGUI resets it to 60 each pass so the list starts
	/// below the 60-pixel title.
	/// </summary>
	private float initialHeight = 60f;
	public string inventoryTitle = "My Documents";
	public Font titleFont;
	public int titleFontSize = 12;
	public Color titleFontColor;
	public FontStyle titleFontStyle;
	private GUIStyle documentstyle;
	private bool isviewing;
	private Interactable viewed;
	private SubtitleManager guimanager;
	private GUIStyle button;
	public Font documentFont;
	public int documentFontSize = 18;
	public FontStyle documentFontStyle;
	public Color documentFontColor;
	
	void Start () {
		style = new GUIStyle();
		titlestyle = new GUIStyle();
		documentstyle = new GUIStyle();
		
		style.normal.background = inventoryBackground;
		
		titlestyle.alignment = TextAnchor.MiddleCenter;
		titlestyle.font = titleFont;
		titlestyle.fontSize = titleFontSize;
		titlestyle.fontStyle = titleFontStyle;
		titlestyle.normal.textColor = titleFontColor;
		
		guimanager = FindObjectOfType(typeof(SubtitleManager)) as SubtitleManager;

		button = new GUIStyle();
		button.font = documentFont;
		button.fontSize = documentFontSize;
		button.fontStyle = documentFontStyle;
		button.normal.textColor = documentFontColor;
	}
	
	void Update () {
		// Closing is checked first and returns, so the same key press cannot fall through and
		// reopen the list.
		if (Input.GetKeyDown(inventoryKey) || Input.GetKeyDown(KeyCode.Escape)) {
			if (!isviewing && isInventory) {
				isInventory = false;
				DePauseGame();
				GetComponent<FPInteraction>().currentCursor = true;
				return;
			}
		}
		// Opening is blocked while a document is open or FPInteraction.showdoc is set; it also
		// hides any subtitle and stops its timer coroutine.
		if (!isviewing && Input.GetKeyDown(inventoryKey) && !GetComponent<FPInteraction>().showdoc) {
			initialHeight = 60f;
			isInventory = true;
			GetComponent<FPInteraction>().currentCursor = false;
			guimanager.showtext = false;
			guimanager.StopCoroutine("textCount");
			pauseGame();
		}
		
		if (isviewing) {
			// isInventory stays true, so closing a document goes back to the list rather than to
			// the game.
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButton(0)) {
				isviewing = false;
			}
		}
	}

	private void pauseGame () {
		Screen.showCursor = true;
	        Screen.lockCursor = false;
	        GetComponent<MouseLook>().enabled = false;
	        Camera.main.GetComponent<MouseLook>().enabled = false;
	        // timeScale 0 halts time-driven motion, but Update still runs, which lets the key
	        // presses above close the inventory.
	        Time.timeScale = 0;
	}
	
	void OnGUI () {
		if (isInventory && !isviewing) {
			if (!inventoryBackground) {
				GUI.Box(new Rect(Screen.width/2 - inventoryBoxWidth/2, 0, inventoryBoxWidth, Screen.height), string.Empty);
			}
			else {
				GUI.Box(new Rect(Screen.width/2 - inventoryBoxWidth/2, 0, inventoryBoxWidth, Screen.height), string.Empty, style);
			}
			GUI.Label (new Rect(Screen.width/2 - inventoryBoxWidth/2, 0, inventoryBoxWidth, 60), inventoryTitle, titlestyle);
			// Looked up on every GUI pass; each child must carry an Interactable.
			Transform tr = GameObject.FindGameObjectWithTag("Player").transform.FindChild("Documents");
			int childs = tr.childCount;
			initialHeight = 60f;
			for (int i=0;i<childs;i++) {
				Interactable cr = tr.GetChild(i).GetComponent<Interactable>();		
				// Buttons are 50 pixels high and 60 apart: the first sits at y 60, the third at
				// 180.
				if (GUI.Button(new Rect(Screen.width/2 - inventoryBoxWidth/2 + 20, initialHeight, inventoryBoxWidth - 40, 50), cr.documentName, button)) {
					viewed = cr;
					isviewing = true;
					Camera.main.audio.PlayOneShot(cr.readSfx);
					// Stops drawing the rest of the list this pass, since the open document
					// replaces it.
					break;
				}
				initialHeight += 60;
			}
		}
		if (isviewing) {
			documentstyle.font = viewed.textFont;
			documentstyle.fontSize = viewed.textFontSize;
			documentstyle.fontStyle = viewed.textFontStyle;
			documentstyle.normal.textColor = viewed.textFontColor;
			documentstyle.alignment = TextAnchor.UpperLeft;
			documentstyle.padding.left = (int)viewed.textOffset.x;
			documentstyle.padding.top = (int)viewed.textOffset.y;
			documentstyle.normal.background = viewed.document;
			if (viewed.document) {
				// Centered on screen: with a screen 1080 high and documentHeight 600, the top edge
				// is at 240.
				GUI.Box(new Rect(Screen.width/2 - viewed.documentwidth/2, (Screen.height - viewed.documentHeight)/2f, viewed.documentwidth, viewed.documentHeight), viewed.examineText, documentstyle);
			}
			else {
				// With no document texture, a default box is drawn first as the frame, then the
				// text over it.
				GUI.Box(new Rect(Screen.width/2 - viewed.documentwidth/2, (Screen.height - viewed.documentHeight)/2f, viewed.documentwidth, viewed.documentHeight), string.Empty);
				GUI.Box(new Rect(Screen.width/2 - viewed.documentwidth/2, (Screen.height - viewed.documentHeight)/2f, viewed.documentwidth, viewed.documentHeight), viewed.examineText, documentstyle);
			}
		}
	}
	private void DePauseGame () {
		Screen.showCursor = false;
	        Screen.lockCursor = true;
	        GetComponent<MouseLook>().enabled = true;
	        Camera.main.GetComponent<MouseLook>().enabled = true;
	        Time.timeScale = 1;
	}
}
