/*
 * Each boss head runs a state machine. WakeUp extends the head, which then seeds a tree of
 * Boss3Web from rootWeb and grows it up to maxChain webs. Once at least three webs exist and the
 * cooldown allows, it charges a random root-to-leaf branch one web at a time, fires acid from the
 * far end, and drains the branch backwards before spreading again. When every web is gone the head
 * becomes vulnerable for vulnerableDuration, and a valid hit hides it and reports to the body.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss3Head : BaseEnemy {
	public enum State{
		Hidden,
		Extending,
		Spreading,
		Firing,
		Drain,
		Vulnerable,
		Dying
	};
	
	private const int maxChain = 8;
	
	public EnemyManager enemyManager;
	public State state;
	public EnemyPool webPool;
	public Boss3 body;
	
	private float lastWebSpawn;
	public float webSpawnCooldown = 1;
	public float webSpawnCDmin = 1;
	public float webSpawnCDmax = 1.75f;
	public float hardModeWebMaxCD = 2;
	private bool opening = true;
	private float waitTime = 1;
	private bool waiting;
	private float waitStart;
	public List<Boss3Web> webs = new List<Boss3Web>();
	public Boss3Web rootWeb;
	
	public float vulnerableDuration = 2;
	private float vulnerableStart;
	
	private float acidTraverseDuration = 0.3f;
	private float acidTraverseStart;
	public List<Boss3Web> acidPath = new List<Boss3Web>();
	private int activated;
	private int deactivated;
	public ProjectilePool acidPool;

	public float fireCooldown = 3;
	public float lastFireTime;
	public float hardModeFireCD = 6;
	
	public int initialWebSpawn = 3;
	
	private void Start(){
		if (ProgressTracker.progressTracker.IsHardMode()) {
			// The clamp caps the hard-mode bonus at 3, so the default of 3 stays 3 while a setting
			// of 2 rises to 3.
			initialWebSpawn = Mathf.Clamp(initialWebSpawn + 1, 1, 3);
			webSpawnCDmax = hardModeWebMaxCD;
			fireCooldown = hardModeFireCD;
		}
	}
	
	private void Update(){ // manages states, gets the webs to spawn, sets vulnerability
		switch (state) {
			case State.Extending:
				if (animationController) {
					if (animationController.currentAnimation.isCompleted) {
						StartSpawning();
					}
				} else {
					StartSpawning();
				}
				break;
			case State.Spreading:
				RemoveInactiveWebs();
				HandleSpawning();
				// Fire checks the cooldown again and also refuses while already firing or
				// draining.
				if (webs.Count >= 3 && Time.time > lastFireTime + fireCooldown) {
					Fire();
				}
				break;
			case State.Firing:
				HandleAcid();
				break;
			case State.Drain:
				HandleDrain();
				break;
			case State.Vulnerable:
				if (Time.time > vulnerableStart + vulnerableDuration) {
					WakeUp();
				}
				break;
			case State.Dying:
				break;
		}
		base.Update();
	}
	
	public void WakeUp(){
		state = State.Extending;
		// Only forgets the webs; the web objects themselves are left as they are.
		webs.Clear();
		if (animationController) {
			animationController.PlayAnimation(2);
		}
	}
	
	public void StartSpawning(){
		for (int i = 0; i < initialWebSpawn; i++) {
			SpawnWeb();
		}
		state = State.Spreading;
	}
	
	public void HandleSpawning(){
		if (webs.Count == 0) {
			// RemoveInactiveWebs runs first, so destroyed webs are gone from the list and clearing
			// all of them exposes the head.
			BecomeVulnerable();
		} else if (webs.Count < maxChain && Time.time > lastWebSpawn + webSpawnCooldown) {
			SpawnWeb();
		}
	}
	
	public void SpawnWeb(){
		Boss3Web newWeb = webPool.GetAvailable() as Boss3Web;
		if (newWeb) {
			newWeb.Reset();
			Boss3Web spawnPoint = null;
			if (webs.Count > 0) {
				spawnPoint = GetRandomAvailableSpawnPoint();
				if (spawnPoint) {
					int dir = 0;
					Vector3 v = spawnPoint.GetRandomNextPosition(ref dir);
					// A candidate outside gameBounds sends the web back to its pool, and this
					// early return skips the cooldown update so another try comes next frame.
					if (IsSpawnPointInvalid(v)) {
						newWeb.Deactivate();
						return;
					}
					newWeb.transform.position = v;
					spawnPoint.AttachNewWeb(newWeb, dir);
					// Once more than three webs exist, each new one has an even chance of becoming
					// a bomb.
					if (webs.Count > 3 && Random.Range(0, 2) == 0) {
						newWeb.BecomeBomb();
					}
				} else {
					newWeb.Deactivate(); // no viable spawn point, not supposed to get here but it's good to make sure
					return;
				}
			} else {
				// The first web becomes the root, placed one web length in front of the head and
				// one unit down.
				newWeb.transform.position = transform.position + (Vector3.forward * newWeb.GetLength()) + Vector3.down;
				rootWeb = newWeb;
			}
			newWeb.RandomizeLength();
			newWeb.AlignConnector();
			newWeb.parentHead = this;
			newWeb.ResetCollisionPosition();
			webs.Add(newWeb);
		}
		// This runs even when the pool had no web, so the next try waits a full random cooldown
		// between webSpawnCDmin and webSpawnCDmax.
		lastWebSpawn = Time.time;
		webSpawnCooldown = Random.Range(webSpawnCDmin, webSpawnCDmax);
	}
	
	public Boss3Web GetRandomAvailableSpawnPoint(){
		List<Boss3Web> available = new List<Boss3Web>();
		foreach (Boss3Web w in webs) {
			if (w.CanSpawn()) {
				available.Add(w);
			}
		}
		if (available.Count == 0) {
			return null; // there is no where to go from this heady height
		}
		return available[Random.Range(0, available.Count)];
	}
	
	public bool IsSpawnPointInvalid(Vector3 position){
		return !ScreenBounds.screenBounds.gameBounds.Contains(position);
	}
			
	public void Fire(){
		if (state != State.Firing && state != State.Drain && Time.time > lastFireTime + fireCooldown) {
			state = State.Firing;
			BuildPath();
			if (!acidPath[acidPath.Count - 1].charging) {
				state = State.Firing;
				activated = 0;
			}
			lastFireTime = Time.time;
		}
	}
	
	private void SpawnAcidStream(){
		BaseProjectile p = acidPool.GetAvailable();
		if (p) {
			Vector3 dir = PlayerShip.playerShip.endingPosition.position - acidPath[acidPath.Count - 1].transform.position;
			dir.y = 0;
			p.Reset(acidPath[acidPath.Count - 1].transform.position, dir);
			SoundManager.soundManager.PlayEnemyAttack(SoundManager.BossAttacks.SHOT);
		}
	}
	
	private void SpawnAcidStream(int firerIndex){
		BaseProjectile p = acidPool.GetAvailable();
		if (p) {
			Vector3 dir = PlayerShip.playerShip.endingPosition.position - acidPath[firerIndex].transform.position;
			dir.y = 0;
			p.Reset(acidPath[firerIndex].transform.position, dir);
			SoundManager.soundManager.PlayEnemyAttack(SoundManager.BossAttacks.SHOT);
		}
	}

	
	private void BuildPath(){
		acidPath.Clear();
		if (rootWeb) {
			acidPath.Add(rootWeb);
			// Follows a random child from each web until one has none, so the path is one branch
			// from root to leaf.
			for (Boss3Web w = SelectRandomChild(rootWeb); w != null; w = SelectRandomChild(w)) {
				acidPath.Add(w);
			}
		}
	}
	
	private Boss3Web SelectRandomChild(Boss3Web web){
		if (!web.children[0] && !web.children[1]) {
			return null;
		}
		if (web.children[0] && !web.children[1]) {
			return web.children[0];
		}
		if (!web.children[0] && web.children[1]) {
			return web.children[1];
		}
		// both can be safely assumed to be non-null by this point
		return (Random.Range(0, 2) == 0) ? web.children[0] : web.children[1];
	}
	
	public void HandleAcid(){
		if (Time.time > acidTraverseStart + acidTraverseDuration) { // we have to stagger the spawn and chain up to step through the web chain
			acidTraverseStart = Time.time;
			// A path of three charges webs 0, 1 and 2 on successive 0.3-second ticks; on the
			// fourth tick activated is 3, so acid fires from the last web and draining starts. If
			// a web on the path is inactive, acid fires from the web before it instead.
			if (activated < acidPath.Count) {
				// Because a web may fail to spawn, and because webs can explode, we need to check this.
				if (acidPath[activated].gameObject.active) {
					acidPath[activated].Charge();
				} else {
					if (activated > 0) {
						SpawnAcidStream(activated - 1); // don't forget to spawn the last thing
					}
					state = State.Drain;
					deactivated = acidPath.Count; // start drainign from the last web
				}
			} else {
				// Because a web may fail to spawn, and because webs can explode, we need to check this.
				if (acidPath[acidPath.Count - 1].gameObject.active) {
					SpawnAcidStream();
				}
				state = State.Drain;
				deactivated = acidPath.Count; // start drainign from the last web
			}
			activated++;
		}
	}
	
	public void HandleDrain(){
		// Draining steps five times faster, every 0.06 seconds, decharging from the last index
		// down to 0 and returning to Spreading when the counter goes below zero.
		if (Time.time > acidTraverseStart + acidTraverseDuration * 0.2f) {
			acidTraverseStart = Time.time;
			deactivated--;
			if (deactivated >= 0) {
				// Webs that were destroyed while on the path test false and are skipped.
				if (acidPath[deactivated]) {
					acidPath[deactivated].Decharge();
				}
			} else {
				state = State.Spreading; // we just finished draining the web, to go back to spreading
			}
		}
	}
	
	public void RemoveInactiveWebs(){
		for (int i = 0; i < webs.Count; i++) {
			if (!webs[i].gameObject.active) {
				webs.RemoveAt(i);
				// Stepping back keeps the element that shifted into slot i from being skipped.
				i--;
			}
		}
	}
	
	public void BecomeVulnerable(){
		state = State.Vulnerable;
		if (animationController) {
			animationController.PlayAnimation(4);
		}
		vulnerableStart = Time.time;
		collision.collidable = true; // was preventing bombs from exploding - learned the hard way
	}
	
	public void StartHiding(){
		state = State.Hidden;
		if (animationController) {
			animationController.PlayAnimation(5);
		}
		// A hidden head ignores hits, because Kill only counts them in the Vulnerable state.
		collision.collidable = false;
	}
	
	public void OnDeath(){
		gameObject.SetActiveRecursively(false);
		// Five effects at random spots in the collision area make a dust cloud before the points
		// are awarded.
		for (int i = 0; i < 5; i++) {
			PlayDeathEffect(collision.GetRandomPositionInArea()); // dust cloud-ish area
		}
		levelManager.GainPoints(GetPointValue());
	}
	
	public override int GetPointValue ()
	{
		return 100;
	}
	
	public override void Kill (VulnerabilityTypes attackType)
	{
		SoundManager.soundManager.PlayEnemyDeathSound();
	}
	
	public override void Kill(VulnerabilityTypes attackType, Vector3 hitPosition){
		PlayDeathEffect(hitPosition + Vector3.up);
		if (IsVulnerableToType(attackType) && state == State.Vulnerable) {
			// Hiding comes before HeadDied, because that call may start the next phase and wake
			// this head again, or disable it in phase 3; hiding afterwards would undo that.
			StartHiding(); // until the timer counts down
			body.HeadDied(this);
			SoundManager.soundManager.PlayEnemyDeathSound();
		}
	}
	
	public override void SetUpAnimation () {
		if (animationController) {
			// WakeUp plays clip 2, the one-shot extend; BecomeVulnerable plays clip 4, which
			// oscillates on frames 1 and 2; StartHiding plays clip 5, the same frames reversed.
			animationController.clips = new AnimationClip2D[6];
			
			animationController.clips[0] = new AnimationClip2D(0,0);
			animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
			animationController.clips[0].animationRate = .3f;
			
			animationController.clips[1] = new AnimationClip2D(0, 2);
			animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Oscillate;
			animationController.clips[1].animationRate = .3f;
			
			animationController.clips[2] = new AnimationClip2D(0, 2);
			animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
			animationController.clips[2].animationRate = .3f;
			
			animationController.clips[3] = new AnimationClip2D(0, 2);
			animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
			animationController.clips[3].animationRate = .3f;
			animationController.clips[3].isReversed = true;
			
			animationController.clips[4] = new AnimationClip2D(1, 2);
			animationController.clips[4].animationStyle = AnimationClip2D.AnimationStyle.Oscillate;
			animationController.clips[4].animationRate = .2f;
			
			animationController.clips[5] = new AnimationClip2D(0, 2);
			animationController.clips[5].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
			animationController.clips[5].animationRate = .3f;
			animationController.clips[5].isReversed = true;
			
			animationController.PlayAnimation(2);
		}
	}
}
