/*
 * Moves this object toward the clicked world point at a constant speed while the mouse button is
 * held. It banks the object by how far sideways the move goes and switches the animation and
 * engine loop between idle and moving. A non-null moveTarget marks a move in progress. TakeHit
 * plays a one-shot explosion, which Update hides once it completes.
 */
using UnityEngine;

public class PlayerBack : MonoBehaviour 
{
	public AnimationController animationController;
	public AnimationController explosion;
	public float moveSpeed;
	/// <summary>
	/// null means idle; MoveToTarget sets it and Update clears it on arrival.
	/// </summary>
	public Vector3? moveTarget = null;
	public Vector3? moveFrom = null;
	public float startMoveTime;
	public float moveDuration;
	public Vector3 vectorToTarget = Vector3.forward;
	public float clickDepth = -10.0f;
	public bool controllable = true;

	void Start() 
	{
		if(!animationController)
		{
			animationController = GetComponent<AnimationController>();
		}
		
		SetupAnimations();
		
		SoundManager.soundManager.PlayEngineLoop(SoundManager.EngineLoop.DRONE);
	}
	
	void SetupAnimations()
	{
		if(animationController)
		{
			animationController.clips = new AnimationClip2D[2];
			
			animationController.clips[0] = new AnimationClip2D(0,1);
			animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
			animationController.clips[0].animationRate = .25f;

			animationController.clips[1] = new AnimationClip2D(0,1);
			animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Loop;
			animationController.clips[1].animationRate = .125f;
			
			animationController.PlayAnimation(0);
			
			explosion.gameObject.SetActiveRecursively(false);
		}
	}
	
	void Update() 
	{
		if(explosion.gameObject.active == true && explosion.currentAnimation.isCompleted)
		{
			explosion.gameObject.SetActiveRecursively(false);
		}
		
		if(moveTarget != null)
		{
			// Progress from 0 to 1 since the move began, clamped so the object never passes the
			// target.
			float percentage = Mathf.Clamp01((Time.time - startMoveTime) / moveDuration);
			transform.position = Vector3.Lerp(moveFrom.Value, moveTarget.Value, percentage);			
			
			float turnDifference = moveTarget.Value.x - moveFrom.Value.x;
			// Bank angle grows with the sideways distance and reaches its 60-degree cap at 4
			// units; for example, a 2-unit move banks 30 degrees, to the left or right by sign.
			float turnAmount = Mathf.Lerp(0.0f, 60.0f, Mathf.Abs(turnDifference) / 4.0f);
			
			if(turnDifference > 0)
			{
				transform.rotation = Quaternion.Euler(0,-turnAmount,0);
			}
			else
			{
				transform.rotation = Quaternion.Euler(0,turnAmount,0);
			}
			
			// On arrival the move is cleared and the idle loop, animation and level rotation are
			// restored.
			if(percentage >= 1)
			{
				moveTarget = null;
				SoundManager.soundManager.PlayEngineLoop(SoundManager.EngineLoop.DRONE);
				animationController.PlayAnimation(0);
				transform.rotation = Quaternion.Euler(0,0,0);
			}				
		}
		
		if(controllable)
		{
			HandleInput();
		}
	}
	
	private void HandleInput()
	{
		// While the button is held, each frame restarts the move from the current position toward
		// the pointer.
		if(Input.GetMouseButton(0))
		{
			Vector3 clickPosition = Input.mousePosition;
			clickPosition.z = clickDepth;

			clickPosition = ClickTracker.ConvertScreenCoordsToWorld(clickPosition);
			
			MoveToTarget(clickPosition);
		}
	}
	
	public void MoveToTarget(Vector3 position)
	{
		moveFrom = transform.position;
		// Keeps the current height, so only x and z follow the pointer.
		moveTarget = new Vector3(position.x, transform.position.y, position.z);
		
		vectorToTarget = position - transform.position;
		
		startMoveTime = Time.time;
		// Duration is distance divided by speed, so speed stays constant whatever the distance.
		moveDuration = vectorToTarget.magnitude / moveSpeed;
		vectorToTarget.y = 0;
		vectorToTarget.Normalize();
		
		animationController.PlayAnimation(1);
		
		// Starts the running loop only when it is not already playing, so holding the button does
		// not restart it every frame.
		if(SoundManager.soundManager.playerEngineLoops.audio.clip != SoundManager.soundManager.playerEngineLoops.clips[1])
		{			
			SoundManager.soundManager.PlayEngineLoop(SoundManager.EngineLoop.RUNNING);
		}
	}
	
	public void TakeHit()
	{
		explosion.gameObject.active = true;
		explosion.PlayAllFrames(.1f);
		
		if(SoundManager.soundManager)
		{
			SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.DEATH);
		}
	}
	
	void OnDrawGizmos()
	{
		if(moveTarget != null)
		{
			Gizmos.DrawWireSphere(moveTarget.Value, .1f);
		}
	}
}
