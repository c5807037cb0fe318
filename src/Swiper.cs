/*
 * Registers with ClickTracker's hold and hold-end listeners to move a trail to the mouse world
 * position and hide it; Start relies on ClickTracker.Awake having set the static instance.
 */
using UnityEngine;

public class Swiper : MonoBehaviour {
	
	public TrailRenderer swipeDisplay;

	// Use this for initialization
	void Start () {
		ClickTracker.clickTracker.ClickHoldListeners.Add( new ClickTracker.ClickEvent( UpdateSwiper ) );
		ClickTracker.clickTracker.ClickHoldEndListeners.Add( new ClickTracker.ClickEvent( HideSwiper ) );
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void UpdateSwiper() {
		if( !swipeDisplay.enabled ) {
			swipeDisplay.enabled = true;
		}
		
		swipeDisplay.transform.position = ClickTracker.mouseWorldPosition;
	}
	
	public void HideSwiper() {
		swipeDisplay.enabled = false;
	}
	
}
