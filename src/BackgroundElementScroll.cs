/*
 * Moves a background element with the level's world scroll times parallaxScale; when its z passes
 * the game bounds' y range by more than minOffscreenDistance, it gets a new angle, texture offset
 * and maybe a flip, and returns to the edge it scrolls in from.
 */
using UnityEngine;

public class BackgroundElementScroll : MonoBehaviour {
	public LevelScroll mainLevel;
	public ScreenBounds screenBounds;
	
	public float angleRangeMin;
	public float angleRangeMax;
	public float padding = 5;
	public float minOffscreenDistance = 1;
	public float parallaxScale = 1;
	
	public bool canFlip = true;
	public bool randomTextureOffset = true;
	public bool randomPosition = true;

	private void Start () {

	}

	private void Update () {
		transform.position += mainLevel.worldScrollRate * parallaxScale * Time.deltaTime;
		
		Vector3 pos = transform.position;
		if(pos.z > screenBounds.gameBounds.yMax + minOffscreenDistance ||
			transform.position.z < screenBounds.gameBounds.yMin - minOffscreenDistance) {
			ResetPosition();
		}
	}

	private void ResetPosition() {
		float angle = Random.Range(angleRangeMin, angleRangeMax);
		Vector3 euler = transform.rotation.eulerAngles;
		euler.y = angle;
		transform.rotation = Quaternion.Euler(euler);
		
		if(randomPosition) {
			Vector3 pos = transform.position;
			// It is placed exactly on the limit, so the strict comparisons in Update do not reset
			// it again at once.
			if(mainLevel.worldScrollRate.z > 0) {
				pos.z = screenBounds.gameBounds.yMin - minOffscreenDistance;
			}
			else {
				pos.z = screenBounds.gameBounds.yMax + minOffscreenDistance;
			}
			transform.position = pos;
		}
		
		if(randomTextureOffset) {
			Vector2 offset = renderer.material.mainTextureOffset;
			offset.y = Random.value;
			renderer.material.mainTextureOffset = offset;
		}
		// Integer Random.Range excludes 2, so this is one chance in two; a second flip cancels the
		// first.
		if (canFlip && Random.Range(0, 2) == 1) {
			Vector2 offsetScale = renderer.material.mainTextureScale;
			offsetScale.y = offsetScale.y * -1;
			renderer.material.mainTextureScale = offsetScale;
		}
	}
}
