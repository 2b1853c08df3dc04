/*
 * Draws the subtitle label at the bottom of the screen over an optional background strip while
 * showtext is true; the textCount coroutine shows it for texttime seconds, then hides it.
 */
using UnityEngine;
using System.Collections;

public class SubtitleManager : MonoBehaviour {
	[HideInInspector]
	public float texttime;
	[HideInInspector]
	public string text;
	[HideInInspector]
	public bool showtext;
	[HideInInspector]
	public GUIStyle style = new GUIStyle();
	public Texture2D backgroundTexture;

	private IEnumerator textCount () {
		showtext = true;
		yield return new WaitForSeconds(texttime);
		showtext = false;
	}
	
	private void OnGUI () {
		if (showtext) {
			if (backgroundTexture) {
				GUI.DrawTexture(new Rect(0, Screen.height - 90, Screen.width, 85), backgroundTexture);
			}
			GUI.Label(new Rect(Screen.width/2 - 100, Screen.height - 100, 200, 100), text, style);
		}
	}
}
