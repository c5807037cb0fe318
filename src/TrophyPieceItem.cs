using UnityEngine;

/// <summary>
/// Pickup built on the enemy base. Collecting it kills it, which records its trophyPiece index.
/// </summary>
public class TrophyPieceItem : BaseEnemy
{	
    // Destroy ourselves instead of returning to a pool.
    public override void Kill(VulnerabilityTypes attackType)
    {
        // The object is deactivated rather than destroyed, so a later Reset can activate it again.
        gameObject.SetActiveRecursively(false);
        PlayDeathEffect();
 
        SoundManager.soundManager.PlayTrophySound();
 
        // Record this piece in the level manager's acquired trophy pieces
        levelManager.trophyPiecesAcquired.Add(trophyPiece);
    }
 
    public BaseEnemy attachedEnemy;
 
    public int displayFrame;
    public int trophyPiece;
 
    void Start ()
    {
    }
 
    protected override void Update ()
    {
        // If we aren't physically following a path, update position ourselves.
        // Otherwise, let the path file manage our position for us.
        if(!path)
        {
            transform.position += directionOfMovement * moveSpeed * Time.deltaTime;
 
            // The base update runs after the move, so the collision centre checked below reflects
            // the new position.
            base.Update();
 
            // Check if we need to bounce off the sides of the screen...
            Vector2 c = collision.Center;
            // When the centre leaves the screen, the horizontal direction is reversed and x is
            // clamped into the game bounds so the item does not stay outside and flip again on the
            // next frame.
            if(c.x < 0 || collision.Center.x > Screen.width)
            {
                directionOfMovement.x *= -1;
                transform.position = new Vector3(
                    Mathf.Clamp(transform.position.x,
                                            ScreenBounds.screenBounds.gameBounds.xMin,
                                                ScreenBounds.screenBounds.gameBounds.xMax),
                    transform.position.y, transform.position.z);
            } 
        }
 
        // Check to see if we've gone too far -- if so, destroy this item.
        if (transform.position.z > ScreenBounds.screenBounds.gameBounds.yMax)
        {
            Deactivate();
        }
    }
 
// Reset random horizontal direction!
    public override void Reset()
    {
        gameObject.SetActiveRecursively(true);
        
        targetPathPoint = 0; 
     
        // The sideways component lies between 1 and 3 in either direction. For example, x = -2
        // gives a direction of (-2, 0, 1) normalised, which is about (-0.89, 0, 0.45).
        float x = Random.Range(1.0f, 3.0f);
             
        if(Random.Range(0, 2) == 0) x *= -1;

        directionOfMovement = Vector3.Normalize(new Vector3(x, 0, 1.0f));
    }        
 
    public override void SetUpAnimation()
    {
        animationController.clips = new AnimationClip2D[4];
     
        animationController.clips[0] = new AnimationClip2D(0, 0);
        animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
        animationController.clips[0].animationRate = 1.0f;
     
        animationController.clips[1] = new AnimationClip2D(1, 1);
        animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Loop;
        animationController.clips[1].animationRate = 1.0f;
     
        animationController.clips[2] = new AnimationClip2D(2, 2);
        animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.Loop;
        animationController.clips[2].animationRate = 1.0f;
     
        animationController.clips[3] = new AnimationClip2D(3, 3);
        animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.Loop;
        animationController.clips[3].animationRate = 1.0f;
    
        // The value is clamped to the four single-frame clips, so an out-of-range displayFrame
        // shows the first or last frame.
        animationController.PlayAnimation(Mathf.Clamp(displayFrame, 0, 3));
    }
}
