/*
 * Shows one trophy at a time and lets the player step through them with GUI arrows. Update runs
 * the sequence: for a trophy that is not completed, the light first fades out, then the old and
 * new trophies slide past each other, then the light fades back up for a completed one, and the
 * shown trophy rotates by itself or under a finger drag. An info panel slides and fades between
 * hidden and shown positions with a timed transition. CheckLights and ChangeDescription read
 * completion from ProgressTracker each time the displayed trophy changes.
 */
using UnityEngine;

public class TrophyController : MonoBehaviour
{
	public enum SwitchingDirection { Left, Right }
	
	public GameObject[] trophies;
	
	public Transform leftOffscreenPoint;
	public Transform onScreenPoint;
	public Transform rightOffscreenPoint;
	/// <summary>
	/// Index into trophies of the trophy on screen; previousTrophy is the one sliding out during a
	/// switch.
	/// </summary>
	public int displayedTrophy = 0;
	public int previousTrophy = 0;
	public Light trophyLight;
	
	private float switchStartTime;
	public float switchDuration = 0.8f;
	private SwitchingDirection switchingDirection;
	public bool switching = false;
	
	public float rotationRate = 0.5f;
	public float rotationStartDelay = 2f;
	
	/// <summary>
	/// LightsDown holds the trophy switch back until the light reaches zero; LightsUp runs only
	/// after a switch ends.
	/// </summary>
	public enum LightState {LightsUp, LightsDown, NoChange};
	public LightState lightState = LightState.NoChange;
	public float lightChangeRate = 1f;
	public float targetLightIntensity;
	private float lightChangeStart;
	private bool adjustingLight;
	private float lastManualRotate;
	public float sensitivity = 0.005f;
	
	// A locked trophy graphic that goes over the trophy if you don't have it yet.
	public Texture2D lockTexture;
	
	public Texture2D leftArrow;
	public Texture2D rightArrow;
	
	/// <summary>
	/// Arrow size, arrow Y and the info panel values start as fractions of the screen and become
	/// pixels in Start.
	/// </summary>
	private Vector2 arrowButtonDimensions = new Vector2(0.26666f, 0.14988f);
	private float arrowButtonY = 0.46299f;					// Height starting point of the left/right arrow buttons
	
	private Vector2 buttonDimensions = new Vector2(0.4333f, 0.09368f);
	
	public GUIStyle upArrow;
	public GUIStyle downArrow;
	public GUIStyle leftArrowStyle;
	public GUIStyle rightArrowStyle;
	
	public Vector2 infoPanelShowPosition = new Vector2(0f, 0f);
	public Vector2 infoPanelHidePosition = new Vector2(0f, -0.3f);
	public Vector2 infoPanelDimensions = new Vector2(1f, 0.4f);
	public GUIStyle infoPanel;
	
	public GUIStyle description;
	public Vector2 descriptionOffset = new Vector2(0.01f, 0.01f);
	public Vector2 descriptionDimensions = new Vector2(1f, 0.4f);
	
	public Vector2 arrowOffset = new Vector2(0f, 0f);
	public Vector2 arrowDimensions = new Vector2(0.05f, 0.05f);
	
	public float transitionDuration = 0.5f;
	public float transitionStart;
	/// <summary>
	/// The info panel eases between hidden and shown; GetTransitionTime turns this state into
	/// progress from 0 to 1.
	/// </summary>
	public enum TransitionState {TransitionOn, TransitionOff, Showing, Hidden}
	public TransitionState transitionState = TransitionState.Hidden;
	
	public Texture2D[] trophyDescriptions;
	
	private bool showingDescription;
	
	void Start()
	{
		DisplayTrophyImmediately(0);
		
		// Each fraction is multiplied by the screen size once here, so Start must run only once or
		// sizes would compound.
		arrowButtonDimensions.x *= Screen.width;
		arrowButtonDimensions.y *= Screen.height;
		
		arrowButtonY *= Screen.height;
		
		buttonDimensions.x *= Screen.width;
		buttonDimensions.y *= Screen.height;
		
		infoPanelShowPosition.x *= Screen.width;
		infoPanelShowPosition.y *= Screen.height;
		infoPanelHidePosition.x *= Screen.width;
		infoPanelHidePosition.y *= Screen.height;
		
		infoPanelDimensions.x *= Screen.width;
		infoPanelDimensions.y *= Screen.height;
	}
	
