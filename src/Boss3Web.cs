using UnityEngine;
using System.Collections.Generic;
public class Boss3Web : BaseEnemy
{
	public Boss3Web[] children = new Boss3Web[2];
	const float lastGeneration = 2;
	public Boss3Web parent;
	public int generation;
	public bool type1 = true;
	public float minScale = 1;
	public float maxScale = 1.25f;
	bool isBomb = false;
	public GameObject connector;
	public GameObject connectorOverlay;
	public float invulnerableDelay = .3f;
	public bool charging = false;
	public float acidChargeTime;
	public float acidCooldown = 0;
	float lastFireTime = 0;
	public float chargeDuration;
	float chargeStartTime;
	float lastWebDestroyedTime;
	public float blastRadius = 1;
	public Boss3Head parentHead;
	public SpecialEffectPool bombEffect;
	float screenRadius;
	
	/// <summary>
	/// Called when the object is first on the scene
	/// </summary>
	public void Start()
	{
		// Measures how many screen pixels blastRadius world units span from the screen centre, so
		// the bomb blast can be tested in screen space. The sign assumes a camera for which +x
		// lands left of centre; otherwise the radius comes out negative.
		Vector3 edgeScreenPos = Camera.mainCamera.WorldToScreenPoint(Vector3.right*blastRadius);
		screenRadius = Screen.width*.5f-edgeScreenPos.x;
	}
	/// <summary>
	/// This must be called to place the connecting piece into position and facing to the desired direction
	/// </summary>
	public void AlignConnector()
	{
		Vector3 parentPosition;
		if(parent)
		{
			parentPosition = parent.transform.position;	
		}
		else
		{
			// A root web has no parent, so a point one connector length behind it along -z stands
			// in for one. The connector then points backwards as if it had a parent.
			parentPosition = transform.position-Vector3.forward*GetLength();	
		}
		
		Vector3 directionParent = parentPosition-transform.position;
		directionParent.Normalize();
		
		transform.LookAt(parentPosition);
		
		// The connector's centre sits halfway to the parent because its x scale is its full
		// length. It is dropped one unit on y, which puts it below the node.
		connector.transform.position = transform.position + directionParent*(GetLength()/2f) - Vector3.up;
		
		if(collision)
		{
			collision.Center = ClickTracker.ConvertWorldToScreen(transform.position);	
		}
		
	}
	
	/// <summary>
	/// Returns if both if this webs followers are dead, must be dead to spawn to this node
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is end; otherwise, <c>false</c>.
	/// </returns>
	public bool IsEnd()
	{
		return IsChildGone(0) && IsChildGone(1);
	}
	
	/// <summary>
	/// A child counts as gone when the slot is empty or its object is inactive. Pooled webs are
	/// deactivated, not destroyed, so a stale reference can remain here.
	/// </summary>
	bool IsChildGone(int side)
	{
		return children[side]==null || !children[side].gameObject.active;
	}
	/// <summary>
	/// Returns if there is an avaialble side for this web
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance can spawn the specified web; otherwise, <c>false</c>.
	/// </returns>
	public bool CanSpawn()
	{
		// generation is at most lastGeneration (2) for a node that can branch, so a tree is at
		// most three generations deep counting the root.
		return (IsChildGone(0) || IsChildGone(1)) && generation<lastGeneration;	
	}
	/// <summary>
	/// Returns if this object is vulnerable to being killed by normal bullets
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is vulnerable; otherwise, <c>false</c>.
	/// </returns>
	public bool IsVulnerable()
	{
		// A bomb can always be shot. Any other node has to be a leaf, and then only once
		// invulnerableDelay has passed since its last child died, so a parent does not die on the
		// same burst that killed its child.
		return (IsEnd() && (Time.time > lastWebDestroyedTime + invulnerableDelay)) || isBomb;
	}
	/// <summary>
	/// Starts the acid charge; callable by other scripts
	/// </summary>
	public void Charge()
	{
		charging = true;
		SetConnectorsSprite(true);
		animationController.PlayAnimation(type1 ? 2 : 3);
	}
	/// <summary>
	/// Ends the acid charge; calable by other scripts
	/// </summary>
	public void Decharge()
	{
		charging = false;
		SetConnectorsSprite(false);
		if(isBomb)
		{
			animationController.PlayAnimation(1);
		}
		else
			animationController.PlayAnimation(0);
	}
	
	public void RemoveDead()
	{
		for(int i = 0; i<2; i++)
		{
			if(children[i] && !children[i].gameObject.active)
			{
				children[i] = null;
				// This restarts the invulnerability window that IsVulnerable checks.
				lastWebDestroyedTime = Time.time;
			}
		}
	}
	
