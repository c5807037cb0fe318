/*
 * Runs the upgrade shop screen with Unity's immediate-mode GUI. Start turns the layout fractions
 * into pixels once. Each frame, OnGUI draws Menu and Next buttons along the top, six selectable
 * upgrade rows with one marker per bought level, a purchase button, the selected item's
 * description and price, and the player's money. Clicking a row sets selectedItem through
 * SelectItem, and CanBuy checks that selection against ProgressTracker's level, cost and money to
 * decide whether purchasing is allowed. Leaving by Menu, Next or the back input saves progress
 * before the scene changes.
 */
using UnityEngine;

public class ShopMenu : MonoBehaviour
{

    #region Private Fields
    /// <summary>
    /// Index of the chosen upgrade row, 0 to 5, or -1 when nothing is chosen; the description,
    /// price and purchase all depend on it.
    /// </summary>
    private int selectedItem = -1;
    /// <summary>
    /// Set before the Next button's scene load, after which further Next clicks are ignored.
    /// </summary>
    private bool loadLock = false;

    #endregion

    #region Public Fields
    public GUIStyle panel;

    // Top Buttons
    public GUIStyle menuButton;
    public GUIStyle nextButton;
    /// <summary>
    /// The marker offset is a fraction of screen size, turned into pixels in Start, while
    /// markerScale stays a fraction and is scaled on each draw.
    /// </summary>
    private Vector2 markerPositionOffset = new Vector2(-0.0625f, -0.00819f);
    private Vector2 markerScale = new Vector2(0.09f, 0.06f);
    /// <summary>
    /// Row spacing as a fraction of the panel height, and marker spacing as a fraction of screen
    /// width.
    /// </summary>
    private float intervalMod = 0.0901536f;
    private float markerIntervalMod = 0.05060378f;
    private float leftButtonOffset = -.48333f;
    private float rightButtonOffset = 0.05f;
    private Vector2 buttonDimensions = new Vector2(.4333f, .09367f);

    // Bottom Buttons
    public GUIStyle purchaseButton;
    public GUIStyle inactivePurchaseButton;
    /// <summary>
    /// Left offset of the item rows from screen centre, and the purchase button's offset up from
    /// the bottom edge; both are pixels after Start. At 1000 px tall, the purchase button's top
    /// sits at 1000 - 99.5 = 900.5.
    /// </summary>
    private float storeItemOffset = -.41666f;
    private float purchaseButtonOffset = -.09953f;

    // Marker
    public GUIStyle upgradeMarkerLabel;

    // Item info
    public string[] descriptions = { "Increase bomb radius", 
                                   "Increase cannonball speed", 
                                   "Increase max number of hits", 
                                   "Increases duration of shield", 
                                   "Increases max hits", 
                                   "Increase lives per level"};
    /// <summary>
    /// Per-row button widths as fractions of screen width, one for each of the six items, scaled in
    /// place by Start.
    /// </summary>
    private float[] widths = {0.5521f, 
                            0.5521f,
                            0.5521f,
                            0.5729f,
                            0.5625f,
                            0.4833f};
    /// <summary>
    /// The row loop indexes this 0 to 5, so it needs at least six styles; descriptionLabels is
    /// indexed the same way by selectedItem.
    /// </summary>
    public GUIStyle[] storeItems;
    private float storeItemWidth = 0.53333f;
    private float storeItemHeight = 0.06674f;

    // Money display
    public float moneyX = 0.45f;
    public float moneyY = 0.35f;
    /// <summary>
    /// One style per digit, indexed by the digit's value 0 to 9 in DrawNumber.
    /// </summary>
    public GUIStyle[] numberLabels;

    // Item description
    public GUIStyle[] descriptionLabels;
    public float descriptX = 0.05f;
    public float descriptY = 0.85f;
    public float descriptHeight = 0.12f;