	void Update()
	{
		HandleTransitions();
		
		// Handle light changes and trophy switching
		if(lightState == LightState.LightsDown)
		{
			AdjustLights();
			
			if(trophyLight.intensity <= 0f)
			{
				lightState = LightState.NoChange;
				switchStartTime = Time.time;
			}
		}
		else
		{
			if(switching)
			{
        		// Progress runs from 0 to 1 over switchDuration; clamping stops the last frame
        		// from overshooting the target points.
        		float t = Mathf.Clamp01((Time.time - switchStartTime) / switchDuration);
				
				switch(switchingDirection)
				{
					// Left brings the new trophy in from the right and sends the old one off to
					// the left; Right mirrors this.
					case SwitchingDirection.Left:
						MoveTrophyBetweenPoints(displayedTrophy, rightOffscreenPoint.position, onScreenPoint.position, t);
						MoveTrophyBetweenPoints(previousTrophy, onScreenPoint.position, leftOffscreenPoint.position, t);
						break;
					case SwitchingDirection.Right:
						MoveTrophyBetweenPoints(displayedTrophy, leftOffscreenPoint.position, onScreenPoint.position, t);
						MoveTrophyBetweenPoints(previousTrophy, onScreenPoint.position, rightOffscreenPoint.position, t);
						break;
				}
				
				if(t >= 1)
				{
					switching = false;
					// Restarting the light clock here makes the LightsUp fade time its lerp from
					// the end of the slide.
					lightChangeStart = Time.time;
				}
			}
			else if(lightState == LightState.LightsUp)
			{
				AdjustLights();						// Don't adjust lights during the switch.
				
				if(trophyLight.intensity >= 0.5f)
				{
					lightState = LightState.NoChange;
				}
			}
			
			Rotate();
		}
	}	// End Update()
	
	void HandleTransitions()
	{
		if(transitionState == TransitionState.TransitionOn)
		{
			if(GetTransitionTime() >= 1f)
			{
				transitionState = TransitionState.Showing;
			}
		}
		else if(transitionState == TransitionState.TransitionOff)
		{
			if(GetTransitionTime() <= 0)
			{
				transitionState = TransitionState.Hidden;
			}
		}
	}
	
	// Rotates the displayed trophy with user input
	public void Rotate()
	{
		DragToRotate();
		
		// Auto-rotation resumes only rotationStartDelay seconds after the last drag.
		if(Time.time > lastManualRotate + rotationStartDelay)
		{
			trophies[displayedTrophy].transform.RotateAroundLocal(Vector3.forward, rotationRate * Time.deltaTime);
		}
	}
	
	// Rotates the trophy via dragging one finger around.
	public void DragToRotate()
	{
		if(!switching && Input.touchCount >= 1)
		{
			// Horizontal finger movement is negated and scaled by sensitivity to give the rotation
			// step.
			float delta = -Input.GetTouch(0).deltaPosition.x;
			trophies[displayedTrophy].transform.RotateAroundLocal(Vector3.forward, delta * sensitivity);
			lastManualRotate = Time.time;
		}
	}
	
	// Moves a trophy between two points at a specified speed (simulates % of movement that has been done with t)
	public void MoveTrophyBetweenPoints(int trophy, Vector3 p1, Vector3 p2, float t)
	{
		trophies[trophy].transform.position = Vector3.Slerp(p1, p2, t);
	}
	
