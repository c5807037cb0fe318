/*
 * Scrolls the material's texture by scrollSpeed, steps one sprite-sheet column every animateRate
 * seconds, and sets the matching world speed in worldScrollRate.
 */
using UnityEngine;

public class LevelScroll : MonoBehaviour {
	private float lastSwitchTime = 0.0f;
	public Vector3 worldScrollRate;
	public bool fitToScreen;
	public Vector2 scrollSpeed = Vector2.up;
	public float animateRate = 0.3f;
	private float frameWidth = 1;
	public float frameHeight = 0.5f;
	public int frames = 4;

	private void Start () {
		frameWidth = 1.0f / frames;
		
		// Turns texture speed into world speed: 0.5 speed, z scale 10 and texture scale 2 give 0.5
		// * 10 / 2 = 2.5 units per second.
		worldScrollRate.z = scrollSpeed.y * transform.localScale.z * (1 / renderer.material.mainTextureScale.y);
		
		if(fitToScreen) {
			FitToScreen();	
		}
	}
	
	private void FitToScreen() {
		Vector3 scale = transform.localScale;
		scale.x = ScreenBounds.screenBounds.GetGameDimensions().x;
		transform.localScale = scale;
	}
	
	private void Update () {
		Vector2 offset = renderer.material.mainTextureOffset;
		offset += scrollSpeed * Time.deltaTime;
		// x holds the sprite-sheet column and wraps at the full width; y wraps within frameHeight.
		offset.x = Mathf.Repeat(offset.x, 1);
		offset.y = Mathf.Repeat (offset.y, frameHeight);
		
		if(Time.time > lastSwitchTime + animateRate) {
			lastSwitchTime = Time.time;
			
			// A column is 1 / frames of the texture, 0.25 with 4 frames, and wraps back to the
			// first.
			offset.x = Mathf.Repeat(offset.x + frameWidth, 1);
		}
		renderer.material.mainTextureOffset = offset;
	}
}
