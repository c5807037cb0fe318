/*
 * Runs a vertically scrolling level-select list drawn with immediate-mode GUI. Start places the
 * list at the level after the highest completed one. Each Update turns a single-finger drag on the
 * right-hand strip into a change of scrollPosition, or, with no such drag, springs it toward the
 * nearest whole level, then clamps it. OnGUI reads that same scrollPosition to draw five level
 * frames and the scroll bar, so scrollPosition is the one value shared between input and drawing.
 * Each frame is a button that loads its level when unlocked, decorated with trophy pieces, a lock
 * or a high score read from ProgressTracker.
 */
using UnityEngine;

public class AreaSelectMenu : MonoBehaviour {
  //*************************************************************
  //
  // Important fields, not for inspector
  //
  //*************************************************************
  private bool loadLock;
  private int frameWidth;
  private int frameHeight;
  private float scrollSensitivity = 100.0f;
  private float scrollVelocity;
  private float autoScrollTarget;

  //*************************************************************
  //
  // Important Values
  //
  //*************************************************************
  public float scrollAutoSlow = 10.6f;
  public float friction = 0.95f;
  private float maxScrollSpeed = 7.5f;
  public GUIStyle frameNormal;
  public GUIStyle frameBoss;
  public GUIStyle frameBackview;
  public GUIStyle scrollbar;
  public GUIStyle scrollBarPoint;
  public GUIStyle areaName;
  public GUIStyle lockOverlay;
  public GUIStyle trophyPiece;
  public GUIStyle backButton;
  public Texture2D[] areaNameTextures;
  public GUIStyle[] numberLabels;
  public float scrollPosition = 0;
  public Vector2 backArrowDimensions = new Vector2(0, 0);
  public Vector2 backArrowOffset = new Vector2(0, 0);
  public float highScoreXOffset = 0;
  public float highScoreYOffset = 0;
  public float frameWidthPercent = 0.8f;
  public float frameHeightPercent = 0.2f;
  public float framePaddingPercent = 0.05f;
  public float nameWidthPercent = 0.3f;
  public float nameHeightPercent = 0.05f;
  public float nameXOffset =0.077f;
  public float nameYOffset = 0.016f;
  public float scrollBarXOffsetPercent = 0.85f;
  public float scrollBarYOffsetPercent = 0.05f;
  public float scrollBarPadding = 0.05f;
  public float scrollBarWidthPercent = 0.075f;
  public float scrollBarHeightPercent = 0.075f;
  public float trophyPieceXOffset = 0.07f;
  public float trophyPieceYOffset = 0.20f;
  public float trophyPieceYOffsetBackview = 0.30f;
  public float trophyPieceWidthPercent = 0.01f;
  public float trophyPieceHeightPercent = 0.01f;
  public float trophyXPadding = 0.01f;
  private Vector2 lockDimensions = new Vector2(0.2666f, 0.2666f);

  /// <summary>
  /// lockDimensions is turned from screen fractions into pixels here, once, so the lock size
  /// follows the screen size at Start only.
  /// </summary>
  private void Start() {
    lockDimensions.x *= Screen.width;
    lockDimensions.y *= Screen.height;
    // Scroll position counts whole levels from the top, so the first level not yet completed
    // becomes the top frame; if that is past the maximum, the clamp in the first DragToScroll call
    // pulls it back into range.
    scrollPosition = ProgressTracker.progressTracker.GetHighestLevelCompleted() + 1;
  }

  //*************************************************************
  //
  // Audio Functions
  //
  //*************************************************************
  private void PlayForwardSound() {
    if (SoundManager.soundManager != null) {
      SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
    }
  }