	public void DisplayTrophy(int trophy)
	{
		// Indices outside 0 to 8 are ignored.
		if(trophy < 0 || trophy > 8)
		{
			return;
		}
		
		// If the trophy index number has been increased, move the trophy to the left, otherwise to the right
		if(trophy > displayedTrophy || (trophy == 0 && displayedTrophy == trophies.Length - 1))
		{
			if((trophy == (trophies.Length - 1)) && displayedTrophy == 0)
			{
				switchingDirection = SwitchingDirection.Right;
			}
			else
			{
				switchingDirection = SwitchingDirection.Left;
			}
		}
		else
		{
			switchingDirection = SwitchingDirection.Right;
		}
		
		previousTrophy = displayedTrophy;
		displayedTrophy = trophy;
		// The incoming trophy starts unrotated, and clearing lastManualRotate lets auto-rotation
		// start at once.
		trophies[displayedTrophy].transform.rotation = Quaternion.identity;
		switchStartTime = Time.time;
		switching = true;
		lastManualRotate = 0f;
		
		CheckLights();
		ChangeDescription();
	}
	
	public void DisplayTrophyImmediately(int trophy)
	{
		if(trophy < 0 || trophy > 6)
		{
			return;
		}
		
		displayedTrophy = trophy;
		switchStartTime = Time.time + switchDuration;
		switching = false;
		trophies[displayedTrophy].transform.position = onScreenPoint.transform.position;
		
		CheckLights();
		ChangeDescription();
	}
	
	public void CheckLights()
	{
		if(ProgressTracker.progressTracker.IsTrophyCompleted(displayedTrophy))
		{
			// The target is checked first, so a new fade starts only when the wanted intensity
			// changes.
			if(targetLightIntensity != 0.5f)
			{
				targetLightIntensity = 0.5f;
				lightChangeStart = Time.time;
				adjustingLight = true;
				lightState = LightState.LightsUp;
			}
		}
		else if(targetLightIntensity != 0f)
		{
			targetLightIntensity = 0f;
			lightChangeStart = Time.time;
			adjustingLight = true;
			lightState = LightState.LightsDown;
		}
	}
	
	public void ChangeDescription()
	{
		if(ProgressTracker.progressTracker.IsTrophyCompleted(displayedTrophy))
		{
			description.normal.background = trophyDescriptions[displayedTrophy];
		}
		else
		{
			// A locked trophy has no description, so an open or opening panel is set to close.
			description.normal.background = null;
			if(transitionState == TransitionState.TransitionOn || transitionState == TransitionState.Showing)
			{
				StartTransition();
			}
		}
	}
	
	public void AdjustLights()
	{
		// Each frame moves intensity a share t of the remaining gap, and t grows to 1 over
		// switchDuration. That gives an easing curve that reaches the target exactly once t is 1,
		// since Lerp clamps t.
		float t = (Time.time - lightChangeStart) / switchDuration;
		trophyLight.intensity = Mathf.Lerp(trophyLight.intensity, targetLightIntensity, t);
	}
	
	private float GetTransitionTime()
	{
		switch(transitionState)
		{
			case TransitionState.Hidden:
				return 0f;
			case TransitionState.Showing:
				return 1f;
			case TransitionState.TransitionOff:
				return Mathf.Clamp01(1f - ((Time.time - transitionStart) / transitionDuration));
			case TransitionState.TransitionOn:
				return Mathf.Clamp01((Time.time - transitionStart) / transitionDuration);
		}
		
		return 0f;
	}
	
	private void StartTransition()
	{
		// Reversing keeps current progress so the panel doesn't jump. With duration 0.5 and
		// opening progress 0.4, closing sets the start 0.3 seconds back, and the closing formula
		// gives 1 - 0.3/0.5 = 0.4 again.
		float t = GetTransitionTime();
		switch(transitionState)
		{
		case TransitionState.Hidden:
		case TransitionState.TransitionOff:
			transitionState = TransitionState.TransitionOn;
			transitionStart = Time.time - (t * transitionDuration);
			break;
		case TransitionState.Showing:
		case TransitionState.TransitionOn:
			transitionState = TransitionState.TransitionOff;
			transitionStart = Time.time - ((1 - t) * transitionDuration);
			break;
		}
	}
	
	private void PlayClickSound()
	{
		if(SoundManager.soundManager != null)
		{
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
		}
	}
	