	protected override void Update()
	{
		// Webs do no per-frame work of their own, and BaseEnemy's update is skipped on purpose.
		return;
	}
	
	public Vector3 GetRandomNextPosition(ref int side)
	{
		// When both slots hold a reference, this returns zero and side is left untouched. Callers
		// should check CanSpawn first.
		if(children[0] && children[1])
			return Vector3.zero;
		float range = Random.Range(-22.5f,22.5f)*Mathf.Deg2Rad;
		// A random offset of ±22.5° is shared by both directions. The base angles are 135° for
		// side 0 and 45° for side 1, on the xz plane, so the branches fan out forward-left and
		// forward-right.
		Vector3 dir1 =  new Vector3(Mathf.Cos(Mathf.PI*0.75f+range),0,Mathf.Sin(Mathf.PI*0.75f+range));
		Vector3 dir2 =  new Vector3(Mathf.Cos(Mathf.PI*0.25f+range),0,Mathf.Sin(Mathf.PI*0.25f+range));
		if(children[0]==null && children[1])
		{
			side = 0;
			return dir1*GetLength()+transform.position;
		}
		else if(children[1]==null && children[0])
		{
			side = 1;
			return dir2*GetLength()+transform.position;
		}
		
		
		// With both slots free, one third of the time the new web goes straight ahead along +z. It
		// is then given a random side so it still fills a child slot.
		int placement = Random.Range(0,3);
		switch(placement)
		{
		case 0:
			side = 0;
			return dir1*GetLength()+transform.position;
		case 1:
			side = 1;
			return dir2*GetLength()+transform.position;
		case 2:
		default:
			side = Random.Range(0,2);
			return Vector3.forward*GetLength()+transform.position;    
		}
		
	}
	
	/// <summary>
	/// Gets the length of the connecting web piece
	/// </summary>
	/// <returns>
	/// The length.
	/// </returns>
	public float GetLength()
	{
		// Uses the world scale, so the parent's scale counts too, and the value matches the
		// distance used in AlignConnector.
		return connector.transform.lossyScale.x;    
	}
	
	/// <summary>
	/// This attachs a new web to this web, the new web is placed into this web's position, side can be either 0 or 1, if you use 
	/// GetRandomNextPosition, the new web will attach to the position and the specifies side
	/// </summary>
	/// <param name='newWeb'>
	/// New web.
	/// </param>
	/// <param name='side'>
	/// Side.
	/// </param>
	public void AttachNewWeb(Boss3Web newWeb, int side)
	{
		// The slot is kept only if it is empty or its occupant is dead. A live child is never
		// overwritten, but newWeb is still parented and aligned here.
		if(side==0 || side == 1)
		{
			if(children[side]==null)
				children[side]=newWeb;
			else if(!children[side].gameObject.active)
				children[side]=newWeb;        
		}
		
		newWeb.parent = this;
		// generation feeds the lastGeneration limit in CanSpawn.
		newWeb.generation = generation + 1;
		newWeb.AlignConnector();
		
		BecomeInvulnerable();
	}
	
	public void BecomeInvulnerable()
	{
	}
	
	/// <summary>
	/// Used in rotation to make sure the collision class is on target with this object
	/// </summary>
	public void ResetCollisionPosition()
	{
		if(collision)
		{
			collision.Center = ClickTracker.ConvertWorldToScreen(transform.position);	
		}
	}
	
	/// <summary>
	/// Becomes a bomb that must be destroyed with a bomb to gain points, will also destroy surrounding webs
	/// </summary>
	public void BecomeBomb()
	{
		isBomb = true;
		animationController.PlayAnimation(1);
	}
	
	public override void Reset ()
	{
		base.Reset ();
		// Pooled webs are reused, so every link and flag has to be cleared. Otherwise a recycled
		// web would carry over its old tree.
		children[0] = children[1] = null;
		isBomb = false;
		generation = 0;
		parent = null;
		parentHead = null;
		charging = false;
		animationController.PlayAnimation(0);
		SetConnectorsSprite(false);
	}
	
	public void RandomizeLength()
	{
		Vector3 connectorScale = connector.transform.localScale;
		connectorScale.x = Random.Range(minScale,maxScale);
		connector.transform.localScale = connectorScale;
	}
	
