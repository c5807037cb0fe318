/*
 * Steps a frame index through startFrame..endFrame over game time, one step per animationRate
 * seconds, playing once, looping or going back and forth. Begin picks the first frame by direction
 * and stamps the time. Update, called once per game frame, advances at most one step.
 * GetCurrentFrame returns the index, or the customFrames entry at it. Being a struct, only the
 * stored copy that these methods are called on advances.
 */
using UnityEngine;

public struct AnimationClip2D
{
	public int startFrame;
	public int endFrame;
	private int currentFrame;
	public float animationRate;
	public float startDelay;
	public AnimationStyle animationStyle;
	public bool oscillatingForward; 
	public bool isReversed;
	public bool isCompleted;
	
	public bool useCustomFrames;
	public int[] customFrames;
	
	private float lastFrameChange;
	public enum AnimationStyle
	{
		OneShot,
		Loop,
		Oscillate
	};
	
	public AnimationClip2D(int startFrame, int endFrame)
	{
		this.startFrame = startFrame;
		this.startDelay = 0f;		
		this.currentFrame = startFrame;
		this.endFrame = endFrame;
		this.animationRate = 0.2f;
		this.animationStyle = AnimationStyle.OneShot;
		this.oscillatingForward = true;
		this.lastFrameChange = 0f;
		this.isCompleted = false;
		this.isReversed = false;
		this.useCustomFrames = false;
		this.customFrames = new int[0]; 
	}
	
	/// <summary>
	/// Sets up a clip over indices 0 to customFrames-1 with a zero-filled table of that many
	/// entries, which GetCurrentFrame reads once the caller fills it.
	/// </summary>
	public AnimationClip2D (int customFrames)
	{
		this.startFrame = 0;
		this.startDelay = 0f;		
		this.currentFrame = startFrame;
		this.endFrame = customFrames - 1;
		this.animationRate = 0.2f;
		this.animationStyle = AnimationStyle.OneShot;
		this.oscillatingForward = true;
		this.lastFrameChange = 0f;
		this.isCompleted = false;
		this.isReversed = false;
		
		this.useCustomFrames = true;
		this.customFrames = new int[customFrames]; 	
	}
	
	public void Begin()
	{
		// A reversed clip starts from endFrame and counts down.
		this.currentFrame = isReversed ? endFrame : startFrame;
		this.lastFrameChange = Time.time;
		this.isCompleted = false;
	}
	
	public int GetCurrentFrame()
	{
		if (this.useCustomFrames) {
			// Here currentFrame is an index into customFrames, so the frame range must stay inside
			// the table.
			return this.customFrames [this.currentFrame];
		} else {
			return this.currentFrame;
		}
	}
	
	public void Update()
	{
		// The comparison is strict: with rate 0.2 and Begin at time 0, the first step comes only
		// after 0.2 seconds have passed.
		if( !isCompleted && Time.time > lastFrameChange + animationRate )
		{
			if( animationStyle != AnimationStyle.Oscillate || oscillatingForward)
			{
				if(!isReversed)
				{
					currentFrame++;
					if(currentFrame > endFrame)
					{
						if(animationStyle == AnimationStyle.Loop)
						{
							currentFrame = startFrame;
						}
						else if( animationStyle == AnimationStyle.Oscillate )
						{
							oscillatingForward = false;
							// Oscillate over 0..2 plays 0,1,2,1,0,1,2: stepping past 2 turns back
							// and lands on 1, so the end frame is not shown twice.
							currentFrame = endFrame - 1;
						}
						else
						{
							currentFrame = endFrame;
							isCompleted = true;
						}
					}
				}
				else
				{
					currentFrame--;
					if(currentFrame < startFrame)
					{
						if(animationStyle == AnimationStyle.Loop)
						{
							currentFrame = endFrame;
						}
						else if( animationStyle == AnimationStyle.Oscillate )
						{
							oscillatingForward = false;
							currentFrame = startFrame + 1;
						}
						else
						{
							currentFrame = startFrame;
							isCompleted = true;
						}
					}
				}
			}
			else
			{
				// Backward half of an oscillation, which turns forward again one frame inside the
				// end it started from: above startFrame, or below endFrame for a reversed clip.
				currentFrame += isReversed ? 1 : -1;
				if(currentFrame < startFrame || currentFrame > endFrame)
				{
					oscillatingForward = true;
					currentFrame = isReversed ? endFrame - 1 : startFrame + 1;
				}
			}
			// Only the time of this step is kept, so a long game frame never yields more than one
			// animation step.
			lastFrameChange = Time.time;
		}
	}
}