	private void PlayOpenSound()
	{
		if(SoundManager.soundManager != null)
		{
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.SWISH);
		}
	}
	
	private void OnGUI()
	{
		bool completed = ProgressTracker.progressTracker.IsTrophyCompleted(displayedTrophy);
		
		if(GUI.Button(new Rect(Screen.width - arrowButtonDimensions.x, 
								arrowButtonY, 
								arrowButtonDimensions.x, 
								arrowButtonDimensions.y), 
								"", rightArrowStyle))
		{
			// Arrow presses are ignored mid-switch; the right arrow wraps to the first index by
			// modulo and the left arrow wraps to the last.
			if(!switching)
			{
				PlayClickSound();
				int newIndex = (displayedTrophy + 1) % trophies.Length;
				DisplayTrophy(newIndex);
			}
		}
		
		if(GUI.Button(new Rect(0, arrowButtonY, 
								arrowButtonDimensions.x, 
								arrowButtonDimensions.y), 
								"", leftArrowStyle))
		{
			if(!switching)
			{
				PlayClickSound();
				int newIndex = (displayedTrophy == 0) ? 
								trophies.Length - 1 : displayedTrophy - 1;
				DisplayTrophy(newIndex);
			}
		}
		
		float lockOffset = 0.17564f * Screen.height;
		
		if(!completed && !switching)
		{
			Vector2 trophyPixels = ClickTracker.ConvertWorldToScreen(trophies[displayedTrophy].transform.position);
			// The y value is flipped to match GUI rects, which count from the top of the screen.
			trophyPixels.y = Screen.height - trophyPixels.y;
			float width = lockTexture.width;
			float height = lockTexture.height;
			// The lock is centred on the trophy and raised by a fixed share of the screen height.
			Rect position = new Rect(trophyPixels.x - (lockTexture.width / 2f), 
									trophyPixels.y - (lockTexture.height / 2f) - lockOffset, 
									width, height);
			
			GUI.DrawTexture(position, lockTexture);
		}
		
		// The panel position and the description's alpha both follow transition progress, so
		// sliding and fading stay in step.
		Vector2 infoPanelPosition = Vector2.Lerp(infoPanelHidePosition, infoPanelShowPosition, GetTransitionTime());
		
		if(GUI.Button(new Rect(infoPanelPosition.x, infoPanelPosition.y, infoPanelDimensions.x, infoPanelDimensions.y), "", infoPanel))
		{
			// Only completed trophies can open the panel.
			if(completed)
			{
				PlayOpenSound();
				StartTransition();
			}
		}
		
		if(description.normal.background != null)
		{
			Color descriptionColor = Color.white;
			descriptionColor.a = GetTransitionTime();
			GUI.color = descriptionColor;
			
			if(showingDescription)
			{
				GUI.Label(new Rect(infoPanelPosition.x + (descriptionOffset.x * Screen.width), 
									infoPanelPosition.y + (descriptionOffset.y * Screen.height), 
									descriptionDimensions.x * Screen.width, 
									descriptionDimensions.y * Screen.height), "", description);
			}
			else
			{
				GUI.Label(new Rect(infoPanelPosition.x + (descriptionOffset.x * Screen.width), 
									infoPanelPosition.y + (descriptionOffset.y * Screen.height), 
									descriptionDimensions.x * Screen.width, 
									descriptionDimensions.y * Screen.height), "", description);
			}
			
			GUI.color = Color.white;
		}
		
		if(completed)
		{
			// A down arrow shows while the panel is hidden or opening, and an up arrow while it is
			// shown or closing.
			GUIStyle arrowType = ((transitionState == TransitionState.Hidden || transitionState == TransitionState.TransitionOn) ? downArrow : upArrow);
			GUI.Label(new Rect(infoPanelPosition.x + (arrowOffset.x * Screen.width), 
								infoPanelPosition.y + (arrowOffset.y * Screen.height), 
								arrowDimensions.x * Screen.width, 
								arrowDimensions.y * Screen.height), "", arrowType);
		}
	}
}
