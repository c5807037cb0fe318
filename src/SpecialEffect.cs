/*
 * A one-shot animated effect. PlayEffect activates it, places it and starts its animation, and
 * Update deactivates it once the animation completes, which marks it free for reuse.
 */
using UnityEngine;

public class SpecialEffect : MonoBehaviour
{
	public AnimationController animationController;
	public bool randomRotation = false;
	public float animationRate = 0.1f;

	void Update ()
	{
		if(animationController.currentAnimation.isCompleted)
		{
			gameObject.active = false;
		}
	}

	public void PlayEffect(Vector3 position)
	{
		gameObject.active = true;
		transform.position = position;
		if(randomRotation)
			transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
		animationController.PlayAllFrames(animationRate);
	}
}
