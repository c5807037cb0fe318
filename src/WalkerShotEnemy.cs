/*
 * Moves a launched shot forward in z at ySpeed while its sideways speed fades to zero as it nears
 * targetX, and grows it from launchScale to targetScale over scaleDuration seconds; the launcher
 * sets xSpeed, targetX and position before calling Reset.
 */
using UnityEngine;

public class WalkerShotEnemy : BaseEnemy
{
    public EnemyManager enemyManager;
 
    public float xSpeed;
    public float targetX;
    public float launchX;
    public float ySpeed = 2.0f;
    public Vector3 launchScale;
    public Vector3 targetScale;
    private Vector3 velocity;
    private float scaleStart;
    public float scaleDuration = 0.8f;
 
    void Start()
    {
        if (!enemyManager)
        {
            enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
        }
    }
 
    public override void Reset()
    {
        base.Reset();
        velocity = 
            new Vector3(xSpeed, 0.0f, ySpeed);
        launchX = transform.position.x;
        transform.localScale = launchScale;
        scaleStart = Time.time;
    }
 
    protected override void Update ()
    {
     // A shot aimed straight ahead is already at its target x.
     float u = targetX == launchX ? 1.0f :
            (transform.position.x - launchX)/
                (targetX - launchX);
     
        // u is the share of the way from launchX to targetX; with launchX 0, targetX 4.5 and x
        // 2.25, u is 0.5 and velocity.x is 3 for xSpeed 6.
        velocity.x = 
            Mathf.Lerp(xSpeed, 0.0f, Mathf.Abs(u));
        transform.position += 
            velocity * Time.deltaTime;
        // The factor reaches 1 after scaleDuration seconds, and Lerp clamps it there.
        transform.localScale = Vector3.Lerp(launchScale, targetScale, 
            (Time.time - scaleStart) / scaleDuration);
 
        base.Update();
    }
}
