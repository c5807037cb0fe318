/*
 * In hard mode, gives the effect's material hardModeTexture at start, if one is assigned.
 */
using UnityEngine;

public class HardModeEffectSwapper : MonoBehaviour {
	public SpecialEffect effect;
	public Texture hardModeTexture;
	
	private void Start () {
		if (ProgressTracker.progressTracker.IsHardMode() && hardModeTexture) {
			effect.renderer.material.mainTexture = hardModeTexture;
		}
	}
}
