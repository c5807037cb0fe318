using UnityEngine;

/// <summary>
/// Simple scrolling script.
/// Added to gameobject with a renderer, and it'll scroll the texture
/// on the object based on the scrollSpeed.
/// </summary>
public class SimpleScrolling : MonoBehaviour {
	// Public Variables
	public Vector2 scrollSpeed = Vector2.zero;    // Sets the default (no) scroll speed
	
	// Update is called once per frame
	void Update () {
		if( gameObject.renderer ) {
			// Offset grows without bound; texture wrapping makes the scroll repeat.
			gameObject.renderer.material.mainTextureOffset += scrollSpeed * Time.deltaTime;
		}
	}
}
