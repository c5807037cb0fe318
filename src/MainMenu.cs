/*
 * Draws and runs the title menu with Unity's immediate-mode GUI. screenState picks one of four
 * screens: main, new game, continue or credits. OnGUI paints the background each frame. It then
 * hands control either to the handler for the current screen or, while confirmState names an open
 * dialog, to HandleConfirmOptions, which draws the new-game screen greyed out beneath the dialog.
 * Update watches the back input and either closes a dialog or steps back through the screens.
 * Layout fractions are turned into pixels once in Start, and the handlers draw with those pixel
 * values, reading and changing game progress through the shared ProgressTracker.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    /// <summary>
    /// Selects which screen OnGUI shows when no dialog is open; the back input always leads back to
    /// mainScreen.
    /// </summary>
    public enum ScreenState { mainScreen, newGameScreen, continueScreen, creditsScreen };
    /// <summary>
    /// Names the dialog layered over the new-game screen. None means no dialog. NewGame confirms a
    /// normal start over a loaded game. NewGameHardTip shows the hard-mode tip, which leads on to
    /// the NewGameHard confirmation.
    /// </summary>
    public enum ConfirmState { None, NewGame, NewGameHardTip, NewGameHard };

    #region Private Fields
    /// <summary>
    /// Starts at None, so the menu screens take input; any other value makes OnGUI route all input
    /// to HandleConfirmOptions instead of the screen handlers.
    /// </summary>
    private ConfirmState confirmState;
    /// <summary>
    /// Defaults to mainScreen; Start switches it to creditsScreen when the menu is reached from the
    /// end of the game.
    /// </summary>
    private ScreenState screenState;
    private ScreenState nextScreenState;
    private float transition;
    /// <summary>
    /// Set just before a scene load so that buttons testing it cannot start a second load; nothing
    /// in this class sets it back to false.
    /// </summary>
    private bool loadLock = false;
    #endregion

    #region Public Fields
    // Images
    public GUIStyle menuBG;
    /// <summary>
    /// Each style supplies the artwork for one control. Buttons and labels are drawn with empty
    /// text, so only the style's images show. Inactive styles are drawn as plain labels, which take
    /// no clicks.
    /// </summary>
    public GUIStyle creditsBG;
    public GUIStyle newGameButton;
    public GUIStyle continueButton;
    public GUIStyle trophiesButton;
    public GUIStyle tutorialButton;
    public GUIStyle creditsButton;
    public GUIStyle normalGameButton;
    public GUIStyle HardGameButton;
    public GUIStyle backButton;
    public GUIStyle smallBackButton;
    public GUIStyle levelSelectButton;
    public GUIStyle shopButton;
    public GUIStyle inactiveHardModeButton;
    public GUIStyle inactiveContinueButton;
    public GUIStyle confirmPanel;
    public GUIStyle yesButton;
    public GUIStyle noButton;
    public GUIStyle infoPanel;
    public GUIStyle hardModeTip;

    // Transitioning
    public float transitionTime = 1.0f;

    // Menu
    private float[] screenPercent = new float[]{ 0.625f, 0.75f, 0.875f};
    /// <summary>
    /// These are fractions of screen width, turned into pixels in Start, and buttons are placed
    /// relative to the screen centre. At 800 px wide, the left column starts at 400 - 386.7 = 13.3
    /// and the right column at 400 + 40 = 440. Each column is 346.6 wide, leaving an 80 px gap
    /// between them. Rows take their top edge from screenPercent: 62.5%, 75% or 87.5% of the screen
    /// height.
    /// </summary>
    private float leftButtonOffset = -0.48333f;
    private float rightButtonOffset = 0.05f;
    /// <summary>
    /// Width is a fraction of screen width and height a fraction of screen height; Start turns both
    /// into pixels.
    /// </summary>
    private Vector2 buttonDimensions = new Vector2(0.4333f, 0.09368f);

    // Confirm
    public float confirmPanelY = 0.2f;
    /// <summary>
    /// Unlike the menu offsets, the confirm and hard-tip values stay fractions and are multiplied
    /// by the screen size on every draw in HandleConfirmOptions.
    /// </summary>
    public Vector2 confirmPanelDimensions = new Vector2(0.8f, 0.35f);
    public Vector2 confirmButtonDimensions = new Vector2(0.25f, 0.25f);
    public Vector2 confirmButtonOffset = new Vector2(0f, 0f);
    /// <summary>
    /// Horizontal gap between the yes and no buttons, as a fraction of screen width.
    /// </summary>
    public float confirmButtonPadding = 0.1f;
    /// <summary>
    /// Hard-mode tip layout. The panel is placed as a fraction of the whole screen, while the tip
    /// text and the yes image are offset from the panel's top-left corner.
    /// </summary>
    private Vector2 panelPosition = new Vector2(0f, 0.2f);
    private Vector2 panelDimensions = new Vector2(1f, 0.4f);
    private Vector2 textOffset = new Vector2(0.05f, 0.05f);
    private Vector2 textDimensions = new Vector2(0.9f, 0.3f);
    private Vector2 infoButtonOffset = new Vector2(0.1f, 0.3f);
    private Vector2 infoButtonDimensions = new Vector2(0.15f, 0.09f);

    // Credits
    public Vector2 creditsBackButtonPosition = new Vector2(0.855f, 0.02f);
    /// <summary>
    /// Credits back button position and size stay fractions and are scaled on each draw in
    /// HandleCreditsScreen.
    /// </summary>
    public Vector2 creditsBackButtonDimension = new Vector2(0.1f, 0.1f);
    #endregion



    #region Public Methods
    // Use this for initialization
	private void Start () {
        // Converts layout fractions to pixels once; every handler uses these values as they stand,
        // so running this a second time would scale them twice.
        leftButtonOffset *= Screen.width;
        rightButtonOffset *= Screen.width;
        buttonDimensions.x *= Screen.width;
        buttonDimensions.y *= Screen.height;

        SoundManager.soundManager.PlaySong(SoundManager.SoundTracks.MENU);

        // Set screen state to credits if we just finish the game
        if (ProgressTracker.progressTracker.cameFromEndGame)
        {
            // Shows credits first after the game's end, then clears the flag so later visits to
            // the menu open on the main screen.
            this.screenState = MainMenu.ScreenState.creditsScreen;
            ProgressTracker.progressTracker.cameFromEndGame = false;
        }
	}

    // Called once per frame
    private void Update() {
        // With no dialog open, back quits from the main screen and otherwise returns to it, so two
        // presses from any sub-screen quit.
        if (ClickTracker.WasBackPressed())
        {
            switch (confirmState)
            {
                // Any open dialog, normal or hard mode, is closed first.
                case ConfirmState.NewGame:
                case ConfirmState.NewGameHardTip:
                case ConfirmState.NewGameHard:
                    confirmState = ConfirmState.None;
                    break;
                default:
                    switch (screenState)
                    {
                        case ScreenState.mainScreen:
                            Application.Quit();
                            break;
                        default:
                            screenState = ScreenState.mainScreen;
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Asks ProgressTracker for a new game with the hard flag false, locks further loads and moves
    /// to the Intro scene; StartNewHardGame differs only by passing true.
    /// </summary>
    private void StartNewGame()
    {
        ProgressTracker.progressTracker.OnNewGame(false);
        // The lock is set before LoadLevel, so buttons drawn later in the same OnGUI pass that
        // test it ignore their clicks.
        loadLock = true;
        Application.LoadLevel("Intro");

    }

    private void StartNewHardGame()
    {
        ProgressTracker.progressTracker.OnNewGame(true);
        loadLock = true;
        Application.LoadLevel("Intro");
    }



    // Called every time something needs rendering
    private void OnGUI()
    {
        // Draw background
        if (this.screenState == MainMenu.ScreenState.creditsScreen)
        {
            // Credits use their own full-screen background; every other screen shares menuBG.
            GUI.Label(
                new Rect(0, 0, Screen.width, Screen.height),
                string.Empty,
                this.creditsBG);
        }
        else
        {
            GUI.Label(
                new Rect(0, 0, Screen.width, Screen.height),
                string.Empty,
                this.menuBG);
        }

        // Screen handlers run only with no dialog open, so their buttons can't be clicked behind a
        // dialog. HandleConfirmOptions draws greyed labels in their place.
        if(confirmState == ConfirmState.None)
        {
            switch (this.screenState)
            {
                case ScreenState.mainScreen:
                    this.HandleMainScreen();
                    break;
                case ScreenState.newGameScreen:
                    this.HandleNewGameScreen();
                    break;
                case ScreenState.continueScreen:
                    this.HandleContinueScreen();
                    break;
                case ScreenState.creditsScreen:
                    this.HandleCreditsScreen();
                    break;
            }
        }
        else
        {
            HandleConfirmOptions();
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Both sound helpers skip the click when no SoundManager instance exists.
    /// </summary>
    private void PlayForwardSound()
    {
        if (SoundManager.soundManager != null)
        {
            SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
        }
    }

    private void PlayBackSound()
    {
        if (SoundManager.soundManager != null)
        {
            SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BOOP);
        }
    }


    /*
     * Main Menu
     */
    // Main screen manager
    private void HandleMainScreen()
    {
        // Play Game
        if (GUI.Button(
                new Rect(Screen.width / 2 + leftButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.newGameButton))
        {
            // Only opens the mode choice; no scene is loaded from here.
            this.screenState = ScreenState.newGameScreen;
            this.PlayForwardSound();
        }

        // Continue
        if (ProgressTracker.progressTracker.isGameLoaded)
        {
            // Continue is clickable only once ProgressTracker reports a loaded game; otherwise its
            // inactive image is drawn as a label.
            if (GUI.Button(
                new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.continueButton))
            {
                this.screenState = ScreenState.continueScreen;
                this.PlayForwardSound();
            }
        }
        else
        {
            GUI.Label(
                new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.inactiveContinueButton);
        }

        // Tutorial
        if (GUI.Button(
                new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[1], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.tutorialButton))
        {
            this.loadLock = true;
            this.PlayForwardSound();
            Application.LoadLevel("Tutorial");
        }

        // Trophies
        if (GUI.Button(
                new Rect(Screen.width / 2 + leftButtonOffset, Screen.height * screenPercent[1], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.trophiesButton) && !loadLock)
        {
            // Reached only while loadLock is clear, because the click test ANDs it in; the button
            // is drawn either way.
            this.loadLock = true;
            this.PlayForwardSound();
            Application.LoadLevel("Trophies");
        }

        // Credits
        if (GUI.Button(
                new Rect(Screen.width / 2 - this.buttonDimensions.x / 2.0f, Screen.height * screenPercent[2], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.creditsButton))
        {
            // The credits button is centred: its left edge is half the screen width minus half the
            // button width.
            this.screenState = ScreenState.creditsScreen;
            this.PlayForwardSound();
        }
    }

    /// <summary>
    /// Draws the main screen's artwork at the same positions as HandleMainScreen, but as labels, so
    /// nothing responds to clicks.
    /// </summary>
    private void MainScreenAsLabels()
    {
        GUI.Label(new Rect(Screen.width / 2 + leftButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y), string.Empty, this.newGameButton);

        // Continue
        if (ProgressTracker.progressTracker.isGameLoaded)
        {
            GUI.Label(new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y), string.Empty, this.continueButton);
        }
        else
        {
            GUI.Label(new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y), string.Empty, this.inactiveContinueButton);
        }

        GUI.Label(new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[1], buttonDimensions.x, buttonDimensions.y), string.Empty, this.tutorialButton);
        GUI.Label(new Rect(Screen.width / 2 + leftButtonOffset, Screen.height * screenPercent[1], buttonDimensions.x, buttonDimensions.y), string.Empty, this.trophiesButton);
        GUI.Label(new Rect(Screen.width / 2 - this.buttonDimensions.x / 2.0f, Screen.height * screenPercent[2], buttonDimensions.x, buttonDimensions.y), string.Empty, this.creditsButton);
    }

    // New game screen
    private void HandleNewGameScreen()
    {
        // Normal Mode
        if (GUI.Button(
                new Rect(Screen.width / 2 + leftButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.normalGameButton) && !loadLock)
        {
            // With a game already loaded, a normal start first opens the NewGame confirmation;
            // with none loaded it starts straight away.
            if(ProgressTracker.progressTracker.isGameLoaded)
            {
                this.confirmState = ConfirmState.NewGame;
                this.PlayForwardSound();
            }
            else
            {
                this.StartNewGame();
                this.PlayForwardSound();
            }
        }

        // Hard Mode
        if (ProgressTracker.progressTracker.IsGameComplete())
        {
            // Hard mode is offered only once IsGameComplete is true, and it opens the tip dialog
            // rather than starting a game.
            if (GUI.Button(
                    new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y),
                    string.Empty,
                    this.HardGameButton) && !loadLock)
            {
                this.confirmState = ConfirmState.NewGameHardTip;
                this.PlayForwardSound();
            }
        }
        else
        {
            GUI.Label(new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y), string.Empty, this.inactiveHardModeButton);
        }

        // Back
        if (GUI.Button(
                new Rect(Screen.width / 2 - this.buttonDimensions.x / 2.0f, Screen.height * screenPercent[2], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.backButton))
        {
            this.screenState = ScreenState.mainScreen;
            this.PlayBackSound();
        }

        // Tutorial
        if (GUI.Button(
                new Rect(Screen.width / 2 - this.buttonDimensions.x / 2.0f, Screen.height * screenPercent[1], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.tutorialButton))
        {
            this.loadLock = true;
            this.PlayForwardSound();
            Application.LoadLevel("Tutorial");
        }
    }

    /// <summary>
    /// Greyed, click-free copy of the new-game screen drawn behind every dialog. It tints GUI.color
    /// to half brightness for its own labels, then resets it to white so the dialog drawn
    /// afterwards is not dimmed.
    /// </summary>
    private void NewGameScreenAsLabels()
    {
        GUI.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        GUI.Label(new Rect(Screen.width / 2 + leftButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y), string.Empty, this.normalGameButton);
        if (ProgressTracker.progressTracker.IsGameComplete())
        {
            GUI.Label(new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y), string.Empty, this.HardGameButton);
        }
        else
        {
            GUI.Label(new Rect(Screen.width / 2 + rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y), string.Empty, this.inactiveHardModeButton);
        }
        GUI.Label(new Rect(Screen.width / 2 - this.buttonDimensions.x / 2.0f, Screen.height * screenPercent[2], buttonDimensions.x, buttonDimensions.y), string.Empty, this.backButton);
        GUI.Label(new Rect(Screen.width / 2 - this.buttonDimensions.x / 2.0f, Screen.height * screenPercent[1], buttonDimensions.x, buttonDimensions.y), string.Empty, this.tutorialButton);
        GUI.color = Color.white;
    }

    // Continue screen
    private void HandleContinueScreen()
    {
        // Select Level
        if (GUI.Button(
                new Rect(Screen.width / 2 + this.leftButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.levelSelectButton) && !loadLock)
        {
            // Level select and shop both lock loading before switching scene; the back button
            // changes only screenState.
            this.loadLock = true;
            this.PlayForwardSound();
            Application.LoadLevel("AreaSelect");
        }

        // Shop
        if (GUI.Button(
                new Rect(Screen.width / 2 + this.rightButtonOffset, Screen.height * screenPercent[0], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.shopButton) && !loadLock)
        {
            this.loadLock = true;
            this.PlayForwardSound();
            Application.LoadLevel("Shop");
        }

        // Back
        if (GUI.Button(
                new Rect(Screen.width / 2 - this.buttonDimensions.x / 2.0f, Screen.height * screenPercent[1], buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.backButton))
        {
            this.screenState = ScreenState.mainScreen;
            this.PlayBackSound();
        }
    }

    // Credits screen
    private void HandleCreditsScreen()
    {

        // Back
        if (GUI.Button(
                new Rect(
                    this.creditsBackButtonPosition.x * Screen.width,
                    this.creditsBackButtonPosition.y * Screen.height,
                    this.creditsBackButtonDimension.x * Screen.width,
                    this.creditsBackButtonDimension.y * Screen.height),
                string.Empty,
                this.smallBackButton))
        {
            // Back from credits always lands on the main screen, including when Start opened
            // credits after the game's end.
            this.screenState = ScreenState.mainScreen;
            this.PlayBackSound();
        }
    }

    /// <summary>
    /// The confirm panel is centred horizontally and the yes button starts at the panel's corner
    /// plus confirmButtonOffset. At 800 px wide, the panel spans x 80 to 720 from 20% of the height
    /// down, and the yes button is 200 px wide.
    /// </summary>
    private void HandleConfirmOptions()
    {
        Rect confirmPanelRect = new Rect(
            Screen.width * (0.5f - confirmPanelDimensions.x / 2.0f),
            Screen.height * confirmPanelY,
            confirmPanelDimensions.x * Screen.width,
            confirmPanelDimensions.y * Screen.height);
        Rect confirmButtonRect = new Rect(
            (confirmPanelRect.x + (confirmButtonOffset.x * Screen.width)),
            (confirmPanelRect.y + (confirmButtonOffset.y * Screen.height)),
            confirmButtonDimensions.x * Screen.width,
            confirmButtonDimensions.y * Screen.height);

        switch (confirmState)
        {
            case ConfirmState.NewGame:
                this.NewGameScreenAsLabels();
                GUI.Label(confirmPanelRect, string.Empty, this.confirmPanel);
                if (GUI.Button(confirmButtonRect, string.Empty, this.yesButton))
                {
                    StartNewGame();
                    this.PlayForwardSound();
                }
                // Moves the same rect right by its width plus the padding to place the no button:
                // at 800 px wide, 80 + 200 + 80 = 360.
                confirmButtonRect.x += confirmButtonRect.width + confirmButtonPadding * Screen.width;
                if (GUI.Button(confirmButtonRect, string.Empty, this.noButton))
                {
                    this.confirmState = ConfirmState.None;
                    this.PlayBackSound();
                }
                break;

            case ConfirmState.NewGameHardTip:
                this.NewGameScreenAsLabels();

                // Tip panel spans the full width, from 20% to 60% of the height; the text and yes
                // image positions are offsets from its top-left corner.
                Rect hardPanelRect = new Rect(
                    Screen.width * panelPosition.x,
                    Screen.height * panelPosition.y,
                    Screen.width * panelDimensions.x,
                    Screen.height * panelDimensions.y);
                Rect hardTextRect = new Rect(
                    hardPanelRect.x + Screen.width * textOffset.x,
                    hardPanelRect.y + Screen.height * textOffset.y,
                    Screen.width * textDimensions.x,
                    Screen.height * textDimensions.y);
                Rect hardInfoButtonRect = new Rect(
                    hardPanelRect.x + Screen.width * infoButtonOffset.x,
                    hardPanelRect.y + Screen.height * infoButtonOffset.y,
                    Screen.width * infoButtonDimensions.x,
                    Screen.height * infoButtonDimensions.y);

                // The whole tip panel is one button, so a click anywhere on it advances to the
                // hard-mode confirmation; the yes image drawn on it is only a label.
                if (GUI.Button(hardPanelRect, string.Empty, this.infoPanel))
                {
                    this.confirmState = ConfirmState.NewGameHard;
                    this.PlayForwardSound();
                }
                GUI.Label(hardTextRect, string.Empty, this.hardModeTip);
                GUI.Label(hardInfoButtonRect, string.Empty, this.yesButton);
                break;

            // Same yes and no layout as NewGame, but yes starts a hard-mode game.
            case ConfirmState.NewGameHard:
                this.NewGameScreenAsLabels();
                GUI.Label(confirmPanelRect, string.Empty, this.confirmPanel);
                if (GUI.Button(confirmButtonRect, string.Empty, this.yesButton))
                {
                    StartNewHardGame();
                    this.PlayForwardSound();
                }
                confirmButtonRect.x += confirmButtonRect.width + confirmButtonPadding * Screen.width;
                if (GUI.Button(confirmButtonRect, string.Empty, this.noButton))
                {
                    this.confirmState = ConfirmState.None;
                    this.PlayBackSound();
                }
                break;
        }
    }
    #endregion
}
