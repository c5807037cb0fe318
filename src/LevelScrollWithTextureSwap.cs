/*
 * Scrolls the material's texture offset and swaps the material's texture every animateRate
 * seconds, running through frames in a loop or back and forth.
 */
using UnityEngine;

public class LevelScrollWithTextureSwap : MonoBehaviour {
	
	public enum State {
		Looping,
		OscilateForward,
		OscilateBackward
	};
	
	private float lastSwitchTime = 0.0f;
	
	public Texture2D[] frames;
	private int currentFrame;
	
	public State state;
	public Vector3 worldScrollRate;
	public Vector2 scrollSpeed = Vector2.up;
	public float animateRate = 0.3f;
	private float frameWidth = 1;
	public float frameHeight = 0.5f;
	
	private void Start () {
		// Same conversion from texture speed to world speed as LevelScroll.
		worldScrollRate.z = scrollSpeed.y * transform.localScale.z * (1 / renderer.material.mainTextureScale.y);
	}
	
	private void Update () {
		Vector2 offset = renderer.material.mainTextureOffset;
		offset += scrollSpeed * Time.deltaTime;
		offset.x = Mathf.Repeat(offset.x, frameHeight);
		offset.y = Mathf.Repeat (offset.y, frameHeight);
		
		if(Time.time > lastSwitchTime + animateRate) {
			lastSwitchTime = Time.time;
			
			// Back and forth shows each end frame twice: with 3 frames the order is 0, 1, 2, 2, 1,
			// 0, 0, 1, while Looping runs 0, 1, 2, 0.
			if(state == State.OscilateBackward) {
				currentFrame--;
				if(currentFrame < 0) {
					currentFrame = 0;
					state = State.OscilateForward;
				}
			}
			else {
				currentFrame++;
				
				if(currentFrame >= frames.Length) {
					if(state == State.OscilateForward) {
						currentFrame = frames.Length - 1;
						state = State.OscilateBackward;
					}
					else {
						currentFrame = 0;
					}
				}
			}
			
			renderer.material.mainTexture = frames[currentFrame];
		}
		
		
		renderer.material.mainTextureOffset = offset;
	}
}
