/*
 * Plays an intro of three full-screen pages, each a background with a panel of text and a button
 * image. A small state machine advances in Update: each page fades in from black, waits for a tap
 * that is allowed only after waitTime, then fades out to black, and after the third page the first
 * scrolling level is loaded. OnGUI tints the page with the fade colour and draws the panel, text
 * and button only while no fade is running.
 */
using UnityEngine;

public class IntroController : MonoBehaviour {
  public GUIStyle[] backgrounds;
  public GUIStyle[] texts;
  public GUIStyle panel;
  public GUIStyle button;

  private enum TransitionState {
    NONE,
    FADEOUT,
    FADEIN,
    CONCLUDED
  }
  private int screenIndex;
  private float transitionStartTime;
  /// <summary>
  /// Starting in FADEIN makes the first page fade in; Start records when that fade began.
  /// </summary>
  private TransitionState transitionState = TransitionState.FADEIN;
  private Color color = Color.white;
  private Color panelColor = new Color(1, 1, 1, 0);

  public Vector2 textDimensions = new Vector2(0.9f, 0.285f);
  public float panelY = 0.6f;
  public Vector2 buttonOffset = new Vector2(0.1f, 0.3f);
  public Vector2 buttonDimensions = new Vector2(0.15f, 0.09f);
  public float transitionDuration = 1;
  public float waitTime = 2;

  private void Start() {
    transitionStartTime = Time.time;
  }

  private void Update() {
    if (transitionState == TransitionState.NONE) {
      // waitTime is counted from the start of the fade-in, not its end, so with the defaults the
      // two seconds include the one-second fade.
      if (Time.time > transitionStartTime + waitTime &&
          Input.GetMouseButtonDown(0)) {
        StartTransition();
      }
    } else {
      HandleTransition();
    }
  }

  private void StartTransition() {
    SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
    transitionState = TransitionState.FADEOUT;
    transitionStartTime = Time.time;
  }

  private void HandleTransition() {
    // The fade runs from 0 to 1 over transitionDuration seconds.
    float fraction = Mathf.Clamp01((Time.time - transitionStartTime) / transitionDuration);
    switch (transitionState) {
      case TransitionState.FADEOUT:
        // The page darkens as the fade runs, e.g. at fraction 0.25 the tint is 0.75.
        color.r = color.g = color.b = 1 - fraction;
        if (fraction >= 1.0f) {
          // Pages 0, 1 and 2 are shown, so backgrounds and texts each need at least three entries.
          if (screenIndex < 2) {
            screenIndex++;
            transitionState = TransitionState.FADEIN;
            transitionStartTime = Time.time;
          } else {
            // CONCLUDED takes no further transitions; the default branch just holds the tint at
            // white.
            transitionState = TransitionState.CONCLUDED;
            Application.LoadLevel("ScrollingLevel 0");
          }
        }
        break;
      case TransitionState.FADEIN:
        color.r = color.g = color.b = fraction;
        if (fraction >= 1.0f) {
          transitionState = TransitionState.NONE;
          // transitionStartTime is left at the fade-in's start, which both the tap delay and
          // GetPanelColor measure from.
          color = Color.white;
        }
        break;
      default:
        color = Color.white;
        break;
    }
  }

  private Color GetPanelColor() {
    Color result = Color.white;
    // The panel's alpha starts rising only after the fade-in ends and reaches 1 at duration +
    // waitTime (3 s with defaults), while the button appears at waitTime (2 s), when the panel is
    // at half opacity.
    result.a = Mathf.Clamp01((Time.time - transitionStartTime - transitionDuration) / waitTime);
    return result;
  }

  private void OnGUI() {
    if (transitionState != TransitionState.NONE) {
      GUI.color = color;
    }
    GUI.Label(new Rect(0, 0, Screen.width, Screen.height),
        "", backgrounds[screenIndex]);
    Rect panelRect = new Rect(0, panelY * Screen.height,
        Screen.width, Screen.height * 0.4f);
    // The panel, text and button are hidden during fades, so only the tinted background shows
    // then.
    if (transitionState == TransitionState.NONE) {
      GUI.color = GetPanelColor();
      GUI.Label(panelRect, "", panel);
      Rect textRect = new Rect(0.05f * Screen.width,
                               0.05f * Screen.height + panelRect.y,
                               textDimensions.x * Screen.width,
                               textDimensions.y * Screen.height);
      GUI.Label(textRect, "", texts[screenIndex]);
      Rect buttonRect = new Rect(buttonOffset.x * Screen.width,
                                 panelRect.y +
                                 buttonOffset.y * Screen.height,
                                 buttonDimensions.x * Screen.width,
                                 buttonDimensions.y * Screen.height);
      if (transitionState == TransitionState.NONE && 
          Time.time > transitionStartTime + waitTime) {
        GUI.Label(buttonRect, "", button);
      }
    }
  }
}
