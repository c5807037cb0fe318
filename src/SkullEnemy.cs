/*
 * Defines a skull enemy worth 3 points whose vulnerability mask is set at Start, with an
 * oscillating body animation and a separate looping lightning animation.
 */
using UnityEngine;

public class SkullEnemy : BaseEnemy {
	public AnimationController lightningAnimation;
	
	void Start () {
		// Only cannon shots and lightning swipes can damage this enemy.
		vulnerabilities = (int) VulnerabilityTypes.CANNON | (int) VulnerabilityTypes.LIGHTNING;	
	}
	public override int GetPointValue () {
		return 3;
	}
	
	public override void SetUpAnimation () {
		// Assigns currentAnimation directly instead of building a clips array as the other enemies
		// do.
		animationController.currentAnimation = new AnimationClip2D (0, 2);		
		animationController.currentAnimation.animationStyle = AnimationClip2D.AnimationStyle.Oscillate;
		animationController.currentAnimation.animationRate = .5f;
		
		lightningAnimation.currentAnimation = new AnimationClip2D (3, 5);		
		lightningAnimation.currentAnimation.animationStyle = AnimationClip2D.AnimationStyle.Loop;
		lightningAnimation.currentAnimation.animationRate = .125f;
	}
}
