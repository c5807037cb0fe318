/*
 * A boss body stretches to the game width and takes its three heads through phases. Each phase
 * needs as many head hits as its number, clamped to 1–3. HeadDied counts those hits down and moves
 * to the next phase, and after phase 3 the body fades out in a burst of explosions over
 * exitDuration and then disables itself.
 */
using UnityEngine;

public class Boss3 : BaseEnemy {
	public enum State {
		Active,
		Dying
	};
	
	private State state;
	
	public int phase;
	public Boss3Head[] heads;
	public int hits = 1;
	private bool vulnerable;
	
	private float lastExplosion;
	private float explosionDelay = 0.1f;
	private float stateStart;
	
	private float exitDuration = 3;
	
	private void Start () {
		FitToScreen();
		NextPhase();
	}
	
	private void FitToScreen(){
		Vector3 v = transform.localScale;
		v.x = ScreenBounds.screenBounds.GetGameDimensions().x;
		// Heads 1 and 2 move apart by a quarter of the width gain; growing from 10 to 14 gives dif
		// 1, so head 1 shifts +1 in x and head 2 shifts −1.
		float dif = (v.x - transform.localScale.x) * 0.25f;
		heads[1].transform.position -= Vector3.left * dif;
		heads[2].transform.position += Vector3.left * dif;
		transform.localScale = v;
	}
	
	protected override void Update(){
		if (state == State.Dying) {
			float t = (Time.time - stateStart)/exitDuration;
			Color col = renderer.material.color;
			// Alpha stays at 1 for the first half of the exit, then falls to 0; at t 0.75 it is
			// 0.5.
			col.a = Mathf.Clamp01((1-t)*2);
			renderer.material.color = col;
			
			if (Time.time > lastExplosion + explosionDelay) {
				lastExplosion = Time.time;
				PlayDeathEffect(collision.GetRandomPositionInArea());
				PlayDeathEffect(collision.GetRandomPositionInArea()); // for good measure
			}
			if (t >= 1) {
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public override void SetUpAnimation(){
		animationController.currentAnimation = new AnimationClip2D(0, 0);
	}
	
	public void NextPhase(){
		phase++;
		hits = GetHitsForPhase(phase);
		// Phase 1 wakes only head 0, phase 2 wakes heads 1 and 2 without touching head 0's state,
		// phase 3 wakes all three, and any later phase starts the death.
		switch (phase) {
			case 1:
				heads[0].WakeUp();
				heads[1].StartHiding();
				heads[2].StartHiding();
				break;
			case 2:
				heads[1].WakeUp();
				heads[2].WakeUp();
				break;
			case 3:
				heads[0].WakeUp();
				heads[1].WakeUp();
				heads[2].WakeUp();
				break;
			default:
				StartDying();
				break;
		}
	}
	
	public int GetHitsForPhase(int phase){
		return Mathf.Clamp(phase, 1, 3);
	}
	
	public void StartDying(){
		stateStart = Time.time;
		state = State.Dying;
		SoundManager.soundManager.PlayBossDeathSound();
	}
	
	public void HeadDied(Boss3Head headKilled){
		SoundManager.soundManager.PlayBossHitSound();
		hits--;
		if (phase == 3){ headKilled.OnDeath(); } // this head died in the last phase and will not respawn
		if (hits <= 0) {
			NextPhase();
		}
	}
	
	public override void Kill(VulnerabilityTypes attackType){
		Kill(attackType, transform.position);
	}
	
	public override void Kill(VulnerabilityTypes attackType, Vector3 hitPosition){
		PlayDeathEffect(hitPosition + Vector3.up);
		SoundManager.soundManager.PlayEnemyDeathSound();
		if (vulnerable && IsVulnerableToType(attackType)) {
			hits--;
			vulnerable = false;
			if (hits <= 0) {
				StartDying();
			}
		}
	}
}