    // Item pricing
    public Vector2 pricePos = new Vector2(0.66f, 0.9f);
    #endregion
    #region Public Methods
    // Use this for initialization
    void Start()
    {
        // Scales every pre-scaled layout fraction to pixels once; OnGUI uses the results
        // unchanged.
        for (int i = 0; i < this.widths.Length; i++)
        {
            this.widths[i] *= Screen.width;
        }

        markerPositionOffset.x *= Screen.width;
        markerPositionOffset.y *= Screen.height;

        leftButtonOffset *= Screen.width;
        rightButtonOffset *= Screen.width;
        storeItemOffset *= Screen.width;
        purchaseButtonOffset *= Screen.height;
        buttonDimensions.x *= Screen.width;
        buttonDimensions.y *= Screen.height;
        storeItemWidth *= Screen.width;
        storeItemHeight *= Screen.height;
    }
    void Update()
    {

        if (ClickTracker.WasBackPressed())
        {
            // Back saves progress and returns to the menu from anywhere in the shop.
            loadLock = true;
            ProgressTracker.progressTracker.Save();
            Application.LoadLevel("Menu");
        }
    }

    private void PlayClickSound()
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

    private void SelectItem(int item)
    {
        // Acts as a toggle: choosing the selected row again clears the selection, and an index
        // outside 0 to 5 also clears it to -1.
        if (selectedItem == item || item < 0 || item >= 6)
        {
            selectedItem = -1;
        }
        else
        {
            selectedItem = item;
        }
    }

    private void TryBuySelected()
    {
        // Re-checks CanBuy at the moment of buying, so this method never buys for a missing, maxed
        // or unaffordable selection.
        if (this.CanBuy())
        {
            ProgressTracker.progressTracker.BuyUpgrade(this.selectedItem);
        }
    }

    private bool CanBuy()
    {
        bool success = false;
        if (ProgressTracker.progressTracker)
        {
            // True only with a valid selection, that upgrade below maxUpgradeLevel, and its cost
            // no more than the current money; for example, a cost of 300 with 250 money gives
            // false.
            success = (selectedItem >= 0 && selectedItem < 6 &&
                        ProgressTracker.progressTracker.GetUpgradeLevel(this.selectedItem) < ProgressTracker.maxUpgradeLevel &&
                        ProgressTracker.progressTracker.GetUpgradeCost(this.selectedItem) <= ProgressTracker.progressTracker.GetMoney());
        }

        return success;
    }

    private void GoToNextLevel()
    {
        int highestLevelCompleted = ProgressTracker.progressTracker.GetHighestLevelCompleted();
        // After the last level the next stop is credits; any other value loads the level after the
        // highest one completed.
        if (highestLevelCompleted == ProgressTracker.LAST_LEVEL)
        {
            Application.LoadLevel("Credits");
        }
        else
        {
            // For example, with level 3 the highest completed, the scene named by GetLevelName(4)
            // is loaded.
            int nextLevel = highestLevelCompleted + 1;
            Application.LoadLevel(ProgressTracker.progressTracker.GetLevelName(nextLevel));
        }
    }

    #endregion
    #region Private Methods
    // Draw number
    private void DrawNumber(int number, float screenXPercent, float screenYPercent)
    {
        // Cell size comes from TextUtils, truncated to whole pixels, and digits are drawn left to
        // right from the given screen fractions. At 800 px wide a cell is (int)33.6 = 33 px, so
        // 120 draws 1, 2 and 0 at x, x+33 and x+66.
        int charWidth = (int)(TextUtils.characterWidthPercent * Screen.width);
        int charHeight = (int)(TextUtils.characterHeightPercent * Screen.height);
        int numDigits = TextUtils.GetNumberOfCharacter(number);

        Rect numberPos = new Rect(
            Screen.width * screenXPercent,
            Screen.height * screenYPercent,
            charWidth,
            charHeight);

        int[] digits = TextUtils.GetDigits(number);
        for (int i = 0; i < numDigits; i++)
        {
            GUI.Label(numberPos, string.Empty, this.numberLabels[digits[i]]);
            numberPos.x += numberPos.width;
        }
    }

