/*
 * Creates maxEffects inactive copies of baseEffect as children at start. GetAvailable hands out
 * the first inactive copy, or null when all are playing, so callers must check the result before
 * calling PlayEffect.
 */
using UnityEngine;

// For recycling and organizing level special effects
public class SpecialEffectPool : MonoBehaviour
{
	public SpecialEffect baseEffect;
	public SpecialEffect[] effects;
	public int maxEffects = 5;

	// Use this for initialization
	void Start ()
	{
		effects = new SpecialEffect[maxEffects];
		for(int i = 0; i < maxEffects; ++i)
		{
			GameObject newEffect = Instantiate(baseEffect.gameObject) as GameObject;
			effects[i] = newEffect.GetComponent<SpecialEffect>();
			effects[i].gameObject.active = false;
			effects[i].transform.parent = transform;
		}
		baseEffect.gameObject.active = false;
	}

	public SpecialEffect GetAvailable()
	{
		for(int i = 0; i < maxEffects; ++i)
		{
			if(!effects[i].gameObject.active)
			{
				return effects[i];
			}
		}

		return null;
	}
}
