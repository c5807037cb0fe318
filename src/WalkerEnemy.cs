/*
 * Drives an enemy that keeps to one side of the play area and periodically opens to launch two
 * WalkerShotEnemy shots from a pool. Reset picks the starting side and starts the shot timer.
 * Update then cycles through walking, firing and closing states. A volley starts from the cooldown
 * when there are no path attack times, or from each path point change. The flipped flag chooses
 * every clip index and the direction of the shots.
 */
using UnityEngine;

public class WalkerEnemy : BaseEnemy
{
    public EnemyPool firedEnemies;
 
    /// <summary>
    /// Seconds between timed volleys; it is only checked when pathAttackTimes is empty.
    /// </summary>
    public float shotCoolDown = 8.0f;
 
    /// <summary>
    /// When false the enemy does not advance in z, and it idles on the single-frame clips 3 or 7
    /// instead of the walking loops.
    /// </summary>
    public bool walker = true;
 
    public bool firing;    
    /// <summary>
    /// True when the enemy starts at x of zero or less; it then keeps to gameBounds.xMin and fires
    /// its shots toward positive x.
    /// </summary>
    public bool flipped;
 
    public enum State
    {
        walking,
        firing,
        closing
    }
 
    /// <summary>
    /// Time the last volley started, compared against shotCoolDown.
    /// </summary>
    private float lastShotTime;
    private State state = State.walking;
 
    public override void Reset ()
    {
        base.Reset();
        firing = false;
        // Starting the cooldown here makes the first timed volley come shotCoolDown seconds after
        // reset rather than on the first frame.
        lastShotTime = Time.time;
        state = State.walking;
        // For example x = -2 gives flipped true, so idle clip 0, firing clip 1 and closing clip 2;
        // x = 3 gives clips 4, 6 and 5.
        flipped = (transform.position.x <= 0);
     
        PlayIdleClip();
    }
     
    void PlayIdleClip()
    {
        int animation;
     
        if(flipped)
        {
            animation = walker ? 0 : 3;
        }
        else
        {
            animation = walker ? 4 : 7;
        }
     
        animationController.PlayAnimation(animation);
    }
 
    protected override void Update ()
    {
        base.Update();
     
        switch(state)
        {
        case State.walking:
                // Move to the end of the screen
            if (!path)
            {
                Vector3 movement = transform.position;
                // Pins x to the edge of the side it started on, moved in by half the world scale
                // so the sprite stays within the bounds.
                if (!flipped)
                    movement.x = 
                        ScreenBounds.screenBounds.gameBounds.xMax -
                            transform.lossyScale.x * 0.5f;
                else
                    movement.x =
                        ScreenBounds.screenBounds.gameBounds.xMin +
                            transform.lossyScale.x * 0.5f;
                 
                if (walker)
                    movement.z += moveSpeed * Time.deltaTime;
            
                // Deactivates once z passes the top bound by a full scale length, so the sprite
                // has left the play area first.
                if(movement.z >= 
                    ScreenBounds.screenBounds.gameBounds.yMax +
                        transform.lossyScale.z)
                {
                    Deactivate();
                }
                else
                {
                    transform.position = movement;
                }
            }
 
            // Enemies with path attack times fire from OnPathPointChange instead, so the timer
            // only applies when that array is empty.
            if(pathAttackTimes.Length <= 0 && Time.time - lastShotTime >= shotCoolDown)
            {
                BeginFiring();
            }
            break;
        case State.firing:
            // Check to see if we are done firing, and play the closing clip.
            if(animationController.currentAnimation.isCompleted)
            {
                state = State.closing;
                     
                // The closing clip plays the firing frames in the opposite order, and the shots
                // leave as it starts.
                animationController.PlayAnimation(flipped ? 2 : 5);
             
                LaunchEnemy();
            }
            break;
        case State.closing:
            // Wait till we finish, then go back to a regular waiting loop.
            if(animationController.currentAnimation.isCompleted)
            {
                // Returning to walking lets the cooldown check in the walking case run again.
                state = State.walking;
                PlayIdleClip();
            }
            break;
        }    
    }
 
    public override void OnPathPointChange (int newPathPoint)
    {
        // Every path point change starts a volley at once, even during one already under way,
        // which restarts the firing clip.
        BeginFiring();
    }
 
    // Start a firing animation.
    public void BeginFiring()
    {
        lastShotTime = Time.time;
        state = State.firing;
     
        animationController.PlayAnimation(flipped ? 1 : 6);
    }
     
    // Create a shot after its animation is done!
    public void LaunchEnemy()
    {
     
        // The as cast yields null when the pool returns nothing or a non-WalkerShotEnemy, and that
        // shot is then skipped.
        WalkerShotEnemy enemy = firedEnemies.GetAvailable() as WalkerShotEnemy;
            
        if (enemy)
        {
            // Position and speeds are set before Reset because WalkerShotEnemy.Reset reads xSpeed
            // and takes launchX from the current position.
            enemy.transform.position = transform.position;
         
            enemy.xSpeed = flipped ? 6.0f : -6.0f;
            // The first shot slows to a stop at x = 4.5 (or -4.5 when not flipped); the second
            // slows to a stop at x = 0 from a lower starting speed.
            enemy.targetX = flipped ? 4.5f : -4.5f;
         
            enemy.rotationRate = flipped ? Mathf.PI : -Mathf.PI;
         
            enemy.Reset();
        }
     
        enemy = firedEnemies.GetAvailable() as WalkerShotEnemy;
            
        if (enemy)
        {
            enemy.transform.position = transform.position;
         
            enemy.xSpeed = flipped ? 4.0f : -4.0f;
            enemy.targetX = 0.0f;
         
            enemy.rotationRate = flipped ? Mathf.PI : -Mathf.PI;
         
            enemy.Reset();
        }
    }
 
    public override int GetPointValue ()
    {
        return 4;
    }
     
	public override void SetUpAnimation ()
    {
        // Clips 0 to 3 serve the flipped side and 4 to 7 the other side. Clips 0 and 4 are the
        // walking loops. The pairs 1/2 and 5/6 play the same frames forward and reversed. Clips 3
        // and 7 each hold one idle frame.
        animationController.clips = new AnimationClip2D[8];
     
        animationController.clips[0] = new AnimationClip2D(0, 3);
        animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
        animationController.clips[0].animationRate = 0.33f;
     
        animationController.clips[1] = new AnimationClip2D(4, 7);
        animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[1].animationRate = 0.33f;
     
        animationController.clips[2] = new AnimationClip2D(4, 7);
        animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[2].animationRate = 0.33f;
        animationController.clips[2].isReversed = true;
     
        animationController.clips[3] = new AnimationClip2D(0, 0);
        animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[3].animationRate = 1.0f;
     
        animationController.clips[4] = new AnimationClip2D(8, 11);
        animationController.clips[4].animationStyle = AnimationClip2D.AnimationStyle.Loop;
        animationController.clips[4].animationRate = 0.33f;
        animationController.clips[4].isReversed = true;
     
        animationController.clips[5] = new AnimationClip2D(12, 15);
        animationController.clips[5].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[5].animationRate = 0.33f;
     
        animationController.clips[6] = new AnimationClip2D(12, 15);
        animationController.clips[6].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[6].animationRate = 0.33f;
        animationController.clips[6].isReversed = true;
     
        animationController.clips[7] = new AnimationClip2D(11, 11);
        animationController.clips[7].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        animationController.clips[7].animationRate = 1.0f;
     
        animationController.PlayAnimation(0);
    }        
}