  private void PlayBackSound() {
    if (SoundManager.soundManager != null) {
      SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BOOP);
    }
  }

  private void PlayStartSound() {
    if (SoundManager.soundManager != null) {
      SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.SWISH);
    }
  }

  private void Update() {
    if (ClickTracker.WasBackPressed()) {
      Application.LoadLevel("Menu");
    }
    DragToScroll();
  }

  /// <summary>
  /// While a touch in the scroll zone moves, the finger sets the position directly and autoScroll
  /// becomes true, which is what suppresses AutoScroll for that frame; otherwise the spring runs
  /// toward the rounded position.
  /// </summary>
  public void DragToScroll() {
    bool autoScroll = false;
    if (Input.touchCount >= 1) {
      Touch touch = Input.GetTouch(0);
      // Only the first touch counts, and only when its x lies between the left edge of the
      // scroll-bar thumb and the right screen edge.
      if (PointInScrollZone(touch.position)) {
        float dragDelta = Input.GetTouch(0).deltaPosition.y;
        // A positive y delta (upward in Unity touch coordinates) lowers scrollPosition.
        scrollPosition += -ConvertScreenUnitsToScrollPosition(dragDelta);
        autoScroll = true;
      }
    }
    // The target is recomputed every frame as the nearest whole level, so releasing at 2.6 springs
    // to 3 and at 2.4 to 2; RoundToInt sends exact halves to the even integer.
    autoScrollTarget = Mathf.RoundToInt(scrollPosition);
    if (!autoScroll && scrollPosition != autoScrollTarget) {
      AutoScroll();
    }
    // Clamping after AutoScroll keeps the position within 0..max even when the spring's velocity
    // would overshoot an end.
    scrollPosition = Mathf.Clamp(scrollPosition, 0, GetMaxScrollPosition());
  }

  private bool PointInScrollZone(Vector2 point) {
    // With default values minX is (0.85 - 0.0375) = 0.8125 of the screen width.
    float minX = (scrollBarXOffsetPercent - scrollBarWidthPercent / 2) * Screen.width;
    float maxX = Screen.width;
    return point.x >= minX && point.x <= maxX;
  }

  public float GetMaxScrollPosition() {
    // Five frame slots are drawn from the top index, so with 27 textures the maximum is 23 and
    // slots 23..27 are drawn, the last one falling outside the array and being skipped by
    // DrawFrame.
    return areaNameTextures.Length - 4;
  }

  public float ConvertScreenUnitsToScrollPosition(float pixels) {
    float realOffset = scrollBarYOffsetPercent;
    float realHeightPercent = scrollBarHeightPercent;
    float framePaddingOffset = scrollBarPadding;
    // This span equals the thumb's travel in DrawScrollBar (0.65 with defaults), so the thumb
    // stays under the finger; on a 1000 px screen a 65 px drag with maximum 23 moves 0.1 * 23 =
    // 2.3 levels.
    float availableHeight = 1 - realOffset - realHeightPercent - realOffset - realHeightPercent - framePaddingOffset * 2;
    return pixels / (availableHeight * Screen.height) * GetMaxScrollPosition();
  }

  private void AutoScroll() {
    // Positive velocity lowers the position.
    scrollPosition -= scrollVelocity * Time.deltaTime;
    // Friction is applied per second rather than per frame, so the decay does not depend on frame
    // rate: with 0.95 the speed falls to 95% after one second.
    scrollVelocity *= Mathf.Pow(friction, Time.deltaTime);
    // Above the target, velocity is pushed positive so the position drops, below it the opposite;
    // the speed is capped at 15 levels per second either way.
    bool decelerateUp = scrollPosition > autoScrollTarget;
    if (decelerateUp) {
      scrollVelocity = Mathf.Clamp(
          scrollVelocity + scrollAutoSlow * Time.deltaTime, -15, 15);
    } else {
      scrollVelocity = Mathf.Clamp(
          scrollVelocity - scrollAutoSlow * Time.deltaTime, -15, 15);
    }
    // Once slow and within 0.025 of the target, the position is snapped exactly onto it and the
    // motion stops, instead of hovering around the target.
    if (scrollVelocity <= 0.5f && scrollVelocity >= -0.5f &&
        scrollPosition > autoScrollTarget - 0.025f &&
        scrollPosition < autoScrollTarget + 0.025f) {
      scrollPosition = autoScrollTarget;
      scrollVelocity = 0;
    }
  }

  private bool IsLevelUnlocked(int level) {
    // A level is playable up to one past the highest completed.
    return level <= ProgressTracker.progressTracker.GetHighestLevelCompleted() + 1;
  }

  /// <summary>
  /// Levels come in sections of seven: positions 0-4 are normal, 5 is the boss and 6 is the back
  /// view. Normal levels map to trophy indices that skip the two extra slots per section, e.g.
  /// level 9 is in area 1, so its index is 9 - 2 = 7.
  /// </summary>
  private int GetTrophyPiecesFromLevel(int level) {
    int inSectionLevel = (level % 7);
    if (inSectionLevel == 5) {
      return 0;
    } else if (inSectionLevel == 6) {
      // Back-view frames return a bitmask of flags stored at area number + 4, e.g. level 13 reads
      // index 1 + 4 = 5.
      int backViewLevel = (level / 7) + 4;
      return ProgressTracker.progressTracker.GetTrophyFlags(backViewLevel);
    } else {
      int areaNumber = level / 7;
      int levelOffset = areaNumber * 2;
      bool acquired = ProgressTracker.progressTracker.IsTrophyPieceAcquired(level - levelOffset);
      return acquired ? 1 : 0;
    }
  }

  private void DrawNumber(int number, float screenXPercent, float screenYPercent) {
    // Each digit is drawn as its own fixed-size label, stepping right by one character width, so
    // the number grows rightward from the given screen fraction.
    int characterWidth = (int) (TextUtils.characterWidthPercent * Screen.width);
    int characterHeight = (int) (TextUtils.characterHeightPercent * Screen.height);
    int totalLength = TextUtils.GetNumberOfCharacter(number);
    Rect rect = new Rect(Screen.width * screenXPercent, Screen.height * screenYPercent,
        characterWidth, characterHeight);
    int[] digits = TextUtils.GetDigits(number);
    for (int i = 0; i < totalLength; i++) {
      // The digit value indexes numberLabels, so that array needs one style per digit value
      // GetDigits can return.
      GUI.Label(rect, "", numberLabels[digits[i]]);
      rect.x += rect.width;
    }
  }

  private void DrawFrame(int frame, Rect rect) {
    // Slots before the first or past the last texture are left empty.
    if (frame >= 0 && frame < areaNameTextures.Length) {
      int inSectionLevel = (frame % 7);
      GUIStyle frameStyle = null;
      if (inSectionLevel == 5) {
        frameStyle = frameBoss;
      } else if (inSectionLevel == 6) {
        frameStyle = frameBackview;
      } else {
        frameStyle = frameNormal;
      }
      bool unlocked = IsLevelUnlocked(frame);
      // The click sound plays on any tap, even on a locked frame; the load needs the level
      // unlocked and no load already requested.
      if (GUI.Button(rect, "", frameStyle)) {
        PlayStartSound();
        if (unlocked && !loadLock) {
          // loadLock is set before LoadLevel, so further taps before the scene changes do not
          // request a second load; it is never cleared in this class.
          loadLock = true;
          Application.LoadLevel(ProgressTracker.progressTracker.GetLevelName(frame));
        }
      }
      Rect nameLabelRect = new Rect(rect.x + nameXOffset * Screen.width,
          rect.y + nameYOffset * Screen.height, nameWidthPercent * Screen.width,
          nameHeightPercent * Screen.height);
      // Index clamped to 0..LAST_LEVEL (26), so at most 27 distinct name textures are shown.
      areaName.normal.background = areaNameTextures[Mathf.Clamp(frame, 0, ProgressTracker.LAST_LEVEL)];
      GUI.Label(nameLabelRect, "", areaName);
      int pieces = GetTrophyPiecesFromLevel(frame);
      if (inSectionLevel != 5) {
        Rect trophyRect = rect;
        // Make them smaller.
        trophyRect.width = trophyPieceWidthPercent * rect.width;
        trophyRect.height = trophyPieceHeightPercent * rect.height;
        if (inSectionLevel == 6) {
          trophyRect.x += trophyPieceXOffset * rect.width;
          trophyRect.y += trophyPieceYOffsetBackview * rect.height;
          // Bit i of the mask shows piece i. The x position advances by trophyXPadding only before
          // drawing a set bit with i > 0, so pieces = 5 (bits 0 and 2) draws at the base x and at
          // base + padding.
          int mask = 1;
          for(int i = 0; i < 3; i++) {
            if((pieces & mask << i) != 0) {
              if(i > 0) {
                trophyRect.x += trophyXPadding * Screen.width;
              }
              GUI.Label(trophyRect, "", trophyPiece);
            }
          }
        } else {
          if (pieces != 0) {
            trophyRect.x += trophyPieceXOffset * rect.width;
            trophyRect.y += trophyPieceYOffset * rect.height;
            GUI.Label(trophyRect, "", trophyPiece);
          }
        }
      }
      if (!unlocked) {
        Rect lockRect = rect;
        lockRect.width = lockDimensions.x;
        lockRect.height = lockDimensions.y;
        // The center is set after the size so the pixel-sized lock ends up centered on the frame.
        lockRect.center = rect.center;
        GUI.Label(lockRect, "", lockOverlay);
      } else {
        if (inSectionLevel != 6) {
          // The frame's pixel position is turned back into screen fractions because DrawNumber
          // takes fractions; back-view frames show no score.
          DrawNumber(ProgressTracker.progressTracker.GetLevelHighScore(frame),
              rect.x / Screen.width + highScoreXOffset,
              rect.y / Screen.height + highScoreYOffset);
        }
      }
    }
  }

  private void DrawScrollBar() {
    float realOffset = scrollBarYOffsetPercent;
    float realHeightPercent = scrollBarHeightPercent;
    float framePaddingOffset = scrollBarPadding;
    float realHeight = 1 - realOffset - realHeightPercent;
    // The thumb's top runs from offset + padding + height (0.175 with defaults) to 1 - offset -
    // height - padding (0.825) as scrollPosition goes from 0 to max.
    float scrollPercent = Mathf.Lerp(realOffset + framePaddingOffset + realHeightPercent,
        realHeight - framePaddingOffset, scrollPosition / GetMaxScrollPosition());
    Rect scrollbarRect = new Rect(scrollBarXOffsetPercent * Screen.width,
          scrollBarYOffsetPercent * Screen.height,
          scrollBarWidthPercent * Screen.width,
          (realHeight + realHeightPercent) * Screen.height);
    // The thumb is twice the track's width and shifted left by half of it, so both share the same
    // center line.
    Rect barRect = new Rect((scrollBarXOffsetPercent - scrollBarWidthPercent / 2) * Screen.width,
          scrollPercent * Screen.height,
          scrollBarWidthPercent * Screen.width * 2,
          scrollBarHeightPercent * 2 * Screen.height);
    GUI.Label(scrollbarRect, "", scrollbar);
    GUI.color = Color.green;
    GUI.Label(barRect, "", scrollBarPoint);
  }

  void OnGUI() {
    // The fractional part of the position shifts every frame up by that share of one frame pitch:
    // at 2.4 on a 1000 px screen the pitch is 250 px, so frame 2 starts at 25 - 100 = -75 px.
    float scrollFraction = Mathf.Repeat(scrollPosition, 1.0f) * Screen.height
        * (frameHeightPercent + framePaddingPercent);
    Rect frameRect = new Rect(Screen.width * framePaddingPercent,
        Screen.height * framePaddingPercent * 0.5f - scrollFraction,
        Screen.width * frameWidthPercent, Screen.height * frameHeightPercent);
    int scrollInt = (int)scrollPosition;
    // Five slots cover the four full rows plus the partly scrolled-in one; the (int) cast equals
    // the floor because the position is never negative.
    for (int i = 0; i < 5; i++) {
      DrawFrame(i + scrollInt, frameRect);
      frameRect.y += Screen.height * (framePaddingPercent + frameHeightPercent);
    }
		if (GUI.Button(new Rect(backArrowOffset.x * Screen.width,
      backArrowOffset.y * Screen.height,
      backArrowDimensions.x * Screen.width,
      backArrowDimensions.y * Screen.height), "", backButton)) {
      PlayBackSound();
      Application.LoadLevel("Menu");
    }
    // The scroll bar is drawn last so it lies over the frames.
    DrawScrollBar();
  }
}
