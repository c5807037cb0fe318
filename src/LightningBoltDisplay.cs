/*
 * Shows one bolt segment for 0.4 seconds and gives its end points, treating the transform as
 * centred with a length along forward equal to localScale.z.
 */
using UnityEngine;

public class LightningBoltDisplay : MonoBehaviour 
{
	float displayTime = 0.4f;
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		Invoke("Hide", displayTime);
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public Vector3 GetWorldStartPoint()
	{
		return transform.position - transform.forward * transform.localScale.z * .5f;
	}
	
	public Vector3 GetWorldEndPoint()
	{
		return transform.position + transform.forward * transform.localScale.z * .5f;
	}
}
