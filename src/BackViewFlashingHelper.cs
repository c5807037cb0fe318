/*
 * Shows a flashing helper panel until the first left click, which unpauses the level, plays a
 * swish and starts sliding the panel down; Update animates y while OnGUI draws both labels from
 * it.
 */
using UnityEngine;

public class BackViewFlashingHelper : MonoBehaviour {
	
	public BackViewLevel level;
	public GUIStyle helperText;
	public GUIStyle helperPanel;
	public Vector2 textDimensions;
	public float flashRate = 2;
	public float y;
	public float height;
	private float initY;
	private float beginTime;
	
	bool displaying = true;
	float transitionDuration = .5f;
	
	// Use this for initialization
	void Start () {
		initY = y;
		level.Pause( false );
	}
	
	// Update is called once per frame
	void Update () {
		
		// With flashRate 2, alpha rises from 0 to 1 in half a second, then falls again.
		float lerpValue = Mathf.PingPong( Time.time*flashRate, 1 );
		Color col = renderer.material.color;
		col.a = lerpValue;
		renderer.material.color = col;
		
		if( Input.GetMouseButtonDown(0) && displaying ) {
			Begin();
		}
		
		if( !displaying ) {
			// Mathf.Lerp clamps, so y holds at 1 after transitionDuration, with the panel's top at
			// the screen's bottom.
			float lerpTime = (Time.time-beginTime)/transitionDuration;
			y = Mathf.Lerp( initY, 1.0f, lerpTime );
		}
		
	}
	
	void Begin() {
		level.Unpause();
		displaying = false;
		beginTime = Time.time;
		SoundManager.soundManager.PlayButtonClick( SoundManager.MenuClicks.SWISH );
	}
	
	void OnGUI() {
		Rect rect = new Rect( 0, Screen.height*y, Screen.width, Screen.height*height );
		Rect textRect = rect;
		
		textRect.x += Screen.width*.05f;
		textRect.y += Screen.height*.05f;
		
		textRect.width = Screen.width * textDimensions.x;
		textRect.height = Screen.height * textDimensions.y;
		
		GUI.Label( rect, string.Empty, helperPanel );
		GUI.Label( textRect, string.Empty, helperText );
	}
}
