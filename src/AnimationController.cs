/*
 * Each frame advances currentAnimation and shows its frame by moving the renderer material's
 * texture offset. Frames come from a grid of framesAcross by framesDown cells or, with custom
 * frames, from a Rect per frame. PlayAnimation and PlayAllFrames copy a clip into currentAnimation
 * and begin that copy, so entries in clips themselves never advance.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {	
	public AnimationClip2D currentAnimation; 
	public int currentFrame;
	public AnimationClip2D[] clips;

	public bool useCustomFrames;
	public Rect[] customFrames;
	
	public int frames = 4;
	public int framesAcross = 3;
	public int framesDown = 3;

	// Runs at Program Startup
	void Start () {
		if (useCustomFrames) {
			if (customFrames == null) {
				// Auto-Disable UsingCustomFrames
				useCustomFrames = false;
			} else {
				// Set the number of frames to the number in customFrames
				this.frames = customFrames.Length;				
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		this.currentAnimation.Update();      
		this.currentFrame = this.currentAnimation.GetCurrentFrame();     

		if (this.useCustomFrames) {
			CalculateCustomFramePosition (currentFrame);
		} else {
			CalculateFramePosition(currentFrame);		
		}
	}
	
	public void CalculateFramePosition(int frame)
	{
		// Cells run left to right, top row first. With 3 across and 3 down, frame 4 gives column
		// 1, row 1 and offset (0.33, 0.33), while frame 0 gives (0, 0.67) because texture v grows
		// upward.
		int frameX = currentAnimation.GetCurrentFrame () % this.framesAcross;
		int frameY = currentAnimation.GetCurrentFrame () / this.framesAcross;
		
		float horizontalOffset = 1.0f / this.framesAcross;
		float verticalOffset = 1.0f / this.framesDown;
		Vector2 newTextureOffset = new Vector2 (frameX * horizontalOffset, 1.0f - verticalOffset - (frameY * verticalOffset));
		
		renderer.material.mainTextureOffset = newTextureOffset;
	}
	
	public void CalculateCustomFramePosition(int frame)
	{
		// Rects are in texture units, and frame must be a valid index into customFrames.
		Vector2 offset = new Vector2 (customFrames [frame].xMin, customFrames [frame].yMin);
		Vector2 scale = new Vector2 (customFrames [frame].width, customFrames [frame].height);
	
		renderer.material.mainTextureOffset = offset; 
		renderer.material.mainTextureScale = scale; 
	}
	
	public void PlayAnimation(int index)
	{
		// Out-of-range indices are ignored, and the current clip keeps playing.
		if (index >= 0 && index < clips.Length) {
			this.currentAnimation = clips [index];
			this.currentAnimation.Begin ();
		}
	}
	
	public void PlayAnimation(AnimationClip2D animation)
	{
		this.currentAnimation = animation;
		this.currentAnimation.Begin ();
	}
	
	public void PlayAllFrames(float animationRate)
	{
		this.currentAnimation = new AnimationClip2D (0, this.frames - 1);
		this.currentAnimation.animationRate = animationRate;
		this.currentAnimation.Begin ();
	}
}
