using UnityEngine;

/// <summary>
/// Derive from the "BaseProjectile" class to gain basic projectile behavior.
/// </summary>
/// <remarks>
/// This class is set up for a 2D-acting (on a 3D plane) game where the player is pretty much always
/// facing towards a direction.
/// </remarks>
public class BaseProjectile : MonoBehaviour {
	AnimationController animationController;
	
	public EnemyManager enemyManager;
	
	//============================================================
	#region Movement Variables
	//============================================================
	public float moveSpeed = 5f;								// How fast the projectile moves.
	public Vector3 directionOfMovement = Vector3.forward; 		// Unity uses Z to determine forward direction. 	
	// The point on the screen where the projectile is currently at. 
	public Vector2 screenPosition;
	//============================================================
	#endregion	
	
	void Start()
	{
		if(!animationController)
		{
			animationController = GetComponent<AnimationController>();	
		}
		
		SetupAnimations();
	}
	
	void Update()
	{
		//============================================================
		#region Movement
		//============================================================
		transform.position += directionOfMovement * moveSpeed * Time.deltaTime;	
		//============================================================
		#endregion
		
		screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
		// Being blocked deactivates the projectile, so it can no longer hit the player this frame.
		if(PlayerShip.playerShip.shield.gameObject.active && ProjectileManager.ShieldToPointCollision(screenPosition, PlayerShip.playerShip.shield))
		{
			Deactivate();
			SoundManager.soundManager.PlayShieldHitSound();
			return;
		}			
			
		// The projectile can hit the player as well.
		if(enemyManager.PointToPlayerCollision(screenPosition))
		{
			PlayerShip.playerShip.TakeHit();
			Deactivate();
		}
		
		// Any projectile leaving the screen rectangle is recycled.
		if(screenPosition.x < 0 || screenPosition.x > Screen.width || screenPosition.y < 0 || screenPosition.y > Screen.height)
		{
			Deactivate();
		}
	}	
	
	public virtual void Reset()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void Reset(Vector3 position, Vector3 forward)
	{
		gameObject.SetActiveRecursively(true);			
		transform.position = position;
		// Normalised so moveSpeed gives units per second regardless of input length.
		forward.Normalize();
		transform.LookAt(position + forward, Vector3.up);
		directionOfMovement = forward;
	}
	
	public void SetupAnimations()
	{
		this.animationController.clips = new AnimationClip2D[1];
		// Single looping clip showing only frame 3.
		animationController.clips[0] = new AnimationClip2D(3, 3);
		this.animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		this.animationController.clips[0].animationRate = 1.0f;
		this.animationController.PlayAnimation(0);
	}
}
