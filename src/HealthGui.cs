using UnityEngine;

[ExecuteInEditMode]
public class HealthGui : MonoBehaviour {
	
	public enum htype {
		Numeric,
		Graphical
	}
	
	public htype guiType; //Set this to know what type of Health GUI we want.
	public Texture2D healthBar; //If we want a graphical Health GUI, we set this.
	/// <summary>
	/// Clamped in Update to 0 to 1 because it is a share of the screen size.
	/// </summary>
	public Vector2 healthGuiPosNormalized =  new Vector2(0.1f,0.1f);  //In normalized cordinates (Because resolutions are different, we save the percentages of the desired position).
	public string textPrefix = "Health: ";	//Set this to have a custom prefix.
	public Color textColor;
	private GUIStyle imgstyle; //Style of the healthbar.
	public int textSize = 12;
	public Font textFont;
	public FontStyle textFontStyle;
	private HealthComponent ph; //HealthComponent.
	private float iniHealth;
	public float healthBarHeight = 22.0f;
	

	void Start () {
		ph = GetComponent<HealthComponent>();
		// The starting health sets the bar's full width in pixels, e.g. 100 health draws a
		// 100-pixel frame.
		iniHealth=ph.health;
		imgstyle = new GUIStyle();
		if (guiType == htype.Graphical)
			imgstyle.normal.background = healthBar;
		imgstyle.fontSize = textSize;
		imgstyle.font = textFont;
		imgstyle.fontStyle = textFontStyle;
		imgstyle.normal.textColor = textColor;
	}
	
	void Update()
	{
		healthGuiPosNormalized.x=Mathf.Clamp(healthGuiPosNormalized.x,0.0f,1.0f);
		healthGuiPosNormalized.y=Mathf.Clamp(healthGuiPosNormalized.y,0.0f,1.0f);
	}
	
	void OnGUI() {
		switch (guiType) {
			case htype.Numeric:
				GUI.Label(new Rect (healthGuiPosNormalized.x * Screen.width,healthGuiPosNormalized.y * Screen.height,50,50), textPrefix + ph.health.ToString(), imgstyle);
				break;
			case htype.Graphical:
				GUI.Box (new Rect((healthGuiPosNormalized.x * Screen.width), (healthGuiPosNormalized.y * Screen.height), iniHealth, healthBarHeight),""); //Draw the background.
				// The fill is ph.health pixels wide, so it shrinks one pixel per point lost;
				// negative health gives a width below zero.
				GUI.Label (new Rect ((healthGuiPosNormalized.x * Screen.width), (healthGuiPosNormalized.y * Screen.height),(ph.health), healthBarHeight),"",imgstyle); //Draw the current amount of health.
				break;
		}
		
	}
}
