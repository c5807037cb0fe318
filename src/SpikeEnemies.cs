using UnityEngine;

/// <summary>
/// Enemy that plays a one-shot shooting clip at each path point and fires at the player when that
/// clip completes.
/// </summary>
public class SpikeEnemies : BaseEnemy
{
    public ProjectilePool projectilePool;
 
    public bool shooting = false;
 
    protected override void Update ()
    {
        base.Update();
 
        if (shooting)
        {
            // The projectile leaves only once clip 1 has finished, so the shot lines up with the
            // last frame of the animation.
            if (animationController.currentAnimation.isCompleted)
            {
                LaunchProjectile();
                animationController.PlayAnimation(0);
                // Clearing the flag last lets the next path point start a new shot; while it is
                // set, Shoot ignores further requests.
                shooting = false;
            }
        }
    }
 
    public override void OnPathPointChange(int newPathPoint)
    {
        Shoot();
    }
 
    // If the enemy isn't aleady shooting, start a shooting animation.
    public void Shoot()
    {
        if(!shooting)
        {
            // Set our shooting flag and start the shooting animation.
            shooting = true;
            animationController.PlayAnimation(1);
        }
    }
 
    // Create a projectile shooting at the player.
    public void LaunchProjectile()
    {
        BaseProjectile projectile = projectilePool.GetAvailable();
 
        if(projectile)
        {
            //Get the player position
            Vector3 shotDirection =
                PlayerShip.playerShip.transform.position - 
                    transform.position;
                 
            // No vertical component for this shot
            shotDirection.y = 0f;
 
            // Reset the projectile at the position of this object
            // with the direction we just calculated.
            projectile.Reset(transform.position, shotDirection);
        }
    }
 
    public override int GetPointValue()
    {
        return 3;
    }
 
	public override void SetUpAnimation ()
    {
        // Clip indices are fixed: Update and Shoot rely on 0 being the idle loop and 1 being the
        // one-shot shooting clip.
        animationController.clips = new AnimationClip2D[2];
     
        animationController.clips[0] = new AnimationClip2D(0, 0);
        animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
        animationController.clips[0].animationRate = 1.0f;
     
        animationController.clips[1] = new AnimationClip2D(1, 2);
        animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
        // At 0.25 per frame, frames 1 to 2 take roughly half a second before the shot is fired.
        animationController.clips[1].animationRate = 0.25f;
     
        animationController.PlayAnimation(0);
    }    
}
