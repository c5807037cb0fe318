/*
 * Shows the end-of-game screen: a background, a congratulations banner and a tappable panel whose
 * message fades in after a delay. Phase and startTime drive everything from OnGUI. A tap on the
 * fully faded-in panel either leaves for the menu with the end-game flag set, or, outside hard
 * mode, fades the first message out and fades a second one in, whose next tap leaves as well.
 */
using UnityEngine;

public class EndController : MonoBehaviour {
  public GUIStyle endScreen;
  public GUIStyle congratulations;
  public GUIStyle panel;
  public GUIStyle text;
  public GUIStyle text2;
  public GUIStyle button;

  private enum Phase {
    UNLOCKED_HARD,
    TRANSITING_FADE,
    UNLOCKED_TROPHY,
  }

  private float startTime;

  private Vector2 congratsPos = new Vector2(0f, -0.03f);
  private Vector2 congratsDimensions = new Vector2(1f, 0.35f);

  private Vector2 panelPosition = new Vector2(0f, 0.30f);
  private Vector2 panelDimensions = new Vector2(1f, 0.4f);

  private Vector2 textOffset = new Vector2(0.05f, 0.05f);
  private Vector2 textDimensions = new Vector2(0.9f, 0.3f);

  private Vector2 buttonOffset = new Vector2(0.1f, 0.3f);
  private Vector2 buttonDimensions = new Vector2(0.15f, 0.09f);

  /// <summary>
  /// Play starts in UNLOCKED_TROPHY; the other two phases are reached only through taps.
  /// </summary>
  private Phase phase = Phase.UNLOCKED_TROPHY;
  private float transitionDuration = 1f;
  private float transitionDelay = 2f;

  private void Start() {
    // startTime lies two seconds ahead, so the fraction stays clamped at 0 until then, then fades
    // in over one second; taps count from about three seconds on.
    startTime = Time.time + transitionDelay;
  }

  private void Update() {
  }

  private void GoToCredits() {
    // The flag is set before leaving so the menu scene can tell it was reached from here.
    ProgressTracker.progressTracker.cameFromEndGame = true;
    SoundManager.soundManager.PlaySong(SoundManager.SoundTracks.MENU);
    Application.LoadLevel("Menu");
  }

  private void OnPanelTap() {
    SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
    // Resetting startTime on the tap makes the TRANSITING_FADE fade-out start from full opacity.
    startTime = Time.time;
    switch(phase) {
      case Phase.UNLOCKED_HARD:
        GoToCredits();
        break;
      case Phase.UNLOCKED_TROPHY:
        if (ProgressTracker.progressTracker.IsHardMode()) {
          GoToCredits();
        } else {
          phase = Phase.TRANSITING_FADE;
        }
        break;
    }
  }

  void OnGUI() {
    GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "", endScreen);

    GUI.Label(new Rect(Screen.width * congratsPos.x, Screen.height * congratsPos.y,
        Screen.width * congratsDimensions.x, Screen.height * congratsDimensions.y), "", congratulations);

    Rect panelRect = new Rect(Screen.width * panelPosition.x, Screen.height * panelPosition.y,
        Screen.width * panelDimensions.x, Screen.height * panelDimensions.y);
    Rect textRect = new Rect(panelRect.x + Screen.width * textOffset.x, panelRect.y + Screen.height * textOffset.y,
        Screen.width * textDimensions.x, Screen.height * textDimensions.y);
    Rect buttonRect = new Rect(panelRect.x + Screen.width * buttonOffset.x, panelRect.y + Screen.height * buttonOffset.y,
        Screen.width * buttonDimensions.x, Screen.height * buttonDimensions.y);
    
    // The fade runs from 0 to 1 over transitionDuration seconds.
    float fraction = Mathf.Clamp01((Time.time - startTime) / transitionDuration);
    Color panelColor = GUI.color;
    if (phase == Phase.UNLOCKED_TROPHY) {
      // Only in the trophy phase does the panel's alpha follow the fade; in the other phases it
      // keeps the incoming GUI.color alpha.
      panelColor.a = fraction;
    }
    GUI.color = panelColor;
    // A tap counts only once the fade has finished, and since startTime restarts on each phase
    // change, the wait applies again in UNLOCKED_HARD.
    if (GUI.Button(panelRect, "", panel) && fraction >= 1.0f) {
      OnPanelTap();
    }
    if (phase == Phase.TRANSITING_FADE) {
      panelColor.a = 1.0f - fraction;
      GUI.color = panelColor;
      if (fraction >= 1.0f) {
        // After fading out the trophy text, the hard-mode text fades in from the start; the next
        // tap leads to the credits.
        phase = Phase.UNLOCKED_HARD;
        startTime = Time.time;
      }
    } else {
      panelColor.a = fraction;
      GUI.color = panelColor;
    }

    if (phase == Phase.UNLOCKED_HARD) {
      GUI.Label(textRect, "", text);
    } else {
      GUI.Label(textRect, "", text2);
    }

    GUI.Label(buttonRect, "", button);

    // Resetting to white keeps this frame's alpha out of later GUI drawing.
    GUI.color = Color.white;
  }
}