    private void OnGUI()
    {
        // Draw Panel
        float menuCutOffWidth = 0.1f;
        float panelTop = Screen.height * menuCutOffWidth; // so panel starts beneath buttons
        // Panel covers the full width from 10% down to 99% of the screen height.
        GUI.Label(
            new Rect(0, panelTop, Screen.width,
            Screen.height * (0.99f - menuCutOffWidth)),
            string.Empty,
            this.panel);

        // Draw Buttons
        if (GUI.Button(
                new Rect(Screen.width / 2 + leftButtonOffset, 0, buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.menuButton))
        {
            ProgressTracker.progressTracker.Save();
            this.PlayBackSound();
            Application.LoadLevel("Menu");
        }
        // Next saves, locks loading, then goes to the next level or to credits; once the lock is
        // set, later clicks do nothing.
        if (GUI.Button(
                new Rect(Screen.width / 2 + rightButtonOffset, 0, buttonDimensions.x, buttonDimensions.y),
                string.Empty,
                this.nextButton) && !loadLock)
        {
            this.loadLock = true;
            ProgressTracker.progressTracker.Save();
            this.PlayClickSound();
            this.GoToNextLevel();
        }

        // Draw Purchase buttons
        if (this.CanBuy())
        {
            // Purchase is clickable only while CanBuy holds; otherwise the inactive image is drawn
            // as a label.
            if (GUI.Button(
                new Rect(0, Screen.height + purchaseButtonOffset, storeItemWidth, buttonDimensions.y),
                string.Empty,
                this.purchaseButton))
            {
                this.TryBuySelected();
                this.PlayClickSound();
            }
        }
        else
        {
            GUI.Label(
                new Rect(0, Screen.height + purchaseButtonOffset, storeItemWidth, buttonDimensions.y),
                string.Empty,
                this.inactivePurchaseButton);
        }


        // Draw Store buttons
        float panelEverythingOffset = Screen.height * (0.99f - menuCutOffWidth) * 0.0925f + panelTop;
        // Rows start 9.25% into the panel and are spaced intervalMod of its height apart. At 1000
        // px tall the panel is 890 high, the first row top is 100 + 82.3 = 182.3 and the spacing
        // is 80.2, so row 2 starts near 342.8.
        float buttonHeight = Screen.height * (0.99f - menuCutOffWidth) * intervalMod;
        float markerX = Screen.width * 0.75f;

        for (int i = 0; i < 6; i++)
        {
            float buttonTop = panelEverythingOffset + buttonHeight * i;
            if (this.selectedItem == i)
            {
                // Tints the selected row green, then resets GUI.color to white straight after so
                // later controls are not tinted.
                GUI.color = Color.green;
                if (GUI.Button(new Rect(Screen.width / 2 + storeItemOffset, buttonTop, widths[i], storeItemHeight), string.Empty, storeItems[i]))
                {
                    this.PlayClickSound();
                    this.SelectItem(i);
                }

                GUI.color = Color.white;
            }
            else
            {
                if (GUI.Button(new Rect(Screen.width / 2 + storeItemOffset, buttonTop, widths[i], storeItemHeight), string.Empty, storeItems[i]))
                {
                    this.PlayClickSound();
                    this.SelectItem(i);
                }
            }

            // Draw upgrade levels
            if(ProgressTracker.progressTracker)
            {
                // Draws one marker per upgrade level, running right from 75% of the width. At 800
                // px wide, marker j = 2 starts at 600 - 50 + 81 = 631. Subtracting the offset's
                // negative y places each marker 0.82% of the height below the row top.
                for (int j = 0; j < ProgressTracker.progressTracker.GetUpgradeLevel(i); j++)
                {
                    float blocksOffset = this.markerIntervalMod * Screen.width * j;
                    GUI.Label(
                        new Rect(
                            markerX + markerPositionOffset.x + blocksOffset,
                            buttonTop - markerPositionOffset.y,
                            Screen.width * markerScale.x,
                            Screen.height * markerScale.y),
                        string.Empty,
                        this.upgradeMarkerLabel);
                }
            }
        }

        // Draw Description
        if (selectedItem >= 0 && selectedItem < 6)
        {
            // Description spans the screen width minus a descriptX margin on each side.
            GUI.Label(
                new Rect(
                    Screen.width * descriptX,
                    Screen.height * descriptY,
                    Screen.width * (1 - (descriptX * 2)),
                    descriptHeight * Screen.height),
                string.Empty,
                this.descriptionLabels[selectedItem]);

            // Draw Price
            if (ProgressTracker.progressTracker.GetUpgradeLevel(selectedItem) < ProgressTracker.maxUpgradeLevel)
            {
                // Price appears only while the upgrade can still be raised; at the max level none
                // is drawn.
                this.DrawNumber(ProgressTracker.progressTracker.GetUpgradeCost(this.selectedItem), this.pricePos.x, this.pricePos.y);
            }
        }

        // Draw the money
        this.DrawNumber(ProgressTracker.progressTracker.GetMoney(), moneyX, moneyY);
    }
    #endregion
}
