/*
 * Ping-pongs the material's alpha from 0 to 1; flashRate 2 gives 0.5 s each way.
 */
using UnityEngine;

public class FlashingCycle : MonoBehaviour {
	public float flashRate = 2;
	
	void Update () {
		float p = Mathf.PingPong(Time.time * flashRate, 1);
		Color color = renderer.material.color;
		color.a = p;
		renderer.material.color = color;
	}
}