	public void SetConnectorsSprite(bool acid)
	{
		// customFrames 3 and 1 hold the connector art for the two web types. Index 4 is the
		// overlay for both, and the overlay is only shown while charging acid.
		int index = type1 ? 3: 1;
		
		Vector2 pos = new Vector2(animationController.customFrames[index].xMin,animationController.customFrames[index].yMin); 
		Vector2 size = new Vector2(animationController.customFrames[index].width,animationController.customFrames[index].height);  
		
		connector.renderer.material.mainTextureOffset = pos;
		connector.renderer.material.mainTextureScale = size;
		
		index = 4;
		
		pos = new Vector2(animationController.customFrames[index].xMin,animationController.customFrames[index].yMin); 
		size = new Vector2(animationController.customFrames[index].width,animationController.customFrames[index].height);  
		
		connectorOverlay.renderer.material.mainTextureOffset = pos;
		connectorOverlay.renderer.material.mainTextureScale = size;
		
		connectorOverlay.renderer.enabled = acid;
	}
	
	public override void Kill(BaseEnemy.VulnerabilityTypes attackType )
	{
		// A BOSSBOMB kills any web except a root, which is how a cut-off subtree or a bomb blast
		// takes out webs that are not yet vulnerable.
		if(IsVulnerable() || (attackType == BaseEnemy.VulnerabilityTypes.BOSSBOMB && parent!=null))
		{
			if(bombEffect && isBomb)
			{
				SoundManager.soundManager.PlayEnemyAttack(SoundManager.BossAttacks.BOMB);
				SpecialEffect deathEffect = bombEffect.GetAvailable();
				if(deathEffect)
				{
					deathEffect.PlayEffect(transform.position);
					deathEffect.transform.rotation = transform.rotation;
					// If the effect pool is empty, the blast kills nothing, although the bomb
					// sound still plays.
					List<BaseEnemy> kills = parentHead.enemyManager.CircleToEnemyCollision(collision.Center, screenRadius);
					foreach(BaseEnemy enemy in kills)
					{
						enemy.Kill(VulnerabilityTypes.BOSSBOMB);
					}
				}				
			}
			else
			{
				SoundManager.soundManager.PlayEnemyDeathSound();
			}
			
			
			base.Kill(attackType);
			// The parent is told after base.Kill has deactivated this object, so that RemoveDead
			// sees it as inactive and clears the slot.
			if(parent)
				parent.RemoveDead();	
			if(parentHead)
				parentHead.webs.Remove(this);
			
			// Every descendant dies with the cut node. This runs after the node is gone, so each
			// child's parent.RemoveDead clears its link.
			KillSeparatedWebs(this);
		}
		
	}
	
	public void KillSeparatedWebs(Boss3Web killedWeb)
	{
		if(killedWeb.children[0])
		{
			// Recurses first so the deepest webs die before their parents. Each Kill below runs
			// KillSeparatedWebs again on a subtree that has already been cleared.
			KillSeparatedWebs(killedWeb.children[0]);
			if(killedWeb.children[0].gameObject.active)
				killedWeb.children[0].Kill(BaseEnemy.VulnerabilityTypes.BOSSBOMB);
		}
		if(killedWeb.children[1])
		{
			KillSeparatedWebs(killedWeb.children[1]);
			if(killedWeb.children[1].gameObject.active)
				killedWeb.children[1].Kill(BaseEnemy.VulnerabilityTypes.BOSSBOMB);
		}
	}
	
	public override void Kill(BaseEnemy.VulnerabilityTypes attackType, Vector3 hitPosition)
	{
		Kill (attackType);	
	}
	
	/// <summary>
	/// Setup the animations for the web
	/// </summary>
	public override void SetUpAnimation()
	{
		animationController.clips = new AnimationClip2D[5];
		animationController.clips[0] = new AnimationClip2D(0,0);
		
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[0].animationRate = 1;
		
		animationController.clips[1] = new AnimationClip2D(1,1);
		
		animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[1].animationRate = 1;
		
		animationController.clips[2] = new AnimationClip2D(2,2);
		
		animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[2].animationRate = 1;
		
		animationController.clips[3] = new AnimationClip2D(3,3);
		
		animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[3].animationRate = 1;		
		
		animationController.clips[4] = new AnimationClip2D(4,4);
		
		animationController.clips[4].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[4].animationRate = 1;		
		
		animationController.PlayAnimation(0);
	}
	
	void OnDrawGizmos()
	{
		if(IsEnd())
		{
			Gizmos.color = Color.red;	
		}
		else if(parent)
		{
			// Blue marks a web whose head differs from its parent's head, while red marks leaf
			// nodes.
			if(parentHead != parent.parentHead)
			{
				Gizmos.color = Color.blue;		
			}
			else
				Gizmos.color = Color.black;		
		}
		Gizmos.DrawSphere(transform.position, .3f);
		Gizmos.color = Color.red;		
		
		if(isBomb)
		{
			Gizmos.DrawWireSphere(ClickTracker.ConvertScreenCoordsToWorld(collision.Center), blastRadius);
		}
	}
}
