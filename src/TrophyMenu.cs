/*
 * Draws a back button for the trophy screen and goes back to the Menu scene when the button or the
 * Escape key is pressed. Button size and height are screen fractions, turned into pixels in Start.
 */
using UnityEngine;

public class TrophyMenu : MonoBehaviour
{
	public GUIStyle backButton;
	
	private float buttonY = 0.9f;						// Height starting point of the back button
	
	private Vector2 buttonDimensions = new Vector2(0.4333f, 0.0936f);	// Size of the back button
	
	void Start()
	{
		buttonY *= Screen.height;
		
		this.buttonDimensions.x *= Screen.width;
		this.buttonDimensions.y *= Screen.height;
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			PlayClickSound();
			Application.LoadLevel("Menu");
		}
	}
	
	private void PlayClickSound()
	{
		if(SoundManager.soundManager != null)
		{
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
		}
	}
	
	private void OnGUI()
	{
		// The button is centred across the screen, with its top at buttonY pixels.
		if(GUI.Button(new Rect((Screen.width / 2f) - 
								(buttonDimensions.x / 2), 
								buttonY, 
								buttonDimensions.x, 
								buttonDimensions.y), "", backButton))
		{
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BOOP);
			Application.LoadLevel("Menu");
		}
	}
}
