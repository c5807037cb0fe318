using UnityEngine;

/// <summary>
/// Enemy that cycles Hidden, Approaching, Receding: it waits hideTime while invisible, appears at a
/// random spot, fires, then fades out.
/// </summary>
public class TeleportingEnemy : BaseEnemy
{
    public enum State
    {
        Hidden,
        Approaching,
        Receding,
    }
   
    public ProjectilePool projectilePool;
 
    public float hideTime = 2.0f;
    public Vector2 wallBuffer = new Vector2(0.1f, 0.1f);
 
    // What part of the screen can we spawn in?
    public Rect spawnZone;
 
    // Keep track of our state
    private State state = State.Hidden;
    private float lastHideTime;
 
    void Start ()
    {
        CalculateSpawnZone();
        // Starts invisible; lastHideTime is zero at this point, so the first appearance comes once
        // Time.time passes hideTime.
        renderer.enabled = false;
    }
 
    protected override void Update ()
    {
        switch(state)
        {
        case State.Hidden:
            // MoveToRandomPosition runs before Attack so the enemy is placed before it becomes
            // visible.
            if(Time.time > lastHideTime + hideTime)
            {
                MoveToRandomPosition();
                Attack();
            }
 
            break;
        case State.Approaching:
            // Wait until the animation reaches the attack point!
            if(animationController.currentAnimation.isCompleted)
            {
                LaunchProjectile();
                // The state changes in the same frame as the shot, so each appearance fires
                // exactly once.
                state = State.Receding;
                animationController.PlayAnimation(1);   // Play the reverse clip
            }
            break;
        case State.Receding:
            // Stop drawing once the animation is finished
            if(animationController.currentAnimation.isCompleted)
            {
                state = State.Hidden;
                renderer.enabled = false;
                // The hide timer restarts only here, so the next appearance is hideTime after the
                // receding clip ends.
                lastHideTime = Time.time;
            }
            break;
        }
    }
 
    public override void Kill (VulnerabilityTypes attackType)
    {
        // Only kill rendered enemies
        if(state != State.Hidden)
        {
            base.Kill(attackType);
            // Clip 2 is a single frame that is shown after death.
            animationController.PlayAnimation(2);            
        }
    }
 
    public void CalculateSpawnZone()
    {
        // Use our wallBuffer to calculate our spawn zone.
        float left = Screen.width * wallBuffer.x;
        // The zone is inset by wallBuffer on both sides. For example, with a width of 1000 and a
        // buffer of 0.1, it spans x from 100 to 900.
        float width = Screen.width * (1.0f - wallBuffer.x * 2.0f);
        float top = Screen.height / 2.0f;
        // The zone covers the upper half of the screen in y, shrunk by the collision radius. With
        // a height of 800 and a radius of 20, it spans y from 400 to 780.
        float height = Screen.height / 2.0f - collision.radius;
    
        spawnZone = new Rect(left, top, width, height);
    }
 
    public void MoveToRandomPosition ()
    {
        // Generate a random point in our spawn zone
        float x = Random.Range(spawnZone.xMin, spawnZone.xMax);
        float y = Random.Range(spawnZone.yMin, spawnZone.yMax);
    
        Vector2 spawnPoint = new Vector2(x, y);
 
        // Move to our new screenPosition and update the world coordinates
        screenPosition = spawnPoint;
        // The screen position is converted to world space so the transform and the collision
        // centre stay in step.
        transform.position = ClickTracker.ConvertScreenCoordsToWorld(screenPosition);
 
        // Update our collision sphere
        if (collision) collision.Center = screenPosition;
    }
 
    public void Attack ()
    {
        if(state == State.Hidden)
        {
            // Change the state, make ourselves visible, and start an attack animation
            state = State.Approaching;
            renderer.enabled = true;
           animationController.PlayAnimation(0);            
        }
    }
 
    public void LaunchProjectile ()
    {
        BaseProjectile projectile = projectilePool.GetAvailable();
                                        
        if (projectile)
        {
           //Get the player position
            Vector3 shotDirection =
                PlayerShip.playerShip.transform.position -     
                    transform.position;
    
           // No vertical component for this shot
            shotDirection.y = 0;
                                                   
            projectile.Reset(transform.position, shotDirection);
        }
    }
 
    public override int GetPointValue ()
    {
        return 5;
    }
 	
	public override void SetUpAnimation()
    {
        animationController.clips = new AnimationClip2D[3];
     
        animationController.clips[0] = new AnimationClip2D(0, 3);
        animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[0].animationRate = 0.35f;
     
        animationController.clips[1] = new AnimationClip2D(0, 3);
        animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[1].animationRate = 0.3f;
        // Clip 1 plays the same frames as clip 0 in reverse, so the enemy fades out the way it
        // appeared.
        animationController.clips[1].isReversed = true;
     
          // Our final frame is the vanish sequence
        animationController.clips[2] = new AnimationClip2D(0,0);
        animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[2].animationRate = 1.0f;    
        
        animationController.PlayAnimation(0);
    }
}
