using UnityEngine;

// Handles active shield behavior
public class Shield : MonoBehaviour
{
	public Vector3 startPoint = Vector3.zero;
	public Vector3 endPoint = Vector3.zero;
	public Vector2 screenStartPoint;
	public Vector2 screenEndPoint;
	public float length;
	public float width = 1.0f;
	public float screenWidth;
	public float tilingWidth = 5.0f;

	public Transform end1;
	public Transform end2;

	// Duration is literal seconds =/ total energy
	private float maxDuration = 2.0f;
	private float durationRemaining = 0;
	private float shieldEndTime;
	public bool activated = true;
	private float baseScale;

	// Use this for initialization
	void Start ()
	{		
		// Measured in screen pixels from the screen centre to a world point `width` units right of
		// the origin.
		Vector3 screenWidthTestPoint = Camera.mainCamera.WorldToScreenPoint(Vector3.right * width);

		screenWidth = Screen.width * 0.5f - screenWidthTestPoint.x;

		durationRemaining = maxDuration;

		baseScale = transform.localScale.x;

		// The listeners are added before hiding, so touch callbacks still arrive and Shielding can
		// show the shield again.
		ClickTracker.clickTracker.MultiTouchStartListeners.Add(ShieldStart);
		ClickTracker.clickTracker.MultiTouchHoldListeners.Add(Shielding);
		ClickTracker.clickTracker.MultiTouchHoldEndListeners.Add(EndShielding);

		gameObject.active = false;

		AnimationController anim = GetComponent<AnimationController>();
		if(anim)
		{
			anim.PlayAllFrames(0.25f);
			anim.currentAnimation.animationStyle = AnimationClip2D.AnimationStyle.Loop;
		}

		// Middle piece of shield plus one end have animations
		AnimationController[] anims = GetComponentsInChildren<AnimationController>();
		foreach(AnimationController theAnim in anims)
		{
			theAnim.PlayAllFrames(0.25f);
			theAnim.currentAnimation.animationStyle = AnimationClip2D.AnimationStyle.Loop;
		}
	}

	public void SetActivated(bool activated)
	{
		this.activated = activated;
	}

	public void ShieldStart(Vector3 p1 , Vector3 p2)
	{
		// Don't shield if paused or not activated
		if(PlayerShip.playerShip.levelManager.paused || !activated)
			return;

		// Insert time since shield was last released into start time
		float timeRestored = Time.time - shieldEndTime;
		durationRemaining = Mathf.Clamp(durationRemaining + timeRestored, 0, maxDuration);

		SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.SHIELD);
	}

	public void Shielding(Vector3 p1, Vector3 p2)
	{
		// Don't shield if paused or not activated
		if(PlayerShip.playerShip.levelManager.paused || !activated)
			return;

		// As long as it has energy
		if(durationRemaining > 0.0f)
		{
			// Make it visible
			if(gameObject.active == false)
			{
				gameObject.active = true;
				end1.gameObject.active = true;
				end2.gameObject.active = true;
			}

			PositionShield(p1 , p2);
			durationRemaining = Mathf.Clamp(durationRemaining - Time.deltaTime, 0, maxDuration);

			// Once empty, further hold calls do nothing until a new press restores energy.
			if(durationRemaining == 0.0f)
				EndShielding(p1 , p2);

			return;
		}

	}

	public void PositionShield(Vector3 p1, Vector3 p2)
	{
		// Taking our points and turning them into the middle of the shield bubble
		startPoint = p1;
		endPoint = p2;

		// The end caps sit 0.3 above the shield plane.
		end1.position = new Vector3(p1.x , transform.position.y + 0.3f , p1.z);
		end2.position = new Vector3(p2.x , transform.position.y + 0.3f , p2.z);

		screenStartPoint = ClickTracker.ConvertWorldToScreen(startPoint);
		screenEndPoint = ClickTracker.ConvertWorldToScreen(endPoint);

		// Count halfway point globally and then move the shield
		// to the middle and scale out that distance
		Vector3 midPoint = (endPoint + startPoint) * 0.5f;

		Vector3 halfWayVector = endPoint - startPoint;
		// Flattened so the shield lies level and its length is the horizontal distance only.
		halfWayVector.y = 0.0f; // Don't want to put him above the player first off
		length = halfWayVector.magnitude;

		Vector3 newPos = transform.position;
		newPos.x = midPoint.x;
		newPos.z = midPoint.z;
		transform.position = newPos;
		transform.forward = halfWayVector;

		// Prepare for turning bubble transparent as energy runs out
		float widthScale = (durationRemaining / maxDuration) * (baseScale * 0.25f) + (baseScale * 0.75f);
		Color mainColor = renderer.material.color;
		mainColor.a = durationRemaining / maxDuration;

		transform.localScale = new Vector3(widthScale, transform.localScale.y, length);
		// The texture repeats once per tilingWidth units: a length of 10 gives 2 repeats.
		renderer.material.mainTextureScale = new Vector2(renderer.material.mainTextureScale.x, length / tilingWidth);
		renderer.material.color = mainColor;
	}

	public void EndShielding(Vector3 p1, Vector3 p2)
	{
		gameObject.active = false;
		end1.gameObject.active = false;
		end2.gameObject.active = false;
		// Recharge in ShieldStart is counted from this time.
		shieldEndTime = Time.time;

		SoundManager.soundManager.StopShieldLoop();
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(startPoint, 0.3f);
		Gizmos.DrawSphere(endPoint, 0.3f);
	}
}
