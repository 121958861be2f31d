/*
 * Runs the mission or endless-scene select screen. It shows a six-faced wall that the player turns
 * by swipe, fling or gamepad, plus popup panels for equipment upgrades, a coin store and
 * locked-item notices, all drawn through one KWGui2D widget tree. Start builds the HUD and paints
 * the wall. Update then runs each frame in a fixed order: gamepad dispatch, layout on resize, the
 * door animation, and, only while no door is moving, coin refresh, popups, panel scrolling or wall
 * input. The selection state (curSelect, curSide, curRotation, maxSelect) is shared by the touch,
 * auto-rotation and gamepad code and read by UpdateWallTexture. Purchases go through the shared
 * Config object, and each one is followed by the matching Refresh method and a save. Leaving the
 * screen always closes the doors first, then loads the next level on a later frame.
 */
using UnityEngine;
using System.Collections;

using AppAdvisory.Ads;

using Solneno;

/**
 * The Warroom screen - the mission select screen
 */
public class WarRoom : MonoBehaviour
{
    /// <summary>
    /// Handed to the mission gamepad UI in GenerateFrame; nothing else here reads it.
    /// </summary>
    public GameObject objGamePadFrame;
    /// <summary>
    /// Turned about its up axis by curRotation, composed onto initRotation. PreUnloadResource
    /// destroys it once the doors have closed.
    /// </summary>
    public Transform wall;
    /// <summary>
    /// The material _SelfIllumination value for the face showing curSelect. Neighbouring faces, and
    /// in endless mode a locked centre face, get unselectedIllum instead.
    /// </summary>
    public float selectedIllum = 1.0f;
    public float unselectedIllum = 0.5f;
    /// <summary>
    /// The six wall faces, indexed by side number 0 to 5. UpdateWallTexture indexes sideCover,
    /// sideTitleShadow, sideDescriptionShadow, sideCompleted, title and description by the same
    /// side number, so each needs at least six entries.
    /// </summary>
    public GameObject[] side; 
    public GameObject[] sideCover; //if a scene or mission is locked, it a black cover is displayed
    public GameObject[] sideTitleShadow;
    public GameObject[] sideDescriptionShadow;
    public GameObject[] sideCompleted;
    public TextMesh[] title;
    public TextMesh[] description;
    /// <summary>
    /// Degrees the wall turns for a drag across the full screen width. With 180, a half-width swipe
    /// turns 90 degrees, which is one and a half faces.
    /// </summary>
    public float rotationRatio = 180.0f;
    /// <summary>
    /// Degrees per second with two roles: the fling speed below which coasting stops, and the glide
    /// speed toward the nearest 60-degree stop.
    /// </summary>
    public float autoRotateSpeed = 90.0f;
    /// <summary>
    /// Indexed by a scene's skyboxType, with slot 9 holding the top-secret image. Only one of
    /// sceneTextures and missionTextures is loaded, depending on endless mode.
    /// </summary>
    private Texture2D[] sceneTextures;
    private Texture2D[] missionTextures;

    public AudioSource music;
    public AudioSource buttonSound;
    public AudioSource wallMovingSound;
    public AudioSource sceneSelectedSound;
    public AudioSource gunSelPanelOpenSound;
    public AudioSource doorOpenSound;

    /// <summary>
    /// Set when a touch begins in the middle band of the screen height. While it is set, only the
    /// finger moveWallFingerId turns the wall.
    /// </summary>
    bool wallMoving = false;
    int moveWallFingerId;
    /// <summary>
    /// TouchPoint samples of the dragging finger. Samples older than speedDetectTime are dropped
    /// each frame, so the fling speed is measured over at most the last 0.2 seconds.
    /// </summary>
    ArrayList touchMoveList;
    Vector2 moveWallTouchBeginPos;
    float speedDetectTime = 0.2f;
    /// <summary>
    /// Set when a drag begins near the horizontal centre while no auto-rotation runs. It is cleared
    /// once the finger strays more than 5 pixels on either axis. If it is still set when the finger
    /// lifts, the touch counts as a tap that starts the current selection.
    /// </summary>
    bool playButtonCheckStarted;

    /// <summary>
    /// Fling speed in degrees per second. While coasting it is multiplied by 0.85 every frame.
    /// </summary>
    float curRotateSpeed = 0.0f;
    /// <summary>
    /// Compared with curSelect each frame, so the wall-moving sound plays once per change of
    /// selection.
    /// </summary>
    int lastSelect;
    /// <summary>
    /// Position in the wall's selection list, from 0 to maxSelect - 1. This is not a mission or
    /// scene number; GetMissionFromSelect and GetSceneFromSelect convert it.
    /// </summary>
    int curSelect;
    /// <summary>
    /// Number of selections on the wall: the unlocked earth entries, up to two locked earth
    /// entries, then either every space entry or a single top-secret placeholder.
    /// </summary>
    int maxSelect;
    /// <summary>
    /// Which of the six faces shows curSelect, kept in 0..5 as (selection step + 1) mod 6.
    /// </summary>
    int curSide;
    /// <summary>
    /// The wall's rotation when Start ran; every later rotation is applied on top of it.
    /// </summary>
    Quaternion initRotation;
    /// <summary>
    /// Wall angle in degrees. Selection n rests at -60·n, and the angle is never wrapped, so it can
    /// pass ±360.
    /// </summary>
    float curRotation = 0.0f;
    /// <summary>
    /// The nearest multiple of 60 degrees, which auto-rotation glides to once the fling has slowed.
    /// </summary>
    float targetRotation = 0.0f;
    bool autoRotate = false;

    /// <summary>
    /// Set by ShowLoadingPanel after the doors close. On the next idle frame Update loads the level
    /// and returns at once.
    /// </summary>
    bool loadingNewScene = false;
    /// <summary>
    /// Chooses the "Play" level when true and the "Start" level when false.
    /// </summary>
    bool nextSceneIsPlay = false;

    Config config;
    /// <summary>
    /// Starts at 0, so the first Update always takes the resize branch and lays out the HUD panels.
    /// </summary>
    int screenWidth;
    int screenHeight;

    //GUI
    public Texture2D kwFontArialbdWhite;
    public Texture2D kwFontArialbdYellow;
    KWFontarialbd fontWhite;
    KWFontarialbd fontYellow;
    float[] wallTouchX = new float[3];
    KWGui2D gui2D;
    Texture imgDoorLeft;
    Texture imgDoorRight;
    KWPopupPanel doorPanel;
    KWSprite doorLeft;
    KWSprite doorRight;
    /// <summary>
    /// Distance each door slides from closed to open. At doorMoveSpeed 800 units per second,
    /// opening takes 0.75 seconds after doorOpenDelay.
    /// </summary>
    float doorMoveLength = 600.0f;
    float doorMoveSpeed = 800.0f;
    /// <summary>
    /// Seconds the doors stay shut after the screen starts before they slide apart.
    /// </summary>
    float doorOpenDelay = 0.5f;
    bool doorOpening = false;
    bool doorClosing = false;
    /// <summary>
    /// Time accumulated since the door opening began, compared against doorOpenDelay.
    /// </summary>
    float doorOpeningTime;

    Texture imgTopMidBoard;
    Texture imgBottomBoard;
    Texture imgBtnMenu1;
    Texture imgBtnMenu2;
    Texture imgBtnStart1;
    Texture imgBtnStart2;
    Texture imgBtnEquip1;
    Texture imgBtnEquip2;
    Texture imgUpgradeableItemsBG;
    Texture imgBtnAchieveLeader1;
    Texture imgBtnAchieve2;
    Texture imgBtnLeader2;
    Texture imgXPBar;
    Texture imgGunBGTop;
    Texture imgGunBGMiddle;
    Texture imgGunBGBottom;
    Texture[] imgGunIcon1;
    Texture[] imgGunIcon2;

    //widgets for top left panel
    KWPanel topLeftPanel;
    KWButton btnAchieve;
    KWButton btnLeader;

    //widgets for the top right panel
    KWPanel topRightPanel;
    KWPanel spaceGunSelPanel;
    KWPanel[] gunSelPanel;
    KWSprite[] gunSelBG;
    KWSprite[] gunSelIcon;
    KWPanel gunSelBottomPanel;
    /// <summary>
    /// Every gun panel's speed is scaled by its distance, so all of them reach their slots in this
    /// many seconds.
    /// </summary>
    float gunSelectPanelOpenTime = 0.3f;
    Texture imgTutorialArrow;
    KWPanel gunSelectArrowPanel;
    KWSprite gunSelectArrow;
    /// <summary>
    /// +1 or -1, the direction the tutorial arrow bobs; it flips at ±10 units.
    /// </summary>
    int gunSelectArrowMoveDir;

    //widgets for the center top panel
    KWPanel topPanel;
    KWSprite topBoard;
    KWSprite rankIcon;
    KWSprite rankTitle;
    KWProgressBar xpProgress;
    KWLabel xpNumber;
    KWLabel coinsNumber;

    //widgets for the bottom panel
    KWPanel bottomPanel;
    KWSprite bottomBoard;
    KWButton btnMenu;
    KWButton btnStart;
    KWButton btnEquip;
    KWPanel upgradeableItemPanel;
    KWLabel upgradeableItems;


    //widgets for the equip panel
    KWPopupPanel equipPanel;

    KWPanel equipCoinsPanel;
    KWLabel equipTotalCoins;
    KWSprite equipCoinsBoard;

    KWPanel equipBottomPanel;
    KWSprite equipLeftBoard;
    KWSprite equipRightBoard;
    KWPanel equipDragPanel;

    KWSprite[] armorLevel;
    KWButton armorLevelUpgrade;
    KWSprite armorLevelUpgradeCoinIcon;
    KWLabel armorLevelUpgradeCoins;
    KWSprite[] missileLoadingTimeLevel;
    KWButton missileLoadingTimeLevelUpgrade;
    KWSprite missileLoadingTimeLevelUpgradeCoinIcon;
    KWLabel missileLoadingTimeLevelUpgradeCoins;
    KWSprite[] missileStationLevel;
    KWButton missileStationLevelUpgrade;
    KWSprite missileStationLevelUpgradeCoinIcon;
    KWLabel missileStationLevelUpgradeCoins;
    KWLabel toolboxNumber;
    KWButton toolboxBuy;
    KWSprite toolboxBuyCoinIcon;
    KWLabel toolboxBuyCoins;
    KWSprite[] toolboxStationLevel;
    KWButton toolboxStationUpgrade;
    KWSprite toolboxStationUpgradeCoinIcon;
    KWLabel toolboxStationUpgradeCoins;
    KWButton doubleBountyBuy;
    KWLabel doubleBountyTime;
    KWButton helpArmorLevel;
    KWButton helpMissileLoadingTime;
    KWButton helpMissileSlots;
    KWButton helpToolNumber;
    KWButton helpToolSlots;
    KWButton helpDoubleBounty;


    KWButton[] helpBulletDamage;
    KWButton[] helpBulletSpeed;
    KWButton[] helpGunCooler;

    KWPopupPanel helpPanel;

    Texture imgEquipCoinsBoard;
    Texture imgEquipButtonBoard;
    Texture imgEquipLeftBoard;
    Texture imgEquipCommBG;
    Texture imgEquipGunBG;
    Texture imgEquipBottomBG;
    Texture imgEquipSpaceGunChargerBG;
    Texture imgEquipTopSecretBG;
    Texture imgEquipBtnStore1;
    Texture imgEquipBtnStore2;
    Texture imgEquipBtnBack1;
    Texture imgEquipBtnBack2;
    Texture imgEquipBtnBuy1;
    Texture imgEquipBtnBuy2;
    Texture imgEquipBtnBuy3;
    Texture imgEquipBtnUpgrade1;
    Texture imgEquipBtnUpgrade2;
    Texture imgEquipBtnUpgrade3;
    Texture imgEquipBtnRelease1;
    Texture imgEquipBtnRelease2;
    Texture imgEquipCoinIcon;
    Texture imgEquipUpgradedBar;
    Texture imgEquipQuestionMark;
    Texture imgEquipHelpPanel;
    Texture imgEquipDoubleBounty;

    KWButton[] gunBuy;
    KWLabel[] gunPrice;
    KWSprite[] gunCoinIcon;
    KWButton[] gunBulletDamageLevelUpgrade;
    KWLabel[] gunBulletDamageLevelUpgradeCoins;
    KWSprite[] gunBulletDamageLevelUpgradeCoinIcon;
    KWButton[] gunCoolerLevelUpgrade;
    KWLabel[] gunCoolerLevelUpgradeCoins;
    KWSprite[] gunCoolerLevelUpgradeCoinIcon;
    KWButton[] gunBulletSpeedLevelUpgrade;
    KWLabel[] gunBulletSpeedLevelUpgradeCoins;
    KWSprite[] gunBulletSpeedLevelUpgradeCoinIcon;
    KWButton[] gunStabilityLevelUpgrade;
    KWLabel[] gunStabilityLevelUpgradeCoins;
    KWSprite[] gunStabilityLevelUpgradeCoinIcon;
    KWSprite[][] gunBulletDamageLevel;
    KWSprite[][] gunCoolerLevel;
    KWSprite[][] gunBulletSpeedLevel;
    KWSprite[][] gunStabilityLevel;
    KWPanel spaceGunPanel;
    KWPanel topSecretPanel;
    KWButton topSecretUnlock;
    KWSprite equipBottomBG;
    KWButton equipBuyCoin;
    KWButton equipBack;

    int priceDigitWidth = 22; //the x advance of each single digit of the price

    //the popup confirmation panel for buying coins when the user does not have enough coins
    KWPopupPanel coinNotEnoughPanel;
    KWButton coinNotEnoughBtnYes;
    KWButton coinNotEnoughBtnNo;

    //widget for locked scene
    KWPopupPanel lockedScenePanel;
    KWLabel lockedSceneLabel;
    KWButton lockedSceneBtnOK;

    //widget for locked mission
    KWPopupPanel lockedMissionPanel;
    KWLabel lockedMissionLabel;
    KWButton lockedMissionBtnOK;

    //widgets for locked top secret panel
    KWPopupPanel lockedTopSecretPanel;
    KWButton lockedTopSecretBtnYes;
    KWButton lockedTopSecretBtnNo;

    //widgets for store panel
    KWPopupPanel storePanel;
    KWLabel storeTotalCoins;
    KWButton storeBtnBack;
    KWPanel storeDragPanel;
    KWButton[] storeBtnBuy;
    Texture imgStoreBG1;
    Texture imgStoreBG2;
    Texture imgStoreBG3;
    Texture imgStoreBtnBuy1;
    Texture imgStoreBtnBuy2;
    Texture imgStoreBuyWaiting;
    Texture imgStoreFreeCoins1;
    Texture imgStoreFreeCoins2;
    KWButton btnStoreFreeCoins;

    //widgets for store buy waiting panel
    KWPopupPanel storeBuyWaitingPanel;
    KWSprite storeBuyWaitingIcon;
    /// <summary>
    /// Time of the last 45-degree step of the purchase spinner; Update steps it every 0.15 seconds.
    /// </summary>
    float lastBuyWaitingTime;

    bool gunSelectPanelOpened = false;
    bool gunSelectPanelOpening = false;
    bool gunSelectPanelClosing = false;
    /// <summary>
    /// The local y at which every gun panel rests while the selector is closed, and the base from
    /// which open slots are counted.
    /// </summary>
    float gunSelectPanelStartY;
    /// <summary>
    /// Shared by the equip and store panels; only one of them takes drag input at a time, and the
    /// store is checked first.
    /// </summary>
    bool equipPanelDragging = false;
    int equipPanelDraggingFingerId;
    /// <summary>
    /// Resting y of the equip content, clamped to [-equipDragPanelMaxY, 0]. It is updated only when
    /// a drag ends or while coasting.
    /// </summary>
    float equipDragPanelY;
    float equipDragPanelMaxY_TopSecret;
    float equipDragPanelMaxY_SpaceGun;
    /// <summary>
    /// Scroll range in screen pixels: the scaled content height minus the screen height.
    /// </summary>
    float equipDragPanelMaxY;
    float storeDragPanelY;
    float storeDragPanelMaxY;
    float equipDragPanelTouchBeginY;
    /// <summary>
    /// Ring buffer of the last three y samples taken while dragging, used to measure the release
    /// speed.
    /// </summary>
    float[] equipDragPanelTouchY = new float[3];
    /// <summary>
    /// Pixels the finger must move before a touch counts as a drag. After that, the next button
    /// release on the panel is ignored.
    /// </summary>
    float equipDragPanelMoveLimit;
    /// <summary>
    /// Set once a drag passes equipDragPanelMoveLimit. The next equip, store or help button
    /// callback consumes it and returns without acting.
    /// </summary>
    bool equipDragPanelMoved = false;
    int equipDragPanelTouchPoints = 0;
    bool equipDragPanelAutoMoving = false;
    /// <summary>
    /// Release speed in pixels per second. While coasting, each frame takes away the fraction
    /// Time.deltaTime of it.
    /// </summary>
    float equipDragPanelMoveSpeed;
    /// <summary>
    /// One-shot request for ShowEquipPanel to open scrolled fully down, where the top-secret block
    /// sits.
    /// </summary>
    bool equipGotoTopSecret = false;

    int totalCoins = -1; //no count yet: the first frame after the doors writes it, 0 included
    /// <summary>
    /// Ratios of the screen to a 960 by 640 layout. scale is the smaller ratio, so panels scaled by
    /// it fit on both axes.
    /// </summary>
    float scaleX;
    float scaleY;
    float scale;

    /// <summary>
    /// Degrees still to turn from gamepad left/right presses. Each press adds ±60, and
    /// GamePadRotateWarRoomUpdate drains the value.
    /// </summary>
    float GamePadTargetAddRotation;
    MOGAMissionUI mogaMissionUI;
    float myDeltaTime;

    MOGAGamePad mogaGamePad;
    bool isGamePadMissionUpdate;
    bool isLockedTopSecretShow;
    bool isLockedMissionShow;
    bool isLockedSceneShow;
    /// <summary>
    /// Gun index the gamepad cursor points at while the gun selector is open, cycling through
    /// 0..m_gunTypeUnlocked.
    /// </summary>
    int gamePadGunNum;
    int gamePadGunPosCount;

    MOGAEquipUI mogaEquipUI;
    bool isGamePadEquipUpdate;

    Texture imgButtonB;
    Texture imgButtonX;
    KWSprite sprButtonB;
    KWSprite sprButtonX;
    /// <summary>
    /// Frame counter that cycles through 0..39 and drives the pulsing alpha of the B and X hint
    /// sprites.
    /// </summary>
    int alphaCount;
    float alphaValue = 0.3f;

    bool isCoinNotEnoughShow;
    bool isGamePadStoreUpdate;
    MOGAStoreUI mogaStoreUI;

    /**
     * Init the music and
     * the gamepad.
     */
    void Awake()
    {
        // Config is fetched here because Start, Update and every callback read it.
        config = Config.GetInstance();

        if( config.musicOn )
        {
            // Music starts only when the music setting is on.
            music.Play();
        }


        // Must run before Start, because GenerateFrame in Start queries mogaGamePad for a
        // connection.
        GamePadAwake();

    }

    /**
     * This is called after the splash screen and others are displayed. So we set up everything here.
     */
    void Start()
    {
        //to check whether we should show the ad
        if (Application.platform == RuntimePlatform.IPhonePlayer &&
            Application.systemLanguage == SystemLanguage.Chinese)
        {
            // On iPhone with Chinese as the system language, the KWAdwo full-screen call is used
            // instead of the ads manager. TryStartCurSelect hides it again under the same test.
            KWAdwo.ShowFullScreen();
        }
        else
        {
            // Elsewhere, an ad is shown only when the manager allows it and config records that a
            // game has been played at least once.
            AdsManager adsManager = Singleton<AdsManager>.instance;
            if (adsManager.CanShowAds())
            {
                config = Config.GetInstance();
                if (config != null)
                {
                    if (config.gamePlayedOnce)
                    {
                        Debug.Log(" WarRoom show ad -----------------------!!!!!");
                        adsManager.ShowAds();
                    }
                    else
                    {
                        Debug.Log(" WarRoom no to show ad -----------------------!!!!!" + config.gamePlayedOnce);
                    }
                }
            }
            else
            {
                Debug.Log(" WarRoom no ad to show-------------------!!!!!");
            }
        }


        // Example: on a 1136 by 640 screen, scaleX is 1.183 and scaleY is 1.0, so scale is 1.0.
        scaleX = Screen.width / 960.0f;
        scaleY = Screen.height / 640.0f;
        scale = Mathf.Min(scaleX, scaleY);
        config = Config.GetInstance();
        // The social system is initialised before the achievement and leaderboard buttons that
        // call into MySocial are built.
        config.InitSocialSystem();

        // Screen.dpi is 0 when the platform cannot report it, hence the fallback. Example: at 326
        // dpi the drag threshold is 6.52 pixels, about a fiftieth of an inch.
        if (Screen.dpi > 0)
        {
            //1 dpi = 1 pixel per inch
            equipDragPanelMoveLimit = 0.02f * Screen.dpi; //if moved pass about this length, equip panel will be dragged instead of triggering the button.
        }
        else
        {
            // Without a dpi value, 6 pixels are scaled the same way as the layout.
            equipDragPanelMoveLimit = 6.0f * scale;
        }

        if (config.endlessMode)
        {
            curSelect = 2 * config.m_scene - GetSceneFromSelect(config.m_scene); //the select showing m_scene: GetSceneFromSelect's shift taken back
            // Up to two locked earth scenes are shown after the last unlocked one. Example with
            // spaceSceneStartIndex 10 and last unlocked 3: 3 < 8, so maxSelect is 6, covering
            // scenes 0-3 plus locked 4 and 5. With last unlocked 8 only one locked slot fits,
            // which gives 10; with 9 no locked slot is added.
            if (config.m_lastEarthScenesUnlocked < config.spaceSceneStartIndex - 1 - 1)
            {
                maxSelect = config.m_lastEarthScenesUnlocked + 2 + 1;

            }
            else if (config.m_lastEarthScenesUnlocked < config.spaceSceneStartIndex - 1)
            {
                maxSelect = config.m_lastEarthScenesUnlocked + 1 + 1;
            }
            else
            {
                maxSelect = config.m_lastEarthScenesUnlocked + 1;
            }

            //account for the top secret option
            if (config.m_topSecretUnlocked)
            {
                // Once released, all space scenes are appended; otherwise one top-secret
                // placeholder is added. Example: 13 scenes from index 10 give 6 + 3 = 9, while
                // locked gives 7, with select 6 as the placeholder.
                maxSelect += (config.endlessSceneInfo.Length - config.spaceSceneStartIndex);
            }
            else
            {
                maxSelect++;
            }

            // Endless mode never turns the shadows or completed marks back on in
            // UpdateWallTexture, so they are hidden on all faces once here.
            for (int i = 0; i < sideDescriptionShadow.Length; i++)
            {
                sideDescriptionShadow[i].SetActive(false);
            }
            for (int i = 0; i < sideTitleShadow.Length; i++)
            {
                sideTitleShadow[i].SetActive(false);
            }
            for (int i = 0; i < sideCompleted.Length; i++)
            {
                sideCompleted[i].SetActive(false);
            }
        }
        else
        {
            curSelect = 2 * config.m_level - GetMissionFromSelect(config.m_level); //the select showing m_level: GetMissionFromSelect's shift taken back
            // The same three cases as for scenes. With spaceMissionStartIndex 10 and last unlocked
            // mission 3, maxSelect becomes 6, then 9 with top secret released (13 missions) or 7
            // without.
            if (config.m_lastEarthMissionUnlocked < config.spaceMissionStartIndex - 1 - 1)
            {
                maxSelect = config.m_lastEarthMissionUnlocked + 2 + 1;
            }
            else if (config.m_lastEarthMissionUnlocked < config.spaceMissionStartIndex - 1)
            {
                maxSelect = config.m_lastEarthMissionUnlocked + 1 + 1;
            }
            else
            {
                maxSelect = config.m_lastEarthMissionUnlocked + 1;
            }

            //account for the top secret option
            if (config.m_topSecretUnlocked)
            {
                maxSelect += (config.missionInfo.Length - config.spaceMissionStartIndex);
            }
            else
            {
                maxSelect++;
            }
        }
        // Keeps a stored index that no longer fits the list on the last selection.
        if (curSelect >= maxSelect)
        {
            curSelect = maxSelect - 1;
        }
        lastSelect = curSelect;
        // Example: curSelect 7 gives side (7+1)%6 = 2 and a rotation of -420 degrees.
        curSide = (curSelect + 1) % 6;
        curRotation = -curSelect * 60;
        initRotation = wall.rotation;

        // The wall starts turned so that curSelect faces the viewer, with no animation.
        wall.rotation = initRotation * Quaternion.AngleAxis(curRotation, Vector3.up);

        // Textures must be loaded before UpdateWallTexture indexes them by skybox type.
        if (config.endlessMode)
        {
            LoadSceneTexture();
        }
        else
        {
            LoadMissionTexture();
        }
        UpdateWallTexture();

        touchMoveList = new ArrayList();

        // All HUD textures are loaded before any sprite or button below is built from them.
        LoadImages();
        fontWhite = new KWFontarialbd(kwFontArialbdWhite);
        fontYellow = new KWFontarialbd(kwFontArialbdYellow);

        gui2D = new KWGui2D();

        // The door panel uses a 1024 by 768 layout scaled to the screen. The right door is
        // anchored at its right edge and placed at x 1024, so the closed doors meet in the middle.
        doorPanel = new KWPopupPanel();
        doorPanel.localScaleX = Screen.width / 1024.0f;
        doorPanel.localScaleY = Screen.height / 768.0f;
        gui2D.AddWidget(doorPanel, 100);

        doorLeft = new KWSprite(imgDoorLeft);
        doorLeft.localScaleX = 2.0f;
        doorLeft.localScaleY = 2.0f;
        doorPanel.AddWidget(doorLeft, 1);
        doorRight = new KWSprite(imgDoorRight);
        doorRight.SetAnchorInRatio(new Vector2(1.0f, 0.0f));
        doorRight.localScaleX = 2.0f;
        doorRight.localScaleY = 2.0f;
        doorRight.localPosition = new Vector2(1024.0f, 0.0f);
        doorPanel.AddWidget(doorRight, 1);

        // While the doors open, Update skips all screen input, popups and wall handling.
        doorOpening = true;

        //top left area
        topLeftPanel = new KWPanel();
        // Panel positions and scales are set in Update's resize branch, which runs on the first
        // frame.
        gui2D.AddWidget(topLeftPanel, 1);

        // One shared background image is drawn beneath both top-left buttons; each button is given
        // only a second image.
        KWSprite tempSprite = new KWSprite(imgBtnAchieveLeader1);
        tempSprite.localPosition = new Vector2(-40.0f, -20.0f);
        topLeftPanel.AddWidget(tempSprite, 1);

        btnAchieve = new KWButton(
            null,
            imgBtnAchieve2,
            null);
        btnAchieve.MakeCenterAsAnchor();
        btnAchieve.localPosition = new Vector2(112.0f, 72.0f);
        // All main-screen buttons share CallBack, which tells them apart by reference.
        btnAchieve.action = CallBack;

        topLeftPanel.AddWidget(btnAchieve, 2);

        btnLeader = new KWButton(
            null,
            imgBtnLeader2,
            null);
        btnLeader.MakeCenterAsAnchor();
        btnLeader.localPosition = new Vector2(232.0f, 72.0f);
        btnLeader.action = CallBack;

        topLeftPanel.AddWidget(btnLeader, 2);

        //center top area
        topPanel = new KWPanel();
        gui2D.AddWidget(topPanel, 1);

        // Vertical offset shared by everything on the top board, so the whole group can be moved
        // together.
        float topShiftY = -14.0f;

        topBoard = new KWSprite(imgTopMidBoard);
        topBoard.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
        topBoard.localPosition = new Vector2(0.0f, topShiftY);
        topPanel.AddWidget(topBoard, 1);

        xpNumber = new KWLabel(262, 45, fontYellow);
        xpNumber.localPosition = new Vector2(-36.0f, 68.0f + topShiftY);
        xpNumber.localScaleX = 0.65f;
        xpNumber.localScaleY = 0.65f;
        xpNumber.alignment = TextAlignment.Right;

        topPanel.AddWidget(xpNumber, 2);

        xpProgress = new KWProgressBar(
            null,
            imgXPBar,
            Vector2.zero,
            ProgressBarIndent.Right);
        xpProgress.localPosition = new Vector2(-38.0f, 69.0f + topShiftY);
        xpProgress.localScaleX = 1.02f;
        xpProgress.localScaleY = 1.05f;
        topPanel.AddWidget(xpProgress, 1);
        // Below the top rank, the bar shows progress toward the next rank. Example: 150 experience
        // with rankUpExp 600 gives 0.25 and "150/600". At the top rank the bar is hidden and only
        // the raw total is shown.
        if (config.m_rank < config.maxRanks)
        {
            xpProgress.progress = config.m_experience / ((float)config.rankUpExp[config.m_rank]);
            xpNumber.text = config.m_experience.ToString() + "/" + config.rankUpExp[config.m_rank].ToString();
        }
        else
        {
            xpProgress.visible = false;
            xpNumber.text = config.m_experience.ToString();
        }

        // Left empty here; Update fills it on the first idle frame because totalCoins starts at
        // -1.
        coinsNumber = new KWLabel(160, 90, fontYellow);
        coinsNumber.localPosition = new Vector2(-40.0f, 106.0f + topShiftY);
        coinsNumber.localScaleX = 0.65f;
        coinsNumber.localScaleY = 0.65f;
        coinsNumber.alignment = TextAlignment.Right;
        topPanel.AddWidget(coinsNumber, 2);

        // Rank 0 has no icon or title sprite.
        if (config.m_rank > 0)
        {
            rankIcon = new KWSprite(config.GetRankIconImage(config.m_rank));
            rankIcon.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            rankIcon.localScaleX = 1.3f;
            rankIcon.localScaleY = 1.3f;
            rankIcon.localPosition = new Vector2(-120.0f, 32.0f + topShiftY);
            topPanel.AddWidget(rankIcon, 1);

            rankTitle = new KWSprite(config.GetRankTitleImage(config.m_rank));
            rankTitle.localPosition = new Vector2(-80.0f, 32.0f + topShiftY);
            topPanel.AddWidget(rankTitle, 1);
        }

        //top right panel
        topRightPanel = new KWPanel();
        gui2D.AddWidget(topRightPanel, 1);

        KWSprite topRightBGSprite = new KWSprite(imgGunBGTop);
        topRightBGSprite.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
        topRightBGSprite.localScaleX = 1.03f;
        topRightBGSprite.localScaleY = 1.03f;
        topRightBGSprite.localPosition = new Vector2(-145.0f, -10.0f);
        // Given zOrder 100, above every gun panel, as is the bottom cap below.
        topRightPanel.AddWidget(topRightBGSprite, 100);

        gunSelectPanelStartY = 14.0f;

        // Shown in place of the normal selector when the selection uses a space skybox. While it
        // is visible, touches cannot open the gun list.
        spaceGunSelPanel = new KWPanel();
        spaceGunSelPanel.localPosition = new Vector2(0.0f, gunSelectPanelStartY);
        topRightPanel.AddWidget(spaceGunSelPanel, config.maxGunTypes + 1);

        KWSprite spaceGunSelBGSprite = new KWSprite(imgGunBGMiddle);
        spaceGunSelBGSprite.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
        spaceGunSelBGSprite.localPosition = new Vector2(-145.0f, 0.0f);
        spaceGunSelPanel.AddWidget(spaceGunSelBGSprite, 1);

        KWSprite spaceGunSelIcon = new KWSprite(imgGunIcon1[config.spaceGunType]);
        spaceGunSelIcon.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
        spaceGunSelIcon.localPosition = new Vector2(-145.0f, 10.0f);
        spaceGunSelPanel.AddWidget(spaceGunSelIcon, 1);

        if (!config.CurrentSceneUseSpaceSkybox())
        {
            spaceGunSelPanel.visible = false;
        }

        // The arrays are sized maxGunTypes, but the spaceGunType entry stays null; every loop over
        // them skips that index.
        gunSelPanel = new KWPanel[config.maxGunTypes];
        gunSelBG = new KWSprite[config.maxGunTypes];
        gunSelIcon = new KWSprite[config.maxGunTypes];

        for (int i = 0; i < config.maxGunTypes; i++)
        {
            if (i == config.spaceGunType)
            {
                continue;
            }

            gunSelPanel[i] = new KWPanel();
            gunSelPanel[i].localPosition = new Vector2(0.0f, gunSelectPanelStartY);
            topRightPanel.AddWidget(gunSelPanel[i], i + 0);

            gunSelBG[i] = new KWSprite(imgGunBGMiddle);
            gunSelBG[i].SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            gunSelBG[i].localPosition = new Vector2(-145.0f, 0.0f);
            gunSelPanel[i].AddWidget(gunSelBG[i], 1);

            gunSelIcon[i] = new KWSprite(imgGunIcon1[i]);
            gunSelIcon[i].SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            gunSelIcon[i].localPosition = new Vector2(-145.0f, 10.0f);
            gunSelPanel[i].AddWidget(gunSelIcon[i], 2);

            // Guns not yet bought are hidden; OpenGunSelectPanel turns bought ones visible.
            if (config.m_gunTypesBought[i] == 0)
            {
                gunSelPanel[i].visible = false;
            }
        }
        // The current gun's panel is raised to zOrder maxGunTypes, so it shows on top while all
        // panels rest stacked at the start position.
        gunSelPanel[config.m_gunType].zOrder = config.maxGunTypes;


        // A cap sprite that follows the last moving gun panel, so it always closes off the list.
        gunSelBottomPanel = new KWPanel();
        gunSelBottomPanel.localPosition = new Vector2(0.0f, gunSelectPanelStartY);
        topRightPanel.AddWidget(gunSelBottomPanel, 100);

        KWSprite topRightBottomBGSprite = new KWSprite(imgGunBGBottom);
        topRightBottomBGSprite.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
        topRightBottomBGSprite.localScaleX = 1.03f;
        topRightBottomBGSprite.localScaleY = 1.03f;
        topRightBottomBGSprite.localPosition = new Vector2(-145.0f, 42.0f);
        gunSelBottomPanel.AddWidget(topRightBottomBGSprite, 1);

        // The arrow panel exists whenever m_gunSelectPanelOpenedOnce was false at start. Update
        // later relies on this when it sets the arrow visible without a null check.
        if (!config.m_gunSelectPanelOpenedOnce)
        {
            Vector2 gunPanelPos = topRightBGSprite.localPosition;
            gunSelectArrowPanel = new KWPanel();
            gunSelectArrowPanel.localPosition = new Vector2(gunPanelPos.x, gunPanelPos.y + 160.0f);
            topRightPanel.AddWidget(gunSelectArrowPanel, 100);
            gunSelectArrow = new KWSprite(imgTutorialArrow);
            gunSelectArrow.MakeCenterAsAnchor();
            gunSelectArrowPanel.AddWidget(gunSelectArrow, 1);
            // The arrow is hidden when there is nothing to choose between.
            if (config.BoughtGuns() <= 1)
            {
                gunSelectArrowPanel.visible = false;
            }
            gunSelectArrowMoveDir = 1;
        }

        //bottom area
        bottomPanel = new KWPanel();
        gui2D.AddWidget(bottomPanel, 1);

        float bottomShiftX = -2.0f;
        float bottomShiftY = 0.0f;

        bottomBoard = new KWSprite(imgBottomBoard);
        bottomBoard.SetAnchorInRatio(new Vector2(0.5f, 1.0f));
        bottomBoard.localScaleX = 1.85f;
        bottomBoard.localScaleY = 1.85f;
        bottomBoard.localPosition = new Vector2(bottomShiftX, bottomShiftY);
        bottomPanel.AddWidget(bottomBoard, 1);

        btnMenu = new KWButton(
            imgBtnMenu1,
            imgBtnMenu2,
            null);
        btnMenu.MakeCenterAsAnchor();
        btnMenu.localPosition = new Vector2(-298.0f, -80.0f);
        btnMenu.action = CallBack;

        bottomPanel.AddWidget(btnMenu, 2);

        btnEquip = new KWButton(
            imgBtnEquip1,
            imgBtnEquip2,
            null);
        btnEquip.MakeCenterAsAnchor();
        btnEquip.localPosition = new Vector2(298.0f, -80.0f);
        btnEquip.action = CallBack;

        bottomPanel.AddWidget(btnEquip, 2);

        // A badge showing how many items can be upgraded, hidden when none can.
        upgradeableItemPanel = new KWPanel();
        upgradeableItemPanel.localPosition = new Vector2(410.0f, -130.0f);

        bottomPanel.AddWidget(upgradeableItemPanel, 3);

        KWSprite upgradeableItemsBG = new KWSprite(imgUpgradeableItemsBG);
        upgradeableItemsBG.MakeCenterAsAnchor();
        upgradeableItemsBG.localScaleX = 0.9f;
        upgradeableItemsBG.localScaleY = 0.9f;
        upgradeableItemPanel.AddWidget(upgradeableItemsBG, 1);


        upgradeableItems = new KWLabel(40, 44, fontWhite);
        upgradeableItems.MakeCenterAsAnchor();
        upgradeableItems.alignment = TextAlignment.Center;
        upgradeableItemPanel.AddWidget(upgradeableItems, 2);

        int numUpgradeableItems = config.GetUpgradeableItems();
        if (numUpgradeableItems > 0)
        {
            upgradeableItems.text = numUpgradeableItems.ToString();
        }
        else
        {
            upgradeableItemPanel.visible = false;
        }

        btnStart = new KWButton(
            imgBtnStart1,
            imgBtnStart2,
            null);
        btnStart.MakeCenterAsAnchor();
        btnStart.localPosition = new Vector2(0.0f, -80.0f);
        btnStart.action = CallBack;

        bottomPanel.AddWidget(btnStart, 2);

        // Must come after the bottom buttons exist, because the frame positions copy their
        // localPosition. It does nothing without a connected pad.
        GenerateFrame();
        isGamePadMissionUpdate = true;
        isGamePadEquipUpdate = false;

        // The flag is cleared before the panel opens, so it acts once per request.
        if (config.showEquipPanelAtStart)
        {
            config.showEquipPanelAtStart = false;
            ShowEquipPanel();
        }

    }
    /// <summary>
    /// Recomputes maxSelect after the top secret is bought and re-aims the wall at the same
    /// curSelect, using the same cases as Start. Example with spaceMissionStartIndex 10, last
    /// unlocked 3 and 13 missions: maxSelect goes from 7 to 9, and select 6 stops being the
    /// placeholder and now maps to mission 10.
    /// </summary>
    void ReleaseTopSecret()
    {
        if (config.endlessMode)
        {
            if (config.m_lastEarthScenesUnlocked < config.spaceSceneStartIndex - 1 - 1)
            {
                maxSelect = config.m_lastEarthScenesUnlocked + 2 + 1;
            }
            else
            {
                maxSelect = config.spaceSceneStartIndex; //every earth scene is on the wall, as Start counts
            }

            //account for the top secret option
            if (config.m_topSecretUnlocked)
            {
                maxSelect += (config.endlessSceneInfo.Length - config.spaceSceneStartIndex);
            }
            else
            {
                maxSelect++;
            }
        }
        else
        {
            if (config.m_lastEarthMissionUnlocked < config.spaceMissionStartIndex - 1 - 1)
            {
                maxSelect = config.m_lastEarthMissionUnlocked + 2 + 1;
            }
            else
            {
                maxSelect = config.spaceMissionStartIndex; //every earth mission is on the wall, as Start counts
            }

            //account for the top secret option
            if (config.m_topSecretUnlocked)
            {
                maxSelect += (config.missionInfo.Length - config.spaceMissionStartIndex);
            }
            else
            {
                maxSelect++;
            }
        }
        curSide = (curSelect + 1) % 6; //the wall shows curSelect under the new maxSelect, as Start turns it
        // targetRotation is set to the same angle so that a running auto-rotation stops there and
        // does not drag the wall elsewhere.
        curRotation = targetRotation = -curSelect * 60;
        wall.rotation = initRotation * Quaternion.AngleAxis(curRotation, Vector3.up);
    }

    /// <summary>
    /// Runs each frame while gunSelectPanelOpening is set. Each bought gun from index 1 on slides
    /// to startY + n·height, where n is its order among the bought guns. Its speed is
    /// n·height/gunSelectPanelOpenTime, so all panels land together. Example: guns 1 and 2 bought
    /// with a height of 90 move to +90 at 300 units per second and +180 at 600 units per second,
    /// both taking 0.3 seconds.
    /// </summary>
    void OpenGunSelectPanel()
    {
        int numGunOpened = 1; //including the always-there option, which is the currently selected gun
        bool opening = false;
        int openingPanelIndex = 0;
        // Gun 0 is never moved; it stays at the start position as the first slot, and its
        // background is the touch area that opens the list.
        for (int i = 1; i < config.maxGunTypes; i++)
        {
            if (i == config.spaceGunType)
            {
                continue;
            }

            if (config.m_gunTypesBought[i] == 1)
            {
                gunSelPanel[i].visible = true;
                float targetY = gunSelectPanelStartY + numGunOpened * imgGunBGMiddle.height;
                float tempX = gunSelPanel[i].localPosition.x;
                float tempY = gunSelPanel[i].localPosition.y + Time.deltaTime * numGunOpened * imgGunBGMiddle.height / gunSelectPanelOpenTime;

                // An overshoot is clamped to the target, and the panel stops counting as moving.
                if (tempY > targetY)
                {
                    gunSelPanel[i].localPosition = new Vector2(tempX, targetY);

                }
                else
                {
                    gunSelPanel[i].localPosition = new Vector2(tempX, tempY);
                    opening = true;
                }

                openingPanelIndex = i;
                numGunOpened += 1;
            }
        }

        // The cap tracks the last panel processed. With no other gun bought, it stays on panel 0.
        gunSelBottomPanel.localPosition = gunSelPanel[openingPanelIndex].localPosition;

        if (!opening)
        {
            // When no other bought gun was found, the panel never opens: the highlighted icon is
            // reset and the opening ends.
            if (numGunOpened > 1)
            {
                gunSelectPanelOpened = true;
            }
            else
            {
                //meaning that panel is closed instead, because there's only one gun available.
                gunSelIcon[config.m_gunType].SetImage(imgGunIcon1[config.m_gunType]);
            }
            gunSelectPanelOpening = false;
        }
    }

    /// <summary>
    /// Runs each frame while gunSelectPanelClosing is set, sliding every bought panel back to
    /// startY at the same distance-scaled speeds it opened with.
    /// </summary>
    void CloseGunSelectPanel()
    {
        int numGunOpened = 1; //including the always-there option, which is the currently selected gun
        bool closing = false;
        int closingPanelIndex = 0;
        for (int i = 1; i < config.maxGunTypes; i++)
        {
            if (i == config.spaceGunType)
            {
                continue;
            }

            if (config.m_gunTypesBought[i] == 1)
            {
                float tempX = gunSelPanel[i].localPosition.x;
                // The step uses the panel's slot number, so the far panels move faster and all of
                // them reach startY together.
                float tempY = gunSelPanel[i].localPosition.y - Time.deltaTime * numGunOpened * imgGunBGMiddle.height / gunSelectPanelOpenTime;

                if (tempY < gunSelectPanelStartY)
                {
                    gunSelPanel[i].localPosition = new Vector2(tempX, gunSelectPanelStartY);
                }
                else
                {
                    gunSelPanel[i].localPosition = new Vector2(tempX, tempY);
                    closing = true;
                }

                closingPanelIndex = i;
                numGunOpened += 1;
            }
        }

        gunSelBottomPanel.localPosition = gunSelPanel[closingPanelIndex].localPosition;

        if (!closing)
        {
            //panel has closed completely now.
            gunSelectPanelOpened = false;
            gunSelectPanelClosing = false;

            // Once closed, the normal icon replaces the highlighted one on the current gun.
            gunSelIcon[config.m_gunType].SetImage(imgGunIcon1[config.m_gunType]);
        }
    }

    /// <summary>
    /// Builds the equip panel on first use and reuses it afterwards. UnloadEquipStoreImages sets
    /// equipPanel back to null, which makes the next call rebuild everything from freshly loaded
    /// textures. Every call shows the panel, refreshes the coin label and moves gamepad focus to
    /// the equip view.
    /// </summary>
    void ShowEquipPanel()
    {
        if (equipPanel == null)
        {
            LoadEquipImages();
            equipPanel = new KWPopupPanel();
            equipPanel.localPosition = new Vector2(0.0f, 0.0f);
            gui2D.AddWidget(equipPanel, 1);

            equipLeftBoard = new KWSprite(imgEquipLeftBoard);
            equipLeftBoard.localPosition = new Vector2(0.0f, 0.0f);
            equipLeftBoard.localScaleX = scaleX * 1.25f;
            equipLeftBoard.localScaleY = scaleY * 1.25f;
            equipPanel.AddWidget(equipLeftBoard, 1);

            // The right board reuses the left image mirrored by a negative x scale and is placed
            // at the screen's right edge.
            equipRightBoard = new KWSprite(imgEquipLeftBoard);
            equipRightBoard.localPosition = new Vector2(Screen.width, 0.0f);
            equipRightBoard.localScaleX = -scaleX * 1.25f;
            equipRightBoard.localScaleY = scaleY * 1.25f;
            equipPanel.AddWidget(equipRightBoard, 1);

            // The coin board is anchored to the top-right corner and scaled uniformly.
            equipCoinsPanel = new KWPanel();
            equipCoinsPanel.localPosition = new Vector2(Screen.width, 0.0f);
            equipCoinsPanel.localScaleX = scale;
            equipCoinsPanel.localScaleY = scale;
            equipPanel.AddWidget(equipCoinsPanel, 3);

            equipCoinsBoard = new KWSprite(imgEquipCoinsBoard);
            equipCoinsBoard.SetAnchorInRatio(new Vector2(1.0f, 0.0f));
            equipCoinsBoard.localPosition = new Vector2(40.0f, 0.0f);
            equipCoinsPanel.AddWidget(equipCoinsBoard, 1);

            equipTotalCoins = new KWLabel(180, 45, fontWhite, true);
            equipTotalCoins.localPosition = new Vector2(-196.0f, 15.0f);
            equipTotalCoins.alignment = TextAlignment.Right;
            equipCoinsPanel.AddWidget(equipTotalCoins, 2);

            // The Store and Back buttons sit at the bottom centre.
            equipBottomPanel = new KWPanel();
            equipBottomPanel.localPosition = new Vector2(Screen.width / 2, Screen.height);
            equipBottomPanel.localScaleX = 0.8f * scale;
            equipBottomPanel.localScaleY = 0.8f * scale;
            equipPanel.AddWidget(equipBottomPanel, 3);

            KWSprite buttonBoardSprite = new KWSprite(imgEquipButtonBoard);
            buttonBoardSprite.SetAnchorInRatio(new Vector2(0.5f, 1.0f));
            buttonBoardSprite.localPosition = new Vector2(-300.0f, 0.0f);
            equipBottomPanel.AddWidget(buttonBoardSprite, 1);
            equipBuyCoin = new KWButton(imgEquipBtnStore1, imgEquipBtnStore2);
            equipBuyCoin.MakeCenterAsAnchor();
            equipBuyCoin.localPosition = new Vector2(300.0f, -70.0f);
            equipBuyCoin.action = EquipCallBack;
            equipBottomPanel.AddWidget(equipBuyCoin, 2);

            buttonBoardSprite = new KWSprite(imgEquipButtonBoard);
            buttonBoardSprite.SetAnchorInRatio(new Vector2(0.5f, 1.0f));
            buttonBoardSprite.localPosition = new Vector2(300.0f, 0.0f);
            equipBottomPanel.AddWidget(buttonBoardSprite, 1);
            equipBack = new KWButton(imgEquipBtnBack1, imgEquipBtnBack2);
            equipBack.MakeCenterAsAnchor();
            equipBack.localPosition = new Vector2(-300.0f, -70.0f);
            equipBack.action = EquipCallBack;
            equipBottomPanel.AddWidget(equipBack, 2);

            // The scrolling content is scaled by scaleX on both axes, so its width matches the
            // screen and only its y changes when dragged.
            equipDragPanelY = 0.0f;
            equipDragPanel = new KWPanel();
            equipDragPanel.localPosition = new Vector2(Screen.width / 2, 0.0f);
            equipDragPanel.localScaleX = scaleX;
            equipDragPanel.localScaleY = scaleX;
            equipPanel.AddWidget(equipDragPanel, 2);

            KWPanel equipCommPanel = new KWPanel();
            equipCommPanel.localPosition = new Vector2(0.0f, 0.0f);
            equipDragPanel.AddWidget(equipCommPanel, 1);
            KWSprite equipCommBG = new KWSprite(imgEquipCommBG);
            equipCommBG.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            equipCommPanel.AddWidget(equipCommBG, 1);

            // Layout constants in content units: the spacing between level bars, the width of
            // price labels, and how far left price icons sit.
            int commonUpgradeItemInterval = 80;
            int priceX = 160;
            int moveleft = 95;
            float priceIconWidth = imgEquipCoinIcon.width;
            float priceIconShiftY = 2.0f;

            //first 4
            armorLevel = new KWSprite[3];
            // Three level bars per upgradeable item, hidden at first; the refresh method shows one
            // per level owned.
            for (int i = 0; i < 3; i++)
            {
                armorLevel[i] = new KWSprite(imgEquipUpgradedBar);
                armorLevel[i].localPosition = new Vector2(-90 + i * commonUpgradeItemInterval, 200.0f);
                armorLevel[i].visible = false;
                equipCommPanel.AddWidget(armorLevel[i], 2);
            }

            // Upgrade buttons carry three images, and their enable flag is turned off once the
            // item is maxed.
            armorLevelUpgrade = new KWButton(imgEquipBtnUpgrade1, imgEquipBtnUpgrade2, imgEquipBtnUpgrade3);
            armorLevelUpgrade.localPosition = new Vector2(175.0f, 175.0f);
            armorLevelUpgrade.action = EquipCallBack;
            equipCommPanel.AddWidget(armorLevelUpgrade, 2);

            // The price icon and label exist only while an upgrade remains. The refresh methods
            // null-check them only in the maxed branch, which works because levels never drop
            // while the panel exists.
            if (config.m_armorLevel < 3)
            {
                int iconPosX = -moveleft;
                int iconPosY = 230;
                armorLevelUpgradeCoinIcon = new KWSprite(imgEquipCoinIcon);
                armorLevelUpgradeCoinIcon.localPosition = new Vector2(iconPosX, iconPosY);
                equipCommPanel.AddWidget(armorLevelUpgradeCoinIcon, 2);
                armorLevelUpgradeCoins = new KWLabel(priceX, 45, fontWhite, true);
                armorLevelUpgradeCoins.localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
                armorLevelUpgradeCoins.localScaleX = 0.8f;
                armorLevelUpgradeCoins.localScaleY = 0.8f;
                armorLevelUpgradeCoins.alignment = TextAlignment.Left;
                equipCommPanel.AddWidget(armorLevelUpgradeCoins, 2);
            }
            // Called after the price label exists, so the non-maxed branch can write the price.
            RefreshArmorLevelWidgets();

            //HelpButton
            helpArmorLevel = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
            // Every help button routes to EquipHelpCallback, which picks the text by comparing the
            // widget with these fields.
            helpArmorLevel.MakeCenterAsAnchor();
            helpArmorLevel.localPosition = new Vector2(-192.0f, 166.0f);
            helpArmorLevel.action = EquipHelpCallback;
            equipCommPanel.AddWidget(helpArmorLevel, 3);

            //second 4
            missileLoadingTimeLevel = new KWSprite[3];
            // Missile loading time row, laid out in the same pattern as armor.
            for (int i = 0; i < 3; i++)
            {
                missileLoadingTimeLevel[i] = new KWSprite(imgEquipUpgradedBar);
                missileLoadingTimeLevel[i].localPosition = new Vector2(-90 + i * commonUpgradeItemInterval, 368.0f);
                missileLoadingTimeLevel[i].visible = false;
                equipCommPanel.AddWidget(missileLoadingTimeLevel[i], 2);
            }

            missileLoadingTimeLevelUpgrade = new KWButton(imgEquipBtnUpgrade1, imgEquipBtnUpgrade2, imgEquipBtnUpgrade3);
            missileLoadingTimeLevelUpgrade.localPosition = new Vector2(175.0f, 340.0f);
            missileLoadingTimeLevelUpgrade.action = EquipCallBack;
            equipCommPanel.AddWidget(missileLoadingTimeLevelUpgrade, 4);

            if (config.m_missileLoadLevel < 3)
            {
                int iconPosX = -moveleft;
                int iconPosY = 396;
                missileLoadingTimeLevelUpgradeCoinIcon = new KWSprite(imgEquipCoinIcon);
                missileLoadingTimeLevelUpgradeCoinIcon.localPosition = new Vector2(iconPosX, iconPosY);
                equipCommPanel.AddWidget(missileLoadingTimeLevelUpgradeCoinIcon, 2);
                missileLoadingTimeLevelUpgradeCoins = new KWLabel(priceX, 45, fontWhite, true);
                missileLoadingTimeLevelUpgradeCoins.localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
                missileLoadingTimeLevelUpgradeCoins.localScaleX = 0.8f;
                missileLoadingTimeLevelUpgradeCoins.localScaleY = 0.8f;
                missileLoadingTimeLevelUpgradeCoins.alignment = TextAlignment.Left;
                equipCommPanel.AddWidget(missileLoadingTimeLevelUpgradeCoins, 2);
            }

            RefreshMissileLoadingTimeWidgets();

            //HelpButton
            helpMissileLoadingTime = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
            helpMissileLoadingTime.MakeCenterAsAnchor();
            helpMissileLoadingTime.localPosition = new Vector2(-192.0f, 330.0f);
            helpMissileLoadingTime.action = EquipHelpCallback;
            equipCommPanel.AddWidget(helpMissileLoadingTime, 3);

            //third 4		
            missileStationLevel = new KWSprite[3];
            // Missile slot row. Its bars start at x -88 rather than -90.
            for (int i = 0; i < 3; i++)
            {
                missileStationLevel[i] = new KWSprite(imgEquipUpgradedBar);
                missileStationLevel[i].localPosition = new Vector2(-88 + i * commonUpgradeItemInterval, 503.0f);
                missileStationLevel[i].visible = false;
                equipCommPanel.AddWidget(missileStationLevel[i], 2);
            }

            missileStationLevelUpgrade = new KWButton(imgEquipBtnUpgrade1, imgEquipBtnUpgrade2, imgEquipBtnUpgrade3);
            missileStationLevelUpgrade.localPosition = new Vector2(175.0f, 475.0f);
            missileStationLevelUpgrade.action = EquipCallBack;
            equipCommPanel.AddWidget(missileStationLevelUpgrade, 4);

            if (config.m_missileSlots < 3)
            {
                int iconPosX = -moveleft;
                int iconPosY = 530;
                missileStationLevelUpgradeCoinIcon = new KWSprite(imgEquipCoinIcon);
                missileStationLevelUpgradeCoinIcon.localPosition = new Vector2(iconPosX, iconPosY);
                equipCommPanel.AddWidget(missileStationLevelUpgradeCoinIcon, 3);
                missileStationLevelUpgradeCoins = new KWLabel(priceX, 45, fontWhite, true);
                missileStationLevelUpgradeCoins.localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
                missileStationLevelUpgradeCoins.localScaleX = 0.8f;
                missileStationLevelUpgradeCoins.localScaleY = 0.8f;
                missileStationLevelUpgradeCoins.alignment = TextAlignment.Left;
                equipCommPanel.AddWidget(missileStationLevelUpgradeCoins, 2);
            }

            RefreshMissileStationWidgets();

            //HelpButton
            helpMissileSlots = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
            helpMissileSlots.MakeCenterAsAnchor();
            helpMissileSlots.localPosition = new Vector2(-192.0f, 466.0f);
            helpMissileSlots.action = EquipHelpCallback;
            equipCommPanel.AddWidget(helpMissileSlots, 3);

            //forth 4
            toolboxNumber = new KWLabel(70, 45, fontWhite, true);
            // The tool count label sits right-aligned in front of the buy button.
            toolboxNumber.localPosition = new Vector2(80.0f, 638.0f);
            toolboxNumber.localScaleX = 0.9f;
            toolboxNumber.localScaleY = 0.9f;
            toolboxNumber.alignment = TextAlignment.Right;
            equipCommPanel.AddWidget(toolboxNumber, 2);

            toolboxBuy = new KWButton(imgEquipBtnBuy1, imgEquipBtnBuy2, imgEquipBtnBuy3);
            toolboxBuy.localPosition = new Vector2(175.0f, 640.0f);
            toolboxBuy.action = EquipCallBack;
            equipCommPanel.AddWidget(toolboxBuy, 4);

            // The tool price widgets are always created, because buying tools is capped at 999
            // rather than at level 3.
            int firstmoveleft = moveleft;
            int firsticonPosX = -firstmoveleft;
            int firsticonPosY = 692;
            toolboxBuyCoinIcon = new KWSprite(imgEquipCoinIcon);
            toolboxBuyCoinIcon.localPosition = new Vector2(firsticonPosX, firsticonPosY);
            equipCommPanel.AddWidget(toolboxBuyCoinIcon, 3);
            toolboxBuyCoins = new KWLabel(priceX, 45, fontWhite, true);
            toolboxBuyCoins.localPosition = new Vector2(firsticonPosX + priceIconWidth, firsticonPosY + priceIconShiftY);
            toolboxBuyCoins.localScaleX = 0.8f;
            toolboxBuyCoins.localScaleY = 0.8f;
            toolboxBuyCoins.alignment = TextAlignment.Left;
            equipCommPanel.AddWidget(toolboxBuyCoins, 2);

            RefreshToolBoxNumberWidgets();

            //HelpButton
            helpToolNumber = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
            helpToolNumber.MakeCenterAsAnchor();
            helpToolNumber.localPosition = new Vector2(-192.0f, 630.0f);
            helpToolNumber.action = EquipHelpCallback;
            equipCommPanel.AddWidget(helpToolNumber, 3);

            //fifth 4	
            toolboxStationLevel = new KWSprite[3];
            // Tool slot row, same pattern as armor.
            for (int i = 0; i < 3; i++)
            {
                toolboxStationLevel[i] = new KWSprite(imgEquipUpgradedBar);
                toolboxStationLevel[i].localPosition = new Vector2(-90 + i * commonUpgradeItemInterval, 810.0f);
                toolboxStationLevel[i].visible = false;
                equipCommPanel.AddWidget(toolboxStationLevel[i], 2);
            }

            toolboxStationUpgrade = new KWButton(imgEquipBtnUpgrade1, imgEquipBtnUpgrade2, imgEquipBtnUpgrade3);
            toolboxStationUpgrade.localPosition = new Vector2(175.0f, 780.0f);
            toolboxStationUpgrade.action = EquipCallBack;
            equipCommPanel.AddWidget(toolboxStationUpgrade, 4);

            if (config.m_toolSlots < 3)
            {
                int iconPosX = -moveleft;
                int iconPosY = 836;
                toolboxStationUpgradeCoinIcon = new KWSprite(imgEquipCoinIcon);
                toolboxStationUpgradeCoinIcon.localPosition = new Vector2(iconPosX, iconPosY);
                equipCommPanel.AddWidget(toolboxStationUpgradeCoinIcon, 3);
                toolboxStationUpgradeCoins = new KWLabel(priceX, 45, fontWhite, true);
                toolboxStationUpgradeCoins.localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
                toolboxStationUpgradeCoins.localScaleX = 0.8f;
                toolboxStationUpgradeCoins.localScaleY = 0.8f;
                toolboxStationUpgradeCoins.alignment = TextAlignment.Left;
                equipCommPanel.AddWidget(toolboxStationUpgradeCoins, 2);
            }

            RefreshToolBoxStationWidgets();

            //HelpButton
            helpToolSlots = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
            helpToolSlots.MakeCenterAsAnchor();
            helpToolSlots.localPosition = new Vector2(-192.0f, 770.0f);
            helpToolSlots.action = EquipHelpCallback;
            equipCommPanel.AddWidget(helpToolSlots, 3);

            // Running y in content units where the next block starts, beginning below the common
            // upgrades background.
            float contentHeight = imgEquipCommBG.height;

            KWSprite doubleBounty = new KWSprite(imgEquipDoubleBounty);
            doubleBounty.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            doubleBounty.localPosition = new Vector2(0.0f, contentHeight);
            equipCommPanel.AddWidget(doubleBounty, 1);

            doubleBountyTime = new KWLabel(180, 45, fontWhite);
            doubleBountyTime.localPosition = new Vector2(-14.0f, contentHeight + 40.0f);
            doubleBountyTime.localScaleX = 0.8f;
            doubleBountyTime.localScaleY = 0.8f;
            doubleBountyTime.alignment = TextAlignment.Left;
            equipCommPanel.AddWidget(doubleBountyTime, 2);

            // A placeholder until Update writes the remaining double-bounty time.
            doubleBountyTime.text = "00:00:00";

            firstmoveleft = 180;
            firsticonPosX = -firstmoveleft;
            firsticonPosY = (int)contentHeight + 80;
            KWSprite DoubleBountyBuyCoinIcon = new KWSprite(imgEquipCoinIcon);
            DoubleBountyBuyCoinIcon.localPosition = new Vector2(firsticonPosX, firsticonPosY);
            equipCommPanel.AddWidget(DoubleBountyBuyCoinIcon, 3);
            KWLabel DoubleBountyBuyCoins = new KWLabel(priceX, 45, fontWhite, true);
            DoubleBountyBuyCoins.localPosition = new Vector2(firsticonPosX + priceIconWidth, firsticonPosY + priceIconShiftY);
            DoubleBountyBuyCoins.localScaleX = 0.8f;
            DoubleBountyBuyCoins.localScaleY = 0.8f;
            DoubleBountyBuyCoins.alignment = TextAlignment.Left;
            DoubleBountyBuyCoins.text = config.doubleBountyPrice.ToString();
            equipCommPanel.AddWidget(DoubleBountyBuyCoins, 2);
            doubleBountyBuy = new KWButton(imgEquipBtnBuy1, imgEquipBtnBuy2, imgEquipBtnBuy3);
            doubleBountyBuy.localPosition = new Vector2(175.0f, contentHeight + 40.0f);
            doubleBountyBuy.action = EquipCallBack;
            equipCommPanel.AddWidget(doubleBountyBuy, 2);

            // The buy button stays disabled while a double bounty runs; Update re-enables it when
            // the time runs out.
            doubleBountyBuy.enable = config.doubleBountyStarted ? false : true;




            //HelpButton
            helpDoubleBounty = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);

            helpDoubleBounty.MakeCenterAsAnchor();
            helpDoubleBounty.localPosition = new Vector2(-320.0f, contentHeight + 32.0f);
            helpDoubleBounty.action = EquipHelpCallback;
            equipCommPanel.AddWidget(helpDoubleBounty, 3);

            contentHeight += imgEquipDoubleBounty.height;


            // Per-gun widget arrays sized maxGunTypes, filled by CreateGunPanel at each gun's
            // index.
            gunBuy = new KWButton[config.maxGunTypes];
            gunPrice = new KWLabel[config.maxGunTypes];
            gunCoinIcon = new KWSprite[config.maxGunTypes];
            gunBulletDamageLevelUpgrade = new KWButton[config.maxGunTypes];
            gunBulletDamageLevelUpgradeCoins = new KWLabel[config.maxGunTypes];
            gunBulletDamageLevelUpgradeCoinIcon = new KWSprite[config.maxGunTypes];
            gunCoolerLevelUpgrade = new KWButton[config.maxGunTypes];
            gunCoolerLevelUpgradeCoins = new KWLabel[config.maxGunTypes];
            gunCoolerLevelUpgradeCoinIcon = new KWSprite[config.maxGunTypes];
            gunBulletSpeedLevelUpgrade = new KWButton[config.maxGunTypes];
            gunBulletSpeedLevelUpgradeCoins = new KWLabel[config.maxGunTypes];
            gunBulletSpeedLevelUpgradeCoinIcon = new KWSprite[config.maxGunTypes];
            gunBulletDamageLevel = new KWSprite[config.maxGunTypes][];
            gunCoolerLevel = new KWSprite[config.maxGunTypes][];
            gunBulletSpeedLevel = new KWSprite[config.maxGunTypes][];

            helpBulletDamage = new KWButton[config.maxGunTypes];
            helpBulletSpeed = new KWButton[config.maxGunTypes];
            helpGunCooler = new KWButton[config.maxGunTypes];

            // Panels for guns 0 up to spaceGunType - 1 are stacked downward, then the space gun
            // panel follows. Example with spaceGunType 4: panels 0-3 and then 4, each advancing
            // contentHeight by the gun background height.
            for (int i = 0; i < config.spaceGunType; i++)
            {
                KWPanel tempGunPanel = CreateGunPanel(i);
                tempGunPanel.localPosition = new Vector2(0.0f, contentHeight);
                equipDragPanel.AddWidget(tempGunPanel, 1);

                contentHeight += imgEquipGunBG.height;
            }

            spaceGunPanel = CreateGunPanel(config.spaceGunType);
            spaceGunPanel.localPosition = new Vector2(0.0f, contentHeight);
            equipDragPanel.AddWidget(spaceGunPanel, 1);

            equipDragPanelMaxY_SpaceGun = contentHeight + imgEquipGunBG.height; //make space for the bottom panel.

            // While the top secret is locked, the space gun panel is hidden and a cover panel at
            // the same y takes its place, with a release button and price.
            if (!config.m_topSecretUnlocked)
            {
                spaceGunPanel.visible = false;

                topSecretPanel = new KWPanel();
                topSecretPanel.localPosition = new Vector2(0.0f, contentHeight);
                equipDragPanel.AddWidget(topSecretPanel, 1);

                KWSprite topSecretBG = new KWSprite(imgEquipTopSecretBG);
                topSecretBG.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
                topSecretPanel.AddWidget(topSecretBG, 1);

                moveleft = 100;
                int iconPosX = -moveleft;
                int iconPosY = 110;

                KWSprite topSecretPriceIcon = new KWSprite(imgEquipCoinIcon);
                topSecretPriceIcon.localPosition = new Vector2(iconPosX, iconPosY);
                topSecretPanel.AddWidget(topSecretPriceIcon, 2);
                KWLabel topSecretPrice = new KWLabel(priceX, 45, fontWhite, true);
                topSecretPrice.localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
                topSecretPrice.alignment = TextAlignment.Left;
                topSecretPanel.AddWidget(topSecretPrice, 2);
                topSecretPrice.text = config.topSecretPrice.ToString();

                topSecretUnlock = new KWButton(imgEquipBtnRelease1, imgEquipBtnRelease2, null);
                topSecretUnlock.localPosition = new Vector2(190.0f, 60.0f);
                topSecretUnlock.action = EquipCallBack;
                topSecretPanel.AddWidget(topSecretUnlock, 4);

                equipDragPanelMaxY_TopSecret = contentHeight + imgEquipTopSecretBG.height; //make space for the bottom panel.
                contentHeight = equipDragPanelMaxY_TopSecret;
            }
            else
            {
                contentHeight = equipDragPanelMaxY_SpaceGun;
            }
            // The bottom background closes off the content below whichever block came last.
            equipBottomBG = new KWSprite(imgEquipBottomBG);
            equipBottomBG.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            equipBottomBG.localScaleX = 1.59f;
            equipBottomBG.localScaleY = 1.59f;
            equipBottomBG.localPosition = new Vector2(-3.0f, contentHeight);
            equipDragPanel.AddWidget(equipBottomBG, 1);

            contentHeight += (1.0f) * imgEquipBottomBG.height;

            // Example: a content height of 4000 at scaleX 1.0 on a 640-pixel-high screen gives a
            // scroll range of 3360 pixels.
            equipDragPanelMaxY = contentHeight * scaleX - Screen.height;

            GenerateEquipFrame();
        }

        equipPanel.visible = true;

        // Refreshed on every show, because coins may have changed since the panel was built.
        equipTotalCoins.text = config.m_coins.ToString();

        // Jumps straight to the end of the content, where the top-secret block is, then clears the
        // request.
        if (equipGotoTopSecret)
        {
            equipDragPanelY = -equipDragPanelMaxY;
            equipDragPanel.localPosition = new Vector2(Screen.width / 2, equipDragPanelY);
            equipGotoTopSecret = false;
        }

        // Gamepad input moves from the mission view to the equip view.
        isGamePadMissionUpdate = false;
        isGamePadEquipUpdate = true;
    }

    void FreeCoinsCallback(KWWidget widget)
    {
    }

    /// <summary>
    /// Ignores the release that ends a drag. Otherwise it builds a fresh popup each time, which
    /// HideHelpPanel removes when the next touch begins. When the button is in the upper half of
    /// the screen, the bubble is flipped vertically and placed below the button; otherwise it is
    /// placed above.
    /// </summary>
    void EquipHelpCallback(KWWidget widget)
    {
        if (equipDragPanelMoved)
        {
            equipDragPanelMoved = false;
            return;
        }

        helpPanel = new KWPopupPanel();
        helpPanel.localScaleX = scale;
        helpPanel.localScaleY = scale;
        gui2D.AddWidget(helpPanel, 500);
        if (imgEquipHelpPanel == null)
        {
            // The bubble image is loaded on first use and cached until UnloadEquipStoreImages
            // clears it.
            imgEquipHelpPanel = (Texture2D)Resources.Load("Image960/Equip/对话框", typeof(Texture2D));
        }
        KWSprite helpSprite = new KWSprite(imgEquipHelpPanel);
        helpSprite.localScaleX = 2.0f;
        helpSprite.localScaleY = 2.0f;
        helpPanel.AddWidget(helpSprite, 1);

        KWLabel helpText = new KWLabel(700, 150, fontWhite);
        helpText.localScaleX = 0.7f;
        helpText.localScaleY = 0.7f;
        helpPanel.AddWidget(helpText, 2);

        // The button's screen position decides which side the bubble goes on and anchors its
        // position.
        Vector2 touchPos = widget.worldPosition;
        if (touchPos.y < Screen.height / 2)
        {
            helpSprite.SetAnchorInRatio(new Vector2(0.0f, 1.0f));
            helpSprite.localScaleY = -2.0f;
            helpText.localPosition = new Vector2(20.0f, 54.0f);
            helpPanel.localPosition = new Vector2(touchPos.x - 128.0f * scaleX, touchPos.y + 20.0f * scaleX);
        }
        else
        {
            helpSprite.SetAnchorInRatio(new Vector2(0.0f, 1.0f));
            helpText.SetAnchorInRatio(new Vector2(0.0f, 1.0f));
            helpText.localPosition = new Vector2(20.0f, -54.0f);
            helpPanel.localPosition = new Vector2(touchPos.x - 128.0f * scaleX, touchPos.y - 20.0f * scaleX);
        }

        if (widget == helpArmorLevel)
        {
            helpText.text = "Upgrade armor level to reduce the \nhealth loss when attacked by enemy";
        }

        if (widget == helpMissileLoadingTime)
        {
            helpText.text = "Upgrade missile loading time to \nreload missile faster. \n-5 seconds for each upgrade.";
        }
        if (widget == helpMissileSlots)
        {
            helpText.text = "Upgrade missile slots to launch \nmore missiles each time. \n+1 for each upgrade.";
        }
        if (widget == helpToolNumber)
        {
            helpText.text = "Number of repair tools you have.";
        }
        if (widget == helpToolSlots)
        {
            helpText.text = "Upgrade repair tool slots to carry \nmore repair tools for each fight. \n+1 for each upgrade.";
        }
        if (widget == helpDoubleBounty)
        {
            helpText.text = "Buy 'Double Bounty' to earn \ndouble coins and experiences\nin 2 hours.";
        }
        // Per-gun help buttons are matched by index. The cooler text differs for the space gun,
        // where that row upgrades charging.
        for (int i = 0; i < config.maxGunTypes; i++)
        {
            if (widget == helpBulletDamage[i])
            {
                helpText.text = "Upgrade bullet destructive force \nto bring more damage to enemy";
            }
            if (widget == helpBulletSpeed[i])
            {
                helpText.text = "Upgrade bullet speed to shot down \nenemy aircraft faster";
            }
            if (widget == helpGunCooler[i])
            {
                if (i == config.spaceGunType)
                {
                    helpText.text = "Upgrade charging system to \ncharge space gun faster";
                }
                else
                {
                    helpText.text = "Upgrade cooling system to cool \nthe gun down faster";
                }
            }
        }
    }

    /// <summary>
    /// Removes the popup from the tree and clears the field that Update uses to tell whether help
    /// is open.
    /// </summary>
    void HideHelpPanel()
    {
        gui2D.RemoveWidget(helpPanel);
        helpPanel = null;
    }

    /// <summary>
    /// Builds one gun block: icon, name, buy button, and three upgrade rows with level bars, prices
    /// and help buttons. It stores each widget at gunIndex in the per-gun arrays. The returned
    /// panel's local origin is its top edge, and the caller places it at the running content
    /// height.
    /// </summary>
    KWPanel CreateGunPanel(int gunIndex)
    {
        KWPanel emptyGunPanel = new KWPanel();
        KWSprite emptyGunBG = new KWSprite(imgEquipGunBG);
        emptyGunBG.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
        emptyGunPanel.AddWidget(emptyGunBG, 1);

        KWSprite emptyGunIcon = new KWSprite(imgGunIcon1[gunIndex]);
        emptyGunIcon.localPosition = new Vector2(-288.0f, 50.0f);
        emptyGunPanel.AddWidget(emptyGunIcon, 2);

        KWLabel gunTitle = new KWLabel(400, 45, fontYellow);
        gunTitle.localScaleX = 0.7f;
        gunTitle.localScaleY = 0.7f;
        gunTitle.localPosition = new Vector2(-80.0f, 40.0f);
        gunTitle.text = config.gunName[gunIndex];
        emptyGunPanel.AddWidget(gunTitle, 2);

        gunBuy[gunIndex] = new KWButton(imgEquipBtnBuy1, imgEquipBtnBuy2, imgEquipBtnBuy3);
        gunBuy[gunIndex].localPosition = new Vector2(210.0f, 40.0f);
        gunBuy[gunIndex].action = EquipCallBack;
        emptyGunPanel.AddWidget(gunBuy[gunIndex], 3);

        int regularpriceX = 160;
        int moveleft1 = 95;
        float priceIconWidth = imgEquipCoinIcon.width;
        float priceIconShiftY = 2.0f;
        // Price widgets exist only for guns not yet bought; RefreshGunBuyWidgets null-checks them
        // before hiding.
        if (config.m_gunTypesBought[gunIndex] == 0)
        {
            int iconPosX = -20;
            int iconPosY = 90;
            gunCoinIcon[gunIndex] = new KWSprite(imgEquipCoinIcon);
            gunCoinIcon[gunIndex].localPosition = new Vector2(iconPosX, iconPosY);
            emptyGunPanel.AddWidget(gunCoinIcon[gunIndex], 2);
            gunPrice[gunIndex] = new KWLabel(regularpriceX, 45, fontWhite, true);
            gunPrice[gunIndex].localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY);
            gunPrice[gunIndex].alignment = TextAlignment.Left;
            gunPrice[gunIndex].text = config.gunPrice[gunIndex].ToString();
            emptyGunPanel.AddWidget(gunPrice[gunIndex], 2);
        }

        // Bar spacing within gun rows; the common rows use 80.
        int commonUpgradeItemInterval = 79;

        gunBulletDamageLevel[gunIndex] = new KWSprite[3];
        gunBulletSpeedLevel[gunIndex] = new KWSprite[3];
        gunCoolerLevel[gunIndex] = new KWSprite[3];
        for (int i = 0; i < 3; i++)
        {
            gunBulletDamageLevel[gunIndex][i] = new KWSprite(imgEquipUpgradedBar);
            gunBulletDamageLevel[gunIndex][i].MakeCenterAsAnchor();
            gunBulletDamageLevel[gunIndex][i].localPosition = new Vector2(-50.0f + i * commonUpgradeItemInterval, 222.0f);
            gunBulletDamageLevel[gunIndex][i].visible = false;
            emptyGunPanel.AddWidget(gunBulletDamageLevel[gunIndex][i], 3);

            gunBulletSpeedLevel[gunIndex][i] = new KWSprite(imgEquipUpgradedBar);
            gunBulletSpeedLevel[gunIndex][i].MakeCenterAsAnchor();
            gunBulletSpeedLevel[gunIndex][i].localPosition = new Vector2(-50.0f + i * commonUpgradeItemInterval, 360.0f);
            gunBulletSpeedLevel[gunIndex][i].visible = false;
            emptyGunPanel.AddWidget(gunBulletSpeedLevel[gunIndex][i], 3);

            gunCoolerLevel[gunIndex][i] = new KWSprite(imgEquipUpgradedBar);
            gunCoolerLevel[gunIndex][i].MakeCenterAsAnchor();
            gunCoolerLevel[gunIndex][i].localPosition = new Vector2(-50.0f + i * commonUpgradeItemInterval, 500.0f);
            gunCoolerLevel[gunIndex][i].visible = false;
            emptyGunPanel.AddWidget(gunCoolerLevel[gunIndex][i], 3);
        }

        gunBulletDamageLevelUpgrade[gunIndex] = new KWButton(imgEquipBtnUpgrade1, imgEquipBtnUpgrade2, imgEquipBtnUpgrade3);
        gunBulletDamageLevelUpgrade[gunIndex].localPosition = new Vector2(180.0f, 180.0f);
        gunBulletDamageLevelUpgrade[gunIndex].action = EquipCallBack;
        emptyGunPanel.AddWidget(gunBulletDamageLevelUpgrade[gunIndex], 2);

        // As with the common rows, an upgrade's price widgets are created only below level 3.
        int gunCurrentLevel = config.m_bulletDamageLevels[gunIndex];
        if (gunCurrentLevel < 3)
        {
            int iconPosX = -moveleft1;
            int iconPosY = 240;
            gunBulletDamageLevelUpgradeCoinIcon[gunIndex] = new KWSprite(imgEquipCoinIcon);
            gunBulletDamageLevelUpgradeCoinIcon[gunIndex].localPosition = new Vector2(iconPosX, iconPosY);
            emptyGunPanel.AddWidget(gunBulletDamageLevelUpgradeCoinIcon[gunIndex], 2);

            gunBulletDamageLevelUpgradeCoins[gunIndex] = new KWLabel(regularpriceX, 45, fontWhite, true);
            gunBulletDamageLevelUpgradeCoins[gunIndex].localScaleX = 0.8f;
            gunBulletDamageLevelUpgradeCoins[gunIndex].localScaleY = 0.8f;
            gunBulletDamageLevelUpgradeCoins[gunIndex].localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
            gunBulletDamageLevelUpgradeCoins[gunIndex].alignment = TextAlignment.Left;
            emptyGunPanel.AddWidget(gunBulletDamageLevelUpgradeCoins[gunIndex], 2);
        }
        RefreshGunBulletDamageWidgets(gunIndex);

        //HelpButton
        helpBulletDamage[gunIndex] = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
        helpBulletDamage[gunIndex].MakeCenterAsAnchor();
        helpBulletDamage[gunIndex].localPosition = new Vector2(-192.0f, 170.0f);
        helpBulletDamage[gunIndex].action = EquipHelpCallback;
        emptyGunPanel.AddWidget(helpBulletDamage[gunIndex], 3);

        gunBulletSpeedLevelUpgrade[gunIndex] = new KWButton(imgEquipBtnUpgrade1, imgEquipBtnUpgrade2, imgEquipBtnUpgrade3);
        gunBulletSpeedLevelUpgrade[gunIndex].localPosition = new Vector2(180.0f, 320.0f);
        gunBulletSpeedLevelUpgrade[gunIndex].action = EquipCallBack;
        emptyGunPanel.AddWidget(gunBulletSpeedLevelUpgrade[gunIndex], 2);

        int gunSpeedLevel = config.m_bulletSpeedLevels[gunIndex];
        if (gunSpeedLevel < 3)
        {
            int iconPosX = -moveleft1;
            int iconPosY = 380;
            gunBulletSpeedLevelUpgradeCoinIcon[gunIndex] = new KWSprite(imgEquipCoinIcon);
            gunBulletSpeedLevelUpgradeCoinIcon[gunIndex].localPosition = new Vector2(iconPosX, iconPosY);
            emptyGunPanel.AddWidget(gunBulletSpeedLevelUpgradeCoinIcon[gunIndex], 2);

            gunBulletSpeedLevelUpgradeCoins[gunIndex] = new KWLabel(regularpriceX, 45, fontWhite, true);
            gunBulletSpeedLevelUpgradeCoins[gunIndex].localScaleX = 0.8f;
            gunBulletSpeedLevelUpgradeCoins[gunIndex].localScaleY = 0.8f;
            gunBulletSpeedLevelUpgradeCoins[gunIndex].localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
            gunBulletSpeedLevelUpgradeCoins[gunIndex].alignment = TextAlignment.Left;
            emptyGunPanel.AddWidget(gunBulletSpeedLevelUpgradeCoins[gunIndex], 2);
        }
        RefreshGunBulletSpeedWidgets(gunIndex);

        //HelpButton
        helpBulletSpeed[gunIndex] = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
        helpBulletSpeed[gunIndex].MakeCenterAsAnchor();
        helpBulletSpeed[gunIndex].localPosition = new Vector2(-192.0f, 310.0f);
        helpBulletSpeed[gunIndex].action = EquipHelpCallback;
        emptyGunPanel.AddWidget(helpBulletSpeed[gunIndex], 3);

        // Only the space gun gets the charger background behind its third row.
        if (gunIndex == config.spaceGunType)
        {
            KWSprite chargerBG = new KWSprite(imgEquipSpaceGunChargerBG);
            chargerBG.localPosition = new Vector2(-196.0f, 438.0f);
            emptyGunPanel.AddWidget(chargerBG, 2);
        }
        gunCoolerLevelUpgrade[gunIndex] = new KWButton(imgEquipBtnUpgrade1, imgEquipBtnUpgrade2, imgEquipBtnUpgrade3);
        gunCoolerLevelUpgrade[gunIndex].localPosition = new Vector2(180.0f, 460.0f);
        gunCoolerLevelUpgrade[gunIndex].action = EquipCallBack;
        emptyGunPanel.AddWidget(gunCoolerLevelUpgrade[gunIndex], 3);

        int gunCoolerCurrentLevel = config.m_gunBarrelCoolerLevels[gunIndex];
        if (gunCoolerCurrentLevel < 3)
        {
            int iconPosX = -moveleft1;
            int iconPosY = 520;
            gunCoolerLevelUpgradeCoinIcon[gunIndex] = new KWSprite(imgEquipCoinIcon);
            gunCoolerLevelUpgradeCoinIcon[gunIndex].localPosition = new Vector2(iconPosX, iconPosY);
            emptyGunPanel.AddWidget(gunCoolerLevelUpgradeCoinIcon[gunIndex], 3);

            gunCoolerLevelUpgradeCoins[gunIndex] = new KWLabel(regularpriceX, 45, fontWhite, true);
            gunCoolerLevelUpgradeCoins[gunIndex].localScaleX = 0.8f;
            gunCoolerLevelUpgradeCoins[gunIndex].localScaleY = 0.8f;
            gunCoolerLevelUpgradeCoins[gunIndex].localPosition = new Vector2(iconPosX + priceIconWidth, iconPosY + priceIconShiftY);
            gunCoolerLevelUpgradeCoins[gunIndex].alignment = TextAlignment.Left;
            emptyGunPanel.AddWidget(gunCoolerLevelUpgradeCoins[gunIndex], 3);
        }
        RefreshGunCoolerWidgets(gunIndex);

        //HelpButton
        helpGunCooler[gunIndex] = new KWButton(new Vector2(80.0f, 80.0f), imgEquipQuestionMark, imgEquipQuestionMark);
        helpGunCooler[gunIndex].MakeCenterAsAnchor();
        helpGunCooler[gunIndex].localPosition = new Vector2(-192.0f, 450.0f);
        helpGunCooler[gunIndex].action = EquipHelpCallback;
        emptyGunPanel.AddWidget(helpGunCooler[gunIndex], 3);

        // Must come last. For guns that are locked or not yet bought it disables the upgrade
        // buttons that the three refresh calls above had just enabled.
        RefreshGunBuyWidgets(gunIndex);

        return emptyGunPanel;
    }

    /// <summary>
    /// Enables the upgrade and shows the next price while the level is below 3, and otherwise
    /// disables it and hides the price. Example: level 1 shows armorPrice[1] and turns on bar 0.
    /// </summary>
    void RefreshArmorLevelWidgets()
    {
        if (config.m_armorLevel < 3)
        {
            armorLevelUpgrade.enable = true;
            armorLevelUpgradeCoins.text = config.armorPrice[config.m_armorLevel].ToString();
        }
        else
        {
            armorLevelUpgrade.enable = false;
            if (armorLevelUpgradeCoinIcon != null)
            {
                armorLevelUpgradeCoinIcon.visible = false;
            }
            if (armorLevelUpgradeCoins != null)
            {
                armorLevelUpgradeCoins.visible = false;
            }
        }

        // Bars are only ever turned on; a lower level would leave extra bars showing.
        for (int i = 0; i < config.m_armorLevel; i++)
        {
            armorLevel[i].visible = true;
        }
    }

    /// <summary>
    /// Same pattern as the armor row, priced from missileLoadTimePrice by the current level.
    /// </summary>
    void RefreshMissileLoadingTimeWidgets()
    {
        if (config.m_missileLoadLevel < 3)
        {
            missileLoadingTimeLevelUpgrade.enable = true;
            missileLoadingTimeLevelUpgradeCoins.text = config.missileLoadTimePrice[config.m_missileLoadLevel].ToString();
        }
        else
        {
            missileLoadingTimeLevelUpgrade.enable = false;
            if (missileLoadingTimeLevelUpgradeCoinIcon != null)
            {
                missileLoadingTimeLevelUpgradeCoinIcon.visible = false;
            }
            if (missileLoadingTimeLevelUpgradeCoins != null)
            {
                missileLoadingTimeLevelUpgradeCoins.visible = false;
            }
        }

        for (int i = 0; i < config.m_missileLoadLevel; i++)
        {
            missileLoadingTimeLevel[i].visible = true;
        }
    }

    /// <summary>
    /// Same pattern, priced from missileStationPrice by the current slot count.
    /// </summary>
    void RefreshMissileStationWidgets()
    {
        if (config.m_missileSlots < 3)
        {
            missileStationLevelUpgrade.enable = true;
            missileStationLevelUpgradeCoins.text = config.missileStationPrice[config.m_missileSlots].ToString();
        }
        else
        {

            missileStationLevelUpgrade.enable = false;
            if (missileStationLevelUpgradeCoinIcon != null)
            {
                missileStationLevelUpgradeCoinIcon.visible = false;
            }
            if (missileStationLevelUpgradeCoins != null)
            {
                missileStationLevelUpgradeCoins.visible = false;
            }
        }

        for (int i = 0; i < config.m_missileSlots; i++)
        {
            missileStationLevel[i].visible = true;
        }
    }

    /// <summary>
    /// Updates the tool count and allows buying until 999 tools, after which the buy button and
    /// price are hidden.
    /// </summary>
    void RefreshToolBoxNumberWidgets()
    {
        toolboxNumber.text = config.m_toolNumber.ToString();

        if (config.m_toolNumber < 999)
        {
            toolboxBuy.enable = true;
            toolboxBuyCoins.text = config.toolPrice.ToString();
        }
        else
        {
            toolboxBuy.enable = false;
            if (toolboxBuyCoinIcon != null)
            {
                toolboxBuyCoinIcon.visible = false;
            }
            if (toolboxBuyCoins != null)
            {
                toolboxBuyCoins.visible = false;
            }
        }
    }

    /// <summary>
    /// Same pattern as armor, priced from toolStationPrice by the current slot count.
    /// </summary>
    void RefreshToolBoxStationWidgets()
    {
        if (config.m_toolSlots < 3)
        {
            toolboxStationUpgrade.enable = true;
            toolboxStationUpgradeCoins.text = config.toolStationPrice[config.m_toolSlots].ToString();
        }
        else
        {
            toolboxStationUpgrade.enable = false;
            if (toolboxStationUpgradeCoinIcon != null)
            {
                toolboxStationUpgradeCoinIcon.visible = false;
            }
            if (toolboxStationUpgradeCoins != null)
            {
                toolboxStationUpgradeCoins.visible = false;
            }
        }

        for (int i = 0; i < config.m_toolSlots; i++)
        {
            toolboxStationLevel[i].visible = true;
        }

    }

    /// <summary>
    /// After release, it widens the scroll range to end below the space gun block, hides the cover
    /// and refreshes the space gun's buy state, then shows the space gun panel. The topSecretPanel
    /// check keeps this from running again when the panel was built already released.
    /// </summary>
    void RefreshTopSecretWidgets()
    {
        if (config.m_topSecretUnlocked)
        {
            equipDragPanelMaxY = (equipDragPanelMaxY_SpaceGun + 0.7f * imgEquipBottomBG.height) * scaleX - Screen.height;
            if (topSecretPanel != null)
            {
                topSecretPanel.visible = false;
                equipBottomBG.localPosition = new Vector2(0.0f, equipDragPanelMaxY_SpaceGun);
                RefreshGunBuyWidgets(config.spaceGunType);
            }
            spaceGunPanel.visible = true;
        }
    }

    /// <summary>
    /// Guns above m_gunTypeUnlocked, except the space gun, get every button disabled and their
    /// price hidden. A gun that is unlocked but not bought can only be bought. A bought gun hides
    /// its price and has its three upgrade rows refreshed.
    /// </summary>
    void RefreshGunBuyWidgets(int gunType)
    {
        if (gunType > config.m_gunTypeUnlocked && gunType != config.spaceGunType)
        {
            gunBuy[gunType].enable = false;
            gunBulletDamageLevelUpgrade[gunType].enable = false;
            gunBulletSpeedLevelUpgrade[gunType].enable = false;
            gunCoolerLevelUpgrade[gunType].enable = false;
            if (gunCoinIcon[gunType] != null)
            {
                gunCoinIcon[gunType].visible = false;
            }
            if (gunPrice[gunType] != null)
            {
                gunPrice[gunType].visible = false;
            }
        }
        else
        {
            if (config.m_gunTypesBought[gunType] == 0)
            {
                gunBuy[gunType].enable = true;
                gunBulletDamageLevelUpgrade[gunType].enable = false;
                gunBulletSpeedLevelUpgrade[gunType].enable = false;
                gunCoolerLevelUpgrade[gunType].enable = false;
            }
            else
            {
                gunBuy[gunType].enable = false;
                if (gunCoinIcon[gunType] != null)
                {
                    gunCoinIcon[gunType].visible = false;
                }
                if (gunPrice[gunType] != null)
                {
                    gunPrice[gunType].visible = false;
                }

                RefreshGunBulletDamageWidgets(gunType);
                RefreshGunBulletSpeedWidgets(gunType);
                RefreshGunCoolerWidgets(gunType);
            }
        }
    }

    /// <summary>
    /// Prices come from a two-dimensional table indexed by gun and current level. The label exists
    /// whenever the level is below 3, because CreateGunPanel made it at that time.
    /// </summary>
    void RefreshGunBulletDamageWidgets(int gunType)
    {
        if (config.m_bulletDamageLevels[gunType] < 3)
        {
            gunBulletDamageLevelUpgrade[gunType].enable = true;
            gunBulletDamageLevelUpgradeCoins[gunType].text = config.bulletDamagePrice[gunType, config.m_bulletDamageLevels[gunType]].ToString();
        }
        else
        {
            gunBulletDamageLevelUpgrade[gunType].enable = false;
            if (gunBulletDamageLevelUpgradeCoinIcon[gunType] != null)
            {
                gunBulletDamageLevelUpgradeCoinIcon[gunType].visible = false;
            }
            if (gunBulletDamageLevelUpgradeCoins[gunType] != null)
            {
                gunBulletDamageLevelUpgradeCoins[gunType].visible = false;
            }
        }

        for (int i = 0; i < config.m_bulletDamageLevels[gunType]; i++)
        {
            gunBulletDamageLevel[gunType][i].visible = true;
        }
    }

    /// <summary>
    /// Same pattern for bullet speed, from bulletSpeedPrice[gun, level].
    /// </summary>
    void RefreshGunBulletSpeedWidgets(int gunType)
    {
        if (config.m_bulletSpeedLevels[gunType] < 3)
        {
            gunBulletSpeedLevelUpgrade[gunType].enable = true;
            gunBulletSpeedLevelUpgradeCoins[gunType].text = config.bulletSpeedPrice[gunType, config.m_bulletSpeedLevels[gunType]].ToString();
        }
        else
        {
            gunBulletSpeedLevelUpgrade[gunType].enable = false;
            if (gunBulletSpeedLevelUpgradeCoinIcon[gunType] != null)
            {
                gunBulletSpeedLevelUpgradeCoinIcon[gunType].visible = false;
            }
            if (gunBulletSpeedLevelUpgradeCoins[gunType] != null)
            {
                gunBulletSpeedLevelUpgradeCoins[gunType].visible = false;
            }
        }

        for (int i = 0; i < config.m_bulletSpeedLevels[gunType]; i++)
        {
            gunBulletSpeedLevel[gunType][i].visible = true;
        }

    }

    /// <summary>
    /// Same pattern for the cooler or charger, from gunCoolerPrice[gun, level].
    /// </summary>
    void RefreshGunCoolerWidgets(int gunType)
    {
        if (config.m_gunBarrelCoolerLevels[gunType] < 3)
        {
            gunCoolerLevelUpgrade[gunType].enable = true;
            gunCoolerLevelUpgradeCoins[gunType].text = config.gunCoolerPrice[gunType, config.m_gunBarrelCoolerLevels[gunType]].ToString();
        }
        else
        {
            gunCoolerLevelUpgrade[gunType].enable = false;
            if (gunCoolerLevelUpgradeCoinIcon[gunType] != null)
            {
                gunCoolerLevelUpgradeCoinIcon[gunType].visible = false;
            }
            if (gunCoolerLevelUpgradeCoins[gunType] != null)
            {
                gunCoolerLevelUpgradeCoins[gunType].visible = false;
            }
        }

        for (int i = 0; i < config.m_gunBarrelCoolerLevels[gunType]; i++)
        {
            gunCoolerLevel[gunType][i].visible = true;
        }
    }

    /// <summary>
    /// Purchases may change how many items can be upgraded, so the badge is recounted each time the
    /// panel closes. Gamepad focus returns to the mission view.
    /// </summary>
    void HideEquipPanel()
    {
        equipPanel.visible = false;

        int numUpgradeableItems = config.GetUpgradeableItems();
        if (numUpgradeableItems > 0)
        {
            upgradeableItems.text = numUpgradeableItems.ToString();
            upgradeableItemPanel.visible = true;
        }
        else
        {
            upgradeableItemPanel.visible = false;
        }

        isGamePadEquipUpdate = false;
        isGamePadMissionUpdate = true;
    }

    /// <summary>
    /// Only flags the load; Update loads the level on its next idle frame, so the panel gets drawn
    /// first.
    /// </summary>
    void ShowLoadingPanel()
    {
        KWPopupPanel loadingPanel = config.GetLoadingPanel();
        loadingPanel.localPosition = new Vector2(Screen.width / 2, 0.75f * Screen.height);
        gui2D.AddWidget(loadingPanel, 200);

        loadingNewScene = true;
    }

    /// <summary>
    /// Plays the click sound, then matches the widget by reference.
    /// </summary>
    void CallBack(KWWidget widget)
    {
        if (config.soundOn)
        {
            buttonSound.Play();
        }

        if (btnAchieve == widget)
        {
            MySocial.GetInstance().ShowAchievementsUI();
        }
        else if (btnLeader == widget)
        {
            MySocial.GetInstance().ShowLeaderboardUI();
        }
        else if (btnMenu == widget)
        {
            // Saves, unloads the equip and store widgets, then starts closing the doors toward the
            // "Start" level.
            config.SaveConfig();
            UnloadEquipStoreImages();

            doorClosing = true;
            nextSceneIsPlay = false;

            isGamePadMissionUpdate = false;
            // Gamepad focus is handed to the main menu through its static flag.
            GuiMainMenu.isGamePadMainMenuUpdate = true;
        }
        else if (btnEquip == widget)
        {
            ShowEquipPanel();

            isGamePadMissionUpdate = false;
            isGamePadEquipUpdate = true;
        }
        else if (btnStart == widget)
        {
            // The centre button and a tap on the wall share the same start logic.
            TryStartCurSelect();
        }
    }
    /// <summary>
    /// A locked select opens the matching notice. The select is passed unchanged, which works
    /// because locked selects lie in the range where select and mission or scene numbers are equal.
    /// The top-secret placeholder offers release. Otherwise the converted index is stored, saved,
    /// and the doors close toward "Play".
    /// </summary>
    void TryStartCurSelect()
    {

        if (IsLocked(curSelect))
        {
            if (config.endlessMode)
            {
                ShowLockedScenePanel(curSelect);
            }
            else
            {
                ShowLockedMissionPanel(curSelect);
            }
        }
        else if (IsTopSecret(curSelect))
        {
            ShowLockedTopSecretPanel();
        }
        else
        {
            isGamePadMissionUpdate = false;
            if (config.endlessMode)
            {
                // The select is converted to a real scene number, so space entries after the
                // locked slots map past spaceSceneStartIndex.
                config.m_scene = GetSceneFromSelect(curSelect);
            }
            else
            {
                config.m_level = GetMissionFromSelect(curSelect);
            }
            config.SaveConfig();
            UnloadEquipStoreImages();

            doorClosing = true;
            nextSceneIsPlay = true;

            if (Application.platform == RuntimePlatform.IPhonePlayer &&
                Application.systemLanguage == SystemLanguage.Chinese)
            {
                KWAdwo.HideFullScreen();
            }
        }
    }

    /// <summary>
    /// Back and Store always act. Every other button ignores the one release that ends a drag. Each
    /// Config call returns false when coins are short, and that opens the coin prompt. Any outcome
    /// ends with the coin label refreshed and a save.
    /// </summary>
    void EquipCallBack(KWWidget widget)
    {
        if (equipBack == widget)
        {
            if (config.soundOn)
            {
                buttonSound.Play();
            }

            HideEquipPanel();

            return;
        }
        if (equipBuyCoin == widget)
        {
            if (config.soundOn)
            {
                buttonSound.Play();
            }

            ShowStorePanel();

            return;
        }


        // The flag is cleared here, so only the first release after a drag is swallowed.
        if (equipDragPanelMoved)
        {
            equipDragPanelMoved = false;
            return;
        }
        if (config.soundOn)
        {
            buttonSound.Play();
        }


        if (armorLevelUpgrade == widget)
        {
            if (config.UpgradeArmorLevel())
            {
                RefreshArmorLevelWidgets();
            }
            else
            {
                ShowCoinNotEnoughPanel();
            }
        }
        else if (missileLoadingTimeLevelUpgrade == widget)
        {
            if (config.UpgradeMissileLoadLevel())
            {
                RefreshMissileLoadingTimeWidgets();
            }
            else
            {
                ShowCoinNotEnoughPanel();
            }
        }
        else if (missileStationLevelUpgrade == widget)
        {
            if (config.UpgradeMissileSlots())
            {
                RefreshMissileStationWidgets();
            }
            else
            {
                ShowCoinNotEnoughPanel();
            }
        }
        else if (toolboxBuy == widget)
        {
            if (config.BuyOneToolBox())
            {
                RefreshToolBoxNumberWidgets();
            }
            else
            {
                ShowCoinNotEnoughPanel();
            }
        }
        else if (toolboxStationUpgrade == widget)
        {
            if (config.UpgradeToolSlots())
            {
                RefreshToolBoxStationWidgets();
            }
            else
            {
                ShowCoinNotEnoughPanel();
            }
        }
        else if (topSecretUnlock == widget)
        {
            // Config performs the purchase; the local ReleaseTopSecret then rebuilds the wall list
            // and the refresh shows the space gun block.
            if (config.ReleaseTopSecret())
            {
                ReleaseTopSecret();
                RefreshTopSecretWidgets();
                if (mogaEquipUI != null)
                {
                    mogaEquipUI.isOpenTopSecret = true;
                    for (int i = 0; i < 4; i++)
                    {
                        mogaEquipUI.MoveFrame(MOGAMove.Up);
                    }
                }
            }
            else
            {
                ShowCoinNotEnoughPanel();
            }
        }
        else if (doubleBountyBuy == widget)
        {
            if (config.BuyDoubleBounty())
            {
                doubleBountyBuy.enable = false;
            }
            else
            {
                ShowCoinNotEnoughPanel();
            }
        }
        else
        {
            // Per-gun buttons are matched by reference. The loop stops at the first match.
            for (int i = 0; i < config.maxGunTypes; i++)
            {
                if (gunBuy[i] == widget)
                {
                    if (config.BuyGun(i))
                    {
                        RefreshGunBuyWidgets(i);
                    }
                    else
                    {
                        ShowCoinNotEnoughPanel();
                    }
                    break;
                }
                if (gunBulletDamageLevelUpgrade[i] == widget)
                {
                    if (config.UpgradeBulletDamageLevel(i))
                    {
                        RefreshGunBulletDamageWidgets(i);
                    }
                    else
                    {
                        ShowCoinNotEnoughPanel();
                    }
                    break;
                }
                if (gunCoolerLevelUpgrade[i] == widget)
                {
                    if (config.UpgradeGunCoolerLevel(i))
                    {
                        RefreshGunCoolerWidgets(i);
                    }
                    else
                    {
                        ShowCoinNotEnoughPanel();
                    }
                    break;
                }
                if (gunBulletSpeedLevelUpgrade[i] == widget)
                {
                    if (config.UpgradeBulletSpeedLevel(i))
                    {
                        RefreshGunBulletSpeedWidgets(i);
                    }
                    else
                    {
                        ShowCoinNotEnoughPanel();
                    }
                    break;
                }
            }
            // After any per-gun action, each of guns 0-3 is checked for all three upgrades at
            // level 3. An achievement already marked in m_achievementAchieved is skipped.
            if (config.m_achievementAchieved[(int)MyAchievement.FullUpgradeGun1] != 1 &&
                config.m_bulletDamageLevels[0] == 3 &&
                config.m_bulletSpeedLevels[0] == 3 &&
                config.m_gunBarrelCoolerLevels[0] == 3)
            {
                MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.FullUpgradeGun1);
                ShowAchievementPanel(MyAchievement.FullUpgradeGun1);
            }
            if (config.m_achievementAchieved[(int)MyAchievement.FullUpgradeGun2] != 1 &&
                config.m_bulletDamageLevels[1] == 3 &&
                config.m_bulletSpeedLevels[1] == 3 &&
                config.m_gunBarrelCoolerLevels[1] == 3)
            {
                MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.FullUpgradeGun2);
                ShowAchievementPanel(MyAchievement.FullUpgradeGun2);
            }
            if (config.m_achievementAchieved[(int)MyAchievement.FullUpgradeGun3] != 1 &&
                config.m_bulletDamageLevels[2] == 3 &&
                config.m_bulletSpeedLevels[2] == 3 &&
                config.m_gunBarrelCoolerLevels[2] == 3)
            {
                MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.FullUpgradeGun3);
                ShowAchievementPanel(MyAchievement.FullUpgradeGun3);
            }
            if (config.m_achievementAchieved[(int)MyAchievement.FullUpgradeGun4] != 1 &&
                config.m_bulletDamageLevels[3] == 3 &&
                config.m_bulletSpeedLevels[3] == 3 &&
                config.m_gunBarrelCoolerLevels[3] == 3)
            {
                MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.FullUpgradeGun4);
                ShowAchievementPanel(MyAchievement.FullUpgradeGun4);
            }
        }
        equipTotalCoins.text = config.m_coins.ToString();
        config.SaveConfig();
    }

    /// <summary>
    /// Config builds the notice panel; it is added to the equip panel at zOrder 300, and Update
    /// advances it through config.UpdateAchievementPanel.
    /// </summary>
    void ShowAchievementPanel(MyAchievement achieve)
    {
        KWPanel panel = config.GetAchievementPanel(achieve, fontWhite);
        if (panel != null)
        {
            equipPanel.AddWidget(panel, 300);
        }
    }

    /// <summary>
    /// Built once and then reused until UnloadEquipStoreImages clears it. It reuses textures from
    /// LoadEquipImages, which works because the store opens only from the equip panel or from the
    /// coin prompt that the equip panel raises.
    /// </summary>
    void ShowStorePanel()
    {
        if (storePanel == null)
        {
            storePanel = new KWPopupPanel();

            gui2D.AddWidget(storePanel, 2);

            KWSprite storeLeftBoard = new KWSprite(imgEquipLeftBoard);
            storeLeftBoard.localPosition = new Vector2(0.0f, 0.0f);
            storeLeftBoard.localScaleX = scaleX * 1.25f;
            storeLeftBoard.localScaleY = scaleY * 1.25f;
            storePanel.AddWidget(storeLeftBoard, 1);

            KWSprite storeRightBoard = new KWSprite(imgEquipLeftBoard);
            storeRightBoard.localPosition = new Vector2(Screen.width, 0.0f);
            storeRightBoard.localScaleX = -scaleX * 1.25f;
            storeRightBoard.localScaleY = scaleY * 1.25f;
            storePanel.AddWidget(storeRightBoard, 1);


            KWPanel storeCoinsPanel = new KWPanel();
            storeCoinsPanel.localPosition = new Vector2(Screen.width, 0.0f);
            storeCoinsPanel.localScaleX = scale;
            storeCoinsPanel.localScaleY = scale;
            storePanel.AddWidget(storeCoinsPanel, 5);

            KWSprite storeCoinsBoard = new KWSprite(imgEquipCoinsBoard);
            storeCoinsBoard.SetAnchorInRatio(new Vector2(1.0f, 0.0f));
            storeCoinsBoard.localPosition = new Vector2(40.0f, 0.0f);
            storeCoinsPanel.AddWidget(storeCoinsBoard, 1);

            storeTotalCoins = new KWLabel(180, 45, fontWhite, true);
            storeTotalCoins.localPosition = new Vector2(-196.0f, 15.0f);
            storeTotalCoins.alignment = TextAlignment.Right;

            storeCoinsPanel.AddWidget(storeTotalCoins, 2);

            btnStoreFreeCoins = new KWButton(imgStoreFreeCoins1, imgStoreFreeCoins2);
            btnStoreFreeCoins.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            btnStoreFreeCoins.localPosition = new Vector2(-96.0f, 72.0f);
            btnStoreFreeCoins.action = FreeCoinsCallback;

            KWPanel storeBottomPanel = new KWPanel();
            storeBottomPanel.localPosition = new Vector2(Screen.width / 2, Screen.height);
            storeBottomPanel.localScaleX = 0.8f * scale;
            storeBottomPanel.localScaleY = 0.8f * scale;
            storePanel.AddWidget(storeBottomPanel, 3);

            KWSprite buttonBoardSprite = new KWSprite(imgEquipButtonBoard);
            buttonBoardSprite.SetAnchorInRatio(new Vector2(0.5f, 1.0f));
            buttonBoardSprite.localPosition = new Vector2(0.0f, 0.0f);
            storeBottomPanel.AddWidget(buttonBoardSprite, 1);
            storeBtnBack = new KWButton(imgEquipBtnBack1, imgEquipBtnBack2);
            storeBtnBack.MakeCenterAsAnchor();
            storeBtnBack.localPosition = new Vector2(0.0f, -70.0f);
            storeBtnBack.action = StoreCallBack;
            storeBottomPanel.AddWidget(storeBtnBack, 2);


            storeDragPanelY = 0.0f;
            storeDragPanel = new KWPanel();
            storeDragPanel.localPosition = new Vector2(Screen.width / 2, 0.0f);
            storeDragPanel.localScaleX = scaleX;
            storeDragPanel.localScaleY = scaleX;
            storePanel.AddWidget(storeDragPanel, 2);


            KWSprite storeBG1 = new KWSprite(imgStoreBG1);
            storeBG1.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            storeDragPanel.AddWidget(storeBG1, 1);



            // One row per coin package, but rows 0 and 1 are hidden, and the y offset uses (i -
            // 2), so row 2 sits directly under the header. Example: 7 packages give five visible
            // rows, 2 to 6, which matches the five gamepad frames and the +2 offset in
            // GamePadStoreUpdate.
            storeBtnBuy = new KWButton[config.coinPrice.Length];
            for (int i = 0; i < storeBtnBuy.Length; i++)
            {
                KWSprite storeBG2 = new KWSprite(imgStoreBG2);
                storeBG2.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
                storeBG2.localPosition = new Vector2(0.0f, imgStoreBG1.height + ((float)(i - 2) * imgStoreBG2.height));
                storeDragPanel.AddWidget(storeBG2, 1);

                storeBtnBuy[i] = new KWButton(imgStoreBtnBuy1, imgStoreBtnBuy2);
                storeBtnBuy[i].localPosition = new Vector2(191.0f, imgStoreBG1.height + ((float)(i - 2) * imgStoreBG2.height) + 19.0f);
                storeBtnBuy[i].action = StoreCallBack;
                storeDragPanel.AddWidget(storeBtnBuy[i], 2);


                KWLabel tempLabel = new KWLabel(280, 45, fontWhite, true);
                tempLabel.localPosition = new Vector2(-210.0f, imgStoreBG1.height + ((float)(i - 2) * imgStoreBG2.height) + 12.0f);
                tempLabel.localScaleX = 0.7f;
                tempLabel.localScaleY = 0.7f;
                storeDragPanel.AddWidget(tempLabel, 2);
                tempLabel.text = config.coinPrice[i].m_packageName;

                KWLabel tempPriceLabel = new KWLabel(600, 45, fontWhite, true);

                tempPriceLabel.localPosition = new Vector2(-210.0f, imgStoreBG1.height + ((float)(i - 2) * imgStoreBG2.height) + 45.0f);
                tempPriceLabel.localScaleX = 0.5f;
                tempPriceLabel.localScaleY = 0.5f;
                storeDragPanel.AddWidget(tempPriceLabel, 2);
                tempPriceLabel.text = "This package cost " + config.coinPrice[i].m_priceUSD + " USD.";

                if (i < 2)
                {
                    storeBG2.visible = false;
                    storeBtnBuy[i].visible = false;
                    tempLabel.visible = false;
                    tempPriceLabel.visible = false;

                }
            }

            KWSprite storeBG3 = new KWSprite(imgStoreBG3);
            storeBG3.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
            storeBG3.localScaleX = 1.584f;
            storeBG3.localScaleY = 1.584f;
            storeBG3.localPosition = new Vector2(0.0f, imgStoreBG1.height + ((float)(storeBtnBuy.Length - 2) * imgStoreBG2.height));
            storeDragPanel.AddWidget(storeBG3, 1);

            // Scroll range in pixels: the header, the visible rows and 1.4 footer heights, scaled
            // by scaleX, minus the screen height.
            storeDragPanelMaxY = (imgStoreBG1.height + ((float)(storeBtnBuy.Length - 2) * imgStoreBG2.height) + imgStoreBG3.height * 1.4f) * scaleX - Screen.height;


            GenerateStoreFrame();
        }
        storePanel.visible = true;
        storeTotalCoins.text = config.m_coins.ToString();

        // The store takes gamepad focus away from the equip view.
        isGamePadEquipUpdate = false;
        isGamePadStoreUpdate = true;

    }

    /// <summary>
    /// Writes both coin labels and saves. It dereferences both labels, so the equip and store
    /// panels must have been built.
    /// </summary>
    public void RefreshTotalCoins()
    {
        equipTotalCoins.text = config.m_coins.ToString();
        storeTotalCoins.text = config.m_coins.ToString();
        config.SaveConfig();
    }

    /// <summary>
    /// Back hides the store and hands focus to the equip view. A buy press shows the spinner before
    /// the purchase request; Update hides the spinner once config reports a result.
    /// </summary>
    void StoreCallBack(KWWidget widget)
    {
        if (config.soundOn)
        {
            buttonSound.Play();
        }

        if (storeBtnBack == widget)
        {
            equipDragPanelAutoMoving = false;
            storePanel.visible = false;

            isGamePadStoreUpdate = false;
            isGamePadEquipUpdate = true;
        }

        if (equipDragPanelMoved)
        {
            equipDragPanelMoved = false;
            return;
        }

        // The buy button index equals the coinPrice index that is purchased.
        for (int i = 0; i < storeBtnBuy.Length; i++)
        {
            if (storeBtnBuy[i] == widget)
            {
                ShowBuyWaitingPanel();
                config.BuyCoinPackage(i);
                break;
            }
        }
        storeTotalCoins.text = config.m_coins.ToString();
    }

    void OnGUI()
    {
        // All 2D widgets are drawn here; Update only changes their state.
        gui2D.Draw();
    }


    /// <summary>
    /// Escape on Android closes the store first, then the equip panel, and otherwise leaves toward
    /// "Start". Update calls this only while no door moves.
    /// </summary>
    void AndroidBackButtonCheck()
    {
        if (Application.platform == RuntimePlatform.Android &&
            Input.GetKeyDown(KeyCode.Escape))
        {
            if (storePanel != null && storePanel.visible)
            {
                equipDragPanelAutoMoving = false;
                storePanel.visible = false;
            }
            else if (equipPanel != null && equipPanel.visible)
            {
                HideEquipPanel();
            }
            else
            {
                config.SaveConfig();
                UnloadEquipStoreImages();

                doorClosing = true;
                nextSceneIsPlay = false;
            }
        }
    }

    void Update()
    {
        // The mission and equip gamepad handlers are exclusive; the store handler runs
        // independently of both.
        if (isGamePadMissionUpdate)
        {
            GamePadMissionUpdate();
            GamePadRotateWarRoomUpdate();
        }
        else if (isGamePadEquipUpdate)
        {
            GamePadEquipUpdate();
            GamePadEquipHintUpdate();
        }
        if (isGamePadStoreUpdate)
        {
            GamePadStoreUpdate();

        }

        // Runs on the first frame and whenever the resolution changes. It rescales and re-anchors
        // the four HUD panels: the top-left corner, top centre, top-right corner and bottom
        // centre.
        if (Screen.width != screenWidth || Screen.height != screenHeight)
        {
            scaleX = Screen.width / 960.0f;
            scaleY = Screen.height / 640.0f;
            scale = Mathf.Min(scaleX, scaleY);

            topLeftPanel.localScaleX = 0.8f * scale;
            topLeftPanel.localScaleY = 0.8f * scale;

            topPanel.localPosition = new Vector2(Screen.width / 2, 0.0f);
            topPanel.localScaleX = scale;
            topPanel.localScaleY = scale;

            topRightPanel.localPosition = new Vector2(Screen.width, 0.0f);
            topRightPanel.localScaleX = 0.95f * scale;
            topRightPanel.localScaleY = 0.95f * scale;

            bottomPanel.localPosition = new Vector2(Screen.width / 2, Screen.height);
            bottomPanel.localScaleX = 0.8f * scale;
            bottomPanel.localScaleY = 0.8f * scale;

            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
        gui2D.Update();
        config.UpdateAchievementPanel(Time.deltaTime);

        // The spinner turns 45 degrees every 0.15 seconds until config reports a purchase result.
        if (storeBuyWaitingPanel != null && storeBuyWaitingPanel.visible == true)
        {
            if (config.iapBuyResultReceived == true)
            {
                storeBuyWaitingPanel.visible = false;
            }
            else
            {
                if (Time.time - lastBuyWaitingTime > 0.15f)
                {
                    lastBuyWaitingTime = Time.time;
                    storeBuyWaitingIcon.localRotation += 45.0f;
                }
            }
        }

        // Doors wait doorOpenDelay, then slide apart at doorMoveSpeed. They snap to
        // ±doorMoveLength on the frame that would pass it, and then the door panel is hidden.
        if (doorOpening)
        {
            doorOpeningTime += Time.deltaTime;
            if (doorOpeningTime > doorOpenDelay)
            {
                if (config.soundOn && !doorOpenSound.isPlaying)
                {
                    doorOpenSound.Play();
                }

                if (doorLeft.localPosition.x - doorMoveSpeed * Time.deltaTime < -doorMoveLength)
                {
                    doorLeft.localPosition = new Vector2(-doorMoveLength, doorLeft.localPosition.y);
                    doorRight.localPosition = new Vector2(1024.0f + doorMoveLength, doorRight.localPosition.y);
                    doorOpening = false;
                    doorPanel.visible = false;
                    if (doorOpenSound.isPlaying)
                    {
                        doorOpenSound.Stop();
                    }
                }
                else
                {
                    doorLeft.localPosition = new Vector2(doorLeft.localPosition.x - doorMoveSpeed * Time.deltaTime,
                        doorLeft.localPosition.y);
                    doorRight.localPosition = new Vector2(doorRight.localPosition.x + doorMoveSpeed * Time.deltaTime,
                        doorRight.localPosition.y);
                }
            }
        }
        else if (doorClosing)
        {
            // The door panel is shown again and the doors slide back together, snapping shut at x
            // 0 and 1024.
            if (config.soundOn && !doorOpenSound.isPlaying)
            {
                doorOpenSound.Play();
            }
            doorPanel.visible = true;
            if (doorLeft.localPosition.x + doorMoveSpeed * Time.deltaTime > 0.0f)
            {
                doorLeft.localPosition = new Vector2(0.0f, doorLeft.localPosition.y);
                doorRight.localPosition = new Vector2(1024.0f, doorRight.localPosition.y);
                doorClosing = false;
                if (doorOpenSound.isPlaying)
                {
                    doorOpenSound.Stop();
                }
                // ShowLoadingPanel flags the load and PreUnloadResource destroys the wall. The
                // next frame takes the idle branch, where the load check comes first and returns
                // before any wall code runs.
                ShowLoadingPanel();
                PreUnloadResource();
            }
            else
            {
                doorLeft.localPosition = new Vector2(doorLeft.localPosition.x + doorMoveSpeed * Time.deltaTime,
                    doorLeft.localPosition.y);
                doorRight.localPosition = new Vector2(doorRight.localPosition.x - doorMoveSpeed * Time.deltaTime,
                    doorRight.localPosition.y);
            }
        }
        else
        {
            AndroidBackButtonCheck();

            // Refreshes all three coin labels only when the amount has changed since the last
            // refresh.
            if (totalCoins != config.m_coins)
            {
                coinsNumber.text = config.m_coins.ToString();
                if (equipTotalCoins != null)
                {
                    equipTotalCoins.text = config.m_coins.ToString();
                }
                if (storeTotalCoins != null)
                {
                    storeTotalCoins.text = config.m_coins.ToString();
                }
                totalCoins = config.m_coins;
            }
            if (loadingNewScene)
            {
                if (nextSceneIsPlay)
                {
                    Application.LoadLevel("Play");
                }
                else
                {
                    Application.LoadLevel("Start");
                }
                return;
            }
            else if (lockedMissionPanel != null && lockedMissionPanel.visible == true)
            {
                // Open locked notices block all input below, including the wall and the panel
                // scrolling.
                return;
            }
            else if (lockedScenePanel != null && lockedScenePanel.visible == true)
            {
                return;
            }
            else if (lockedTopSecretPanel != null && lockedTopSecretPanel.visible == true)
            {
                return;
            }
            else if (gunSelectArrowPanel != null && gunSelectArrowPanel.visible == true)
            {
                // The arrow bobs at 60 units per second and flips direction near ±10. Example: at
                // y 9.5, a 0.01-second step reaches 10.1, which flips the direction and clamps to
                // 10.
                float tempY = gunSelectArrow.localPosition.y + 60.0f * Time.deltaTime * gunSelectArrowMoveDir;
                if (Mathf.Abs(tempY) >= 9.99)
                {
                    gunSelectArrowMoveDir *= -1;
                }
                tempY = Mathf.Clamp(tempY, -10.0f, 10.0f);
                gunSelectArrow.localPosition = new Vector2(0.0f, tempY);
            }

            bool equipPanelOpened = equipPanel != null && equipPanel.visible == true; ;
            bool storePanelOpened = storePanel != null && storePanel.visible == true;
            // Counts down to start + doubleBountyTime seconds. Once that is passed it resets the
            // bounty state and re-enables buying; otherwise it writes hours, minutes and seconds
            // from the remaining span.
            if (equipPanelOpened && config.doubleBountyStarted)
            {
                System.DateTime doubleBountyEndTime = config.m_doubleBountyStartTime.AddSeconds(config.doubleBountyTime);
                if (System.DateTime.Now.CompareTo(doubleBountyEndTime) > 0)
                {
                    config.doubleBountyStarted = false;
                    config.m_doubleBountyStartTime = System.DateTime.MinValue;
                    doubleBountyTime.text = "00:00:00";
                    doubleBountyBuy.enable = true;
                }
                else
                {
                    System.TimeSpan ts = doubleBountyEndTime.Subtract(System.DateTime.Now);
                    doubleBountyTime.text =
                        ts.Hours.ToString("D2") + ":" +
                        ts.Minutes.ToString("D2") + ":" +
                        ts.Seconds.ToString("D2");
                }
            }

            // While a help bubble is open, any new touch closes it and cancels dragging, and
            // nothing else takes input that frame.
            if (helpPanel != null)
            {
                if (KWGui2D.touchCount > 0)
                {
                    foreach (KWTouch touch in KWGui2D.touches)
                    {
                        if (touch.phase == TouchPhase.Began)
                        {
                            HideHelpPanel();

                            equipPanelDragging = false;
                        }
                    }
                }
            }
            else if (equipPanelOpened || storePanelOpened)
            {
                if (KWGui2D.touchCount > 0)
                {
                    if (equipPanelDragging)
                    {
                        foreach (KWTouch touch in KWGui2D.touches)
                        {
                            if (touch.fingerId == equipPanelDraggingFingerId)
                            {
                                if (touch.phase == TouchPhase.Moved ||
                                    touch.phase == TouchPhase.Ended)
                                {
                                    // Finger movement in pixels since the drag began, divided by
                                    // the parent's world scale to get local units and added to the
                                    // resting y.
                                    float tempY = touch.position.y - equipDragPanelTouchBeginY;
                                    float finalY;
                                    if (storePanelOpened)
                                    {
                                        finalY = Mathf.Clamp(storeDragPanelY + tempY / storePanel.worldScaleY, -storeDragPanelMaxY, 0.0f);
                                        storeDragPanel.localPosition = new Vector2(Screen.width / 2, finalY);
                                    }
                                    else
                                    {
                                        finalY = Mathf.Clamp(equipDragPanelY + tempY / equipPanel.worldScaleY, -equipDragPanelMaxY, 0.0f);
                                        equipDragPanel.localPosition = new Vector2(Screen.width / 2, finalY);
                                    }

                                    // On release the clamped position becomes the new resting y,
                                    // and the speed is measured if at least three samples exist.
                                    if (touch.phase == TouchPhase.Ended)
                                    {
                                        equipPanelDragging = false;
                                        if (storePanelOpened)
                                        {
                                            storeDragPanelY = finalY;
                                        }
                                        else
                                        {
                                            equipDragPanelY = finalY;
                                        }

                                        // Speed compares the finger with the oldest of the last
                                        // three samples, treating them as one frame apart.
                                        // Example: 90 pixels over 3 frames of 1/60 s gives 1800
                                        // pixels per second, which coasts on a 640-pixel-high
                                        // screen because it is above 320.
                                        if (equipDragPanelTouchPoints >= equipDragPanelTouchY.Length)
                                        {
                                            float totalTouchY = touch.position.y - equipDragPanelTouchY[equipDragPanelTouchPoints % equipDragPanelTouchY.Length];
                                            float totalTime = Time.deltaTime * equipDragPanelTouchY.Length;
                                            equipDragPanelMoveSpeed = totalTouchY / totalTime;
                                            if (Mathf.Abs(equipDragPanelMoveSpeed) > (Screen.height / 2))
                                            {
                                                equipDragPanelAutoMoving = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Movement beyond the limit marks the touch as a drag and
                                        // records a sample in the ring slot given by the sample
                                        // count modulo 3.
                                        if (Mathf.Abs(tempY) > equipDragPanelMoveLimit)
                                        {
                                            equipDragPanelMoved = true;
                                            equipDragPanelTouchY[equipDragPanelTouchPoints % equipDragPanelTouchY.Length] = touch.position.y;
                                            equipDragPanelTouchPoints += 1;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // While touches are down but no drag runs, the drag flag is cleared so
                        // that buttons can act again.
                        equipDragPanelMoved = false;
                        if (storeBuyWaitingPanel == null ||
                            storeBuyWaitingPanel.visible == false)
                        {
                            foreach (KWTouch touch in KWGui2D.touches)
                            {
                                // A new touch starts a drag only below 0.85 of the screen height
                                // and only while the purchase spinner is not showing. It resets
                                // the samples and stops any coasting.
                                if (touch.phase == TouchPhase.Began &&
                                    touch.position.y < 0.85f * Screen.height)
                                {
                                    equipPanelDragging = true;
                                    equipPanelDraggingFingerId = touch.fingerId;
                                    equipDragPanelTouchBeginY = touch.position.y;
                                    equipDragPanelTouchY[0] = touch.position.y;
                                    equipDragPanelTouchPoints = 1;
                                    equipDragPanelAutoMoving = false;
                                    equipDragPanelMoveSpeed = 0.0f;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no touches down, coasting continues while the speed stays above a fifth
                    // of the screen height per second.
                    if (equipDragPanelAutoMoving)
                    {
                        if (Mathf.Abs(equipDragPanelMoveSpeed) > (Screen.height / 5))
                        {
                            if (storePanelOpened)
                            {
                                storeDragPanelY = Mathf.Clamp(storeDragPanelY + Time.deltaTime * equipDragPanelMoveSpeed / storePanel.worldScaleY, -storeDragPanelMaxY, 0.0f);
                                storeDragPanel.localPosition = new Vector2(Screen.width / 2, storeDragPanelY);
                            }
                            else
                            {
                                equipDragPanelY = Mathf.Clamp(equipDragPanelY + Time.deltaTime * equipDragPanelMoveSpeed / equipPanel.worldScaleY, -equipDragPanelMaxY, 0.0f);
                                equipDragPanel.localPosition = new Vector2(Screen.width / 2, equipDragPanelY);
                            }
                            // Losing the fraction Time.deltaTime of the speed each frame makes it
                            // decay roughly exponentially, to about 37% after one second.
                            equipDragPanelMoveSpeed -= Time.deltaTime * equipDragPanelMoveSpeed;
                        }
                        else
                        {
                            equipDragPanelAutoMoving = false;
                            equipDragPanelMoveSpeed = 0.0f;
                        }
                    }
                }
            }
            else
            {
                // While the gun list animates, wall and touch input are skipped.
                if (gunSelectPanelOpening)
                {
                    OpenGunSelectPanel();
                }
                else if (gunSelectPanelClosing)
                {
                    CloseGunSelectPanel();
                }
                else if (KWGui2D.touchCount > 0)
                {
                    if (gunSelectPanelOpened)
                    {
                        // With the list open, the first touch that begins chooses a gun if it
                        // lands on a visible panel, and closes the list either way.
                        foreach (KWTouch touch in KWGui2D.touches)
                        {
                            if (touch.phase == TouchPhase.Began)
                            {

                                // zOrders are restored to the index order before the hit test.
                                for (int i = 1; i < config.maxGunTypes; i++)
                                {
                                    if (i == config.spaceGunType)
                                    {
                                        continue;
                                    }
                                    gunSelPanel[i].zOrder = i;
                                }

                                for (int i = 0; i < config.maxGunTypes; i++)
                                {
                                    if (i == config.spaceGunType)
                                    {
                                        continue;
                                    }
                                    if (gunSelPanel[i].visible &&
                                        gunSelBG[i].TouchPointInRect(touch.position))
                                    {
                                        if (config.m_gunType != i)
                                        {
                                            gunSelIcon[config.m_gunType].SetImage(imgGunIcon1[config.m_gunType]);
                                            config.m_gunType = i;
                                            gunSelIcon[config.m_gunType].SetImage(imgGunIcon2[config.m_gunType]);

                                            config.SaveConfig();
                                        }
                                        break;
                                    }
                                }
                                // The chosen, or unchanged, gun is raised again so it shows on top
                                // once the panels stack.
                                gunSelPanel[config.m_gunType].zOrder = config.maxGunTypes;

                                gunSelectPanelClosing = true;
                                if (config.soundOn)
                                {
                                    gunSelPanelOpenSound.Play();
                                }
                            }
                            break;
                        }
                    }
                    else
                    {
                        if (wallMoving)
                        {
                            foreach (KWTouch touch in KWGui2D.touches)
                            {
                                // Samples older than speedDetectTime are dropped before each touch
                                // is examined.
                                while (touchMoveList.Count > 0 && (Time.time - ((TouchPoint)touchMoveList[0]).time) > speedDetectTime)
                                {
                                    touchMoveList.RemoveAt(0);
                                }
                                if (touch.fingerId == moveWallFingerId)
                                {
                                    if (touch.phase == TouchPhase.Moved)
                                    {

                                        // Horizontal finger movement turns the wall in proportion
                                        // to the screen width. The face and selection follow the
                                        // nearest 60-degree step.
                                        curRotation += rotationRatio * touch.deltaPosition.x / Screen.width;
                                        curSide = ((Mathf.RoundToInt(-curRotation / 60.0f)) + 1) % 6;
                                        if (curSide < 0)
                                        {
                                            curSide += 6;
                                        }
                                        // The C# modulo can be negative, so maxSelect is added
                                        // back. Example: a rotation of +70 rounds to step -1,
                                        // giving select maxSelect - 1 and side 0.
                                        curSelect = (Mathf.RoundToInt(-curRotation / 60.0f)) % maxSelect;
                                        while (curSelect < 0)
                                        {
                                            curSelect += maxSelect;
                                        }

                                        TouchPoint tempPoint = new TouchPoint();
                                        tempPoint.pos = new Vector2(touch.position.x, touch.position.y);
                                        tempPoint.time = Time.time;
                                        touchMoveList.Add(tempPoint);
                                        if (playButtonCheckStarted)
                                        {
                                            if (Mathf.Abs(touch.position.x - moveWallTouchBeginPos.x) > 5.0f ||
                                                Mathf.Abs(touch.position.y - moveWallTouchBeginPos.y) > 5.0f)
                                            {
                                                playButtonCheckStarted = false;
                                            }
                                        }

                                    }
                                    else if (touch.phase == TouchPhase.Ended)
                                    {
                                        // A release that never left the 5-pixel radius acts as a
                                        // tap and starts the current selection.
                                        if (playButtonCheckStarted)
                                        {
                                            playButtonCheckStarted = false;
                                            TryStartCurSelect();
                                        }
                                        else
                                        {
                                            curRotation += rotationRatio * touch.deltaPosition.x / Screen.width;
                                            curSide = ((Mathf.RoundToInt(-curRotation / 60.0f)) + 1) % 6;
                                            if (curSide < 0)
                                            {
                                                curSide += 6;
                                            }
                                            curSelect = (Mathf.RoundToInt(-curRotation / 60.0f)) % maxSelect;
                                            while (curSelect < 0)
                                            {
                                                curSelect += maxSelect;
                                            }

                                            // The fling speed in degrees per second comes from the
                                            // distance and time since the oldest sample still
                                            // kept. A gap under a millisecond gives zero speed.
                                            if (touchMoveList.Count > 0)
                                            {
                                                float totalMoveX = touch.position.x - ((TouchPoint)touchMoveList[0]).pos.x;
                                                float totalMoveTime = Time.time - ((TouchPoint)touchMoveList[0]).time;
                                                if (totalMoveTime > 0.001f)
                                                {
                                                    // Example: 320 pixels in 0.1 seconds on a
                                                    // 960-pixel-wide screen gives 60 degrees in 0.1
                                                    // seconds, which is 600 degrees per second.
                                                    curRotateSpeed = (rotationRatio * totalMoveX / Screen.width) / totalMoveTime;
                                                }
                                                else
                                                {
                                                    curRotateSpeed = 0.0f;
                                                }
                                            }
                                            else
                                            {
                                                curRotateSpeed = 0.0f;
                                            }
                                            // The target is the nearest multiple of 60 degrees, so
                                            // the wall settles exactly on a face.
                                            targetRotation = Mathf.RoundToInt(curRotation / 60.0f) * 60;
                                            autoRotate = true;
                                            wallMoving = false;
                                        }

                                        touchMoveList.Clear();
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (KWTouch touch in KWGui2D.touches)
                            {
                                if (touch.phase == TouchPhase.Began)
                                {
                                    // The gun list opens only from the normal selector's first
                                    // panel, and only while the space gun panel is hidden.
                                    if (!spaceGunSelPanel.visible &&
                                        gunSelBG[0].TouchPointInRect(touch.position))
                                    {
                                        gunSelectPanelOpening = true;
                                        Debug.Log("gunSelectPanelOpening");
                                        if (config.soundOn)
                                        {
                                            gunSelPanelOpenSound.Play();
                                        }
                                        gunSelIcon[config.m_gunType].SetImage(imgGunIcon2[config.m_gunType]);

                                        if (gunSelectArrowPanel != null && gunSelectArrowPanel.visible == true)
                                        {
                                            // Opening the list once retires the tutorial arrow for
                                            // good.
                                            config.m_gunSelectPanelOpenedOnce = true;
                                            gunSelectArrowPanel.visible = false;
                                        }


                                    }
                                    else if (touch.position.y > 0.25f * Screen.height &&
                                        touch.position.y < 0.75f * Screen.height)
                                    {
                                        // Touches in the middle half of the screen height start a
                                        // wall drag.
                                        wallMoving = true;
                                        Debug.Log("Wall moving");
                                        moveWallFingerId = touch.fingerId;
                                        TouchPoint tempPoint = new TouchPoint();
                                        tempPoint.pos = new Vector2(touch.position.x, touch.position.y);
                                        tempPoint.time = Time.time;
                                        touchMoveList.Add(tempPoint);

                                        // The tap check needs the touch to start within 0.4 screen
                                        // heights of the horizontal centre, and no auto-rotation
                                        // to be running.
                                        if (!autoRotate &&
                                            touch.position.x > Screen.width / 2 - 0.4f * Screen.height &&
                                            touch.position.x < Screen.width / 2 + 0.4f * Screen.height)
                                        {
                                            moveWallTouchBeginPos = touch.position;
                                            playButtonCheckStarted = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (autoRotate)
                {
                    // Above autoRotateSpeed the wall coasts at a speed that decays 15% per frame,
                    // retargeting the nearest stop each frame. Below it, the wall glides at
                    // autoRotateSpeed and snaps once the remaining angle is within one frame's
                    // step, playing the selection sound.
                    if (Mathf.Abs(curRotateSpeed) > autoRotateSpeed)
                    {
                        curRotation += curRotateSpeed * Time.deltaTime;
                        curSide = ((Mathf.RoundToInt(-curRotation / 60.0f)) + 1) % 6;
                        if (curSide < 0)
                        {
                            curSide += 6;
                        }
                        curSelect = (Mathf.RoundToInt(-curRotation / 60.0f)) % maxSelect;
                        while (curSelect < 0)
                        {
                            curSelect += maxSelect;
                        }
                        curRotateSpeed *= 0.85f;
                        targetRotation = Mathf.RoundToInt(curRotation / 60.0f) * 60;
                    }
                    else
                    {
                        if (Mathf.Abs(targetRotation - curRotation) < (Time.deltaTime * autoRotateSpeed))
                        {
                            curRotation = targetRotation;
                            autoRotate = false;
                            if (config.soundOn)
                            {
                                sceneSelectedSound.Play();
                            }

                        }
                        else
                        {
                            if (targetRotation > curRotation)
                            {
                                curRotation += Time.deltaTime * autoRotateSpeed;
                            }
                            else
                            {
                                curRotation -= Time.deltaTime * autoRotateSpeed;
                            }
                        }
                    }
                }
                // The rotation is applied every idle frame, so gamepad changes to curRotation also
                // show here.
                wall.rotation = initRotation * Quaternion.AngleAxis(curRotation, Vector3.up);
                if (curSelect != lastSelect)
                {
                    lastSelect = curSelect;
                    if (config.soundOn)
                    {
                        wallMovingSound.Play();
                    }
                }
                // The three visible faces are repainted every frame in the mission view.
                UpdateWallTexture();
                // A space-skybox selection shows the space gun panel and hides the tutorial arrow.
                if (config.endlessMode &&
                    config.EndlessSceneUseSpaceSkybox(GetSceneFromSelect(curSelect)))
                {
                    spaceGunSelPanel.visible = true;
                    if (gunSelectArrowPanel != null)
                    {
                        gunSelectArrowPanel.visible = false;
                    }
                }
                else if (!config.endlessMode &&
                        config.MissionUseSpaceSkybox(GetMissionFromSelect(curSelect)))
                {
                    spaceGunSelPanel.visible = true;
                    if (gunSelectArrowPanel != null)
                    {
                        gunSelectArrowPanel.visible = false;
                    }
                }
                else
                {
                    spaceGunSelPanel.visible = false;
                    // The arrow panel exists here, because the flag being false at start created
                    // it.
                    if (config.m_gunSelectPanelOpenedOnce == false &&
                        config.BoughtGuns() > 1)
                    {
                        gunSelectArrowPanel.visible = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only a locked top secret has a placeholder, and it is always the last select.
    /// </summary>
    bool IsTopSecret(int select)
    {
        if (!config.m_topSecretUnlocked &&
            select == maxSelect - 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The two selects after the last unlocked earth entry are locked when they are below the space
    /// start. Example: with last unlocked mission 3 and space start 10, selects 4 and 5 are locked.
    /// With last unlocked 9, select 10 is not, because it is the space start.
    /// </summary>
    bool IsLocked(int select)
    {
        if (config.endlessMode)
        {
            if (select == (config.m_lastEarthScenesUnlocked + 1) ||
                select == (config.m_lastEarthScenesUnlocked + 2))
            {
                if (select < config.spaceSceneStartIndex)
                {
                    return true;
                }
            }
        }
        else
        {
            if (select == (config.m_lastEarthMissionUnlocked + 1) ||
                select == (config.m_lastEarthMissionUnlocked + 2)) //show next level but lock it.
            {
                if (select < config.spaceMissionStartIndex)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Counts occurrences of one character, used to size a description shadow to its line count.
    /// </summary>
    int CharsInString(string str, char c)
    {
        int count = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == c)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Selects above the two locked slots map onto space missions. Example: with last unlocked 3
    /// and space start 10, select 6 gives 6 - 5 + 9 = 10 and select 8 gives 12. Otherwise the
    /// select equals the mission index.
    /// </summary>
    int GetMissionFromSelect(int select)
    {
        int actualMission = 0;
        if (config.m_lastEarthMissionUnlocked < config.spaceMissionStartIndex - 1 - 1 &&
            select > (config.m_lastEarthMissionUnlocked + 1 + 1))
        {
            actualMission = select - (config.m_lastEarthMissionUnlocked + 2) + config.spaceMissionStartIndex - 1;
        }
        else
        {
            actualMission = select;
        }

        return actualMission;
    }

    /// <summary>
    /// The same mapping as GetMissionFromSelect, using the scene counters.
    /// </summary>
    int GetSceneFromSelect(int select)
    {
        if (config.m_lastEarthScenesUnlocked < config.spaceSceneStartIndex - 1 - 1 &&
            select > (config.m_lastEarthScenesUnlocked + 1 + 1))
        {
            return select - (config.m_lastEarthScenesUnlocked + 2) + config.spaceSceneStartIndex - 1;
        }
        else
        {
            return select;
        }
    }

    /// <summary>
    /// Repaints only the centre face and its two neighbours with the selections curSelect,
    /// curSelect - 1 and curSelect + 1. The side and select are each offset by 6 or maxSelect
    /// before the modulo so that -1 wraps. Example: curSide 0, curSelect 0 and maxSelect 7 paint
    /// faces 0, 5 and 1 with selects 0, 6 and 1.
    /// </summary>
    void UpdateWallTexture()
    {
        if (config.endlessMode)
        {
            int side = (6 + curSide) % 6;
            int select = (maxSelect + curSelect) % maxSelect;
            if (IsTopSecret(select))
            {
                // Slot 9 holds the top-secret image, and the placeholder shows no text or cover.
                this.side[side].GetComponent<Renderer>().material.mainTexture = sceneTextures[9];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", selectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;

                sideCover[side].SetActive(false);
            }
            else
            {
                int actualScene = GetSceneFromSelect(select);
                // The face image is chosen by the scene's skybox type, used as an array index.
                this.side[side].GetComponent<Renderer>().material.mainTexture = sceneTextures[(int)config.endlessSceneInfo[actualScene].skyboxType];
                title[side].text = string.Empty;
                description[side].text = string.Empty;

                if (IsLocked(actualScene))
                {
                    this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                    sideCover[side].SetActive(true);
                }
                else
                {
                    this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", selectedIllum);
                    sideCover[side].SetActive(false);
                }
            }

            side = (6 + curSide - 1) % 6;
            select = (maxSelect + curSelect - 1) % maxSelect;

            if (IsTopSecret(select))
            {
                this.side[side].GetComponent<Renderer>().material.mainTexture = sceneTextures[9];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;

                sideCover[side].SetActive(false);
            }
            else
            {
                int actualScene = GetSceneFromSelect(select);
                this.side[side].GetComponent<Renderer>().material.mainTexture = sceneTextures[(int)config.endlessSceneInfo[actualScene].skyboxType];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;
                if (IsLocked(actualScene))
                {
                    sideCover[side].SetActive(true);
                }
                else
                {
                    sideCover[side].SetActive(false);
                }
            }

            side = (curSide + 1) % 6;
            select = (curSelect + 1) % maxSelect;
            if (IsTopSecret(select))
            {
                this.side[side].GetComponent<Renderer>().material.mainTexture = sceneTextures[9];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;

                sideCover[side].SetActive(false);
            }
            else
            {
                int actualScene = GetSceneFromSelect(select);
                this.side[side].GetComponent<Renderer>().material.mainTexture = sceneTextures[(int)config.endlessSceneInfo[actualScene].skyboxType];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;
                if (IsLocked(select))
                {
                    sideCover[side].SetActive(true);
                }
                else
                {
                    sideCover[side].SetActive(false);
                }
            }
        }
        else
        {
            // Mission mode also shows a title, a description and their shadows, plus a completed
            // mark per face.
            int lineCount = 0;
            int side = (6 + curSide) % 6;
            int select = (maxSelect + curSelect) % maxSelect;
            if (IsTopSecret(select))
            {
                this.side[side].GetComponent<Renderer>().material.mainTexture = missionTextures[9];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", selectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;

                sideCover[side].SetActive(false);
                sideTitleShadow[side].SetActive(false);
                sideDescriptionShadow[side].SetActive(false);
            }
            else
            {
                int actualMission = GetMissionFromSelect(select);
                this.side[side].GetComponent<Renderer>().material.mainTexture = missionTextures[(int)config.missionInfo[actualMission].skyboxType];
                title[side].text = config.missionInfo[actualMission].title;
                description[side].text = config.missionInfo[actualMission].description;
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", selectedIllum);

                sideCover[side].SetActive(false);
                sideTitleShadow[side].SetActive(true);
                sideDescriptionShadow[side].SetActive(true);
                // Example: a two-line description has one newline, giving lineCount 2 and a shadow
                // z scale of 0.008.
                lineCount = CharsInString(config.missionInfo[actualMission].description, '\n') + 1;
                sideDescriptionShadow[side].transform.localScale = new Vector3(0.13f, 0.1f, 0.004f * lineCount);
                if (IsLocked(select))
                {
                    sideCover[side].SetActive(true);
                }
            }

            // The completed mark follows the missionCompleted flag of the mission that the select
            // maps to.
            if (config.missionCompleted[GetMissionFromSelect(select)] == 1)
            {
                sideCompleted[side].SetActive(true);
            }
            else
            {
                sideCompleted[side].SetActive(false);
            }

            side = (6 + curSide - 1) % 6;
            select = (maxSelect + curSelect - 1) % maxSelect;
            if (IsTopSecret(select))
            {
                this.side[side].GetComponent<Renderer>().material.mainTexture = missionTextures[9];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;

                sideCover[side].SetActive(false);
                sideTitleShadow[side].SetActive(false);
                sideDescriptionShadow[side].SetActive(false);
            }
            else
            {
                int actualMission = GetMissionFromSelect(select);
                this.side[side].GetComponent<Renderer>().material.mainTexture = missionTextures[(int)config.missionInfo[actualMission].skyboxType];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = config.missionInfo[actualMission].title;
                description[side].text = config.missionInfo[actualMission].description;

                sideCover[side].SetActive(false);
                sideTitleShadow[side].SetActive(true);
                sideDescriptionShadow[side].SetActive(true);
                lineCount = CharsInString(config.missionInfo[actualMission].description, '\n') + 1;
                sideDescriptionShadow[side].transform.localScale = new Vector3(0.13f, 0.1f, 0.004f * lineCount);
                if (IsLocked(select))
                {
                    sideCover[side].SetActive(true);
                }
            }

            if (config.missionCompleted[GetMissionFromSelect(select)] == 1)
            {
                sideCompleted[side].SetActive(true);
            }
            else
            {
                sideCompleted[side].SetActive(false);
            }


            side = (curSide + 1) % 6;
            select = (curSelect + 1) % maxSelect;
            if (IsTopSecret(select))
            {
                this.side[side].GetComponent<Renderer>().material.mainTexture = missionTextures[9];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = string.Empty;
                description[side].text = string.Empty;

                sideCover[side].SetActive(false);
                sideTitleShadow[side].SetActive(false);
                sideDescriptionShadow[side].SetActive(false);
            }
            else
            {
                int actualMission = GetMissionFromSelect(select);

                this.side[side].GetComponent<Renderer>().material.mainTexture = missionTextures[(int)config.missionInfo[actualMission].skyboxType];
                this.side[side].GetComponent<Renderer>().material.SetFloat("_SelfIllumination", unselectedIllum);
                title[side].text = config.missionInfo[actualMission].title;
                description[side].text = config.missionInfo[actualMission].description;

                sideCover[side].SetActive(false);
                sideTitleShadow[side].SetActive(true);
                sideDescriptionShadow[side].SetActive(true);
                lineCount = CharsInString(config.missionInfo[actualMission].description, '\n') + 1;
                sideDescriptionShadow[side].transform.localScale = new Vector3(0.13f, 0.1f, 0.004f * lineCount);
                if (IsLocked(select))
                {
                    sideCover[side].SetActive(true);
                }
            }


            if (config.missionCompleted[GetMissionFromSelect(select)] == 1)
            {
                sideCompleted[side].SetActive(true);
            }
            else
            {
                sideCompleted[side].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Built once at zOrder 22, above the coin prompt at 21 and the locked notices at 20. The
    /// dimming cover is centre-anchored and scaled to twice the screen, so it covers the whole
    /// screen from the middle.
    /// </summary>
    void ShowBuyWaitingPanel()
    {
        if (storeBuyWaitingPanel == null)
        {
            storeBuyWaitingPanel = new KWPopupPanel();
            storeBuyWaitingPanel.localScaleX = scale;
            storeBuyWaitingPanel.localScaleY = scale;
            storeBuyWaitingPanel.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            gui2D.AddWidget(storeBuyWaitingPanel, 22);

            KWSprite blackCover = new KWSprite(config.imgBlackCover);
            blackCover.MakeCenterAsAnchor();
            blackCover.localScaleX = Screen.width * 2.0f / config.imgBlackCover.width;
            blackCover.localScaleY = Screen.height * 2.0f / config.imgBlackCover.height;
            blackCover.alpha = 0.4f;
            storeBuyWaitingPanel.AddWidget(blackCover, 0);

            storeBuyWaitingIcon = new KWSprite(imgStoreBuyWaiting);
            storeBuyWaitingIcon.MakeCenterAsAnchor();
            storeBuyWaitingPanel.AddWidget(storeBuyWaitingIcon, 1);
        }

        storeBuyWaitingPanel.visible = true;
        // Restarts the spinner's step timer.
        lastBuyWaitingTime = Time.time;
    }

    /// <summary>
    /// Built once and shown again on each shortage. The flag sends the gamepad's A and B presses to
    /// this prompt.
    /// </summary>
    void ShowCoinNotEnoughPanel()
    {
        if (coinNotEnoughPanel == null)
        {
            coinNotEnoughPanel = new KWPopupPanel();
            coinNotEnoughPanel.localScaleX = scale;
            coinNotEnoughPanel.localScaleY = scale;
            coinNotEnoughPanel.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            gui2D.AddWidget(coinNotEnoughPanel, 21);

            KWSprite blackCover = new KWSprite(config.imgBlackCover);
            blackCover.MakeCenterAsAnchor();
            blackCover.localScaleX = Screen.width * 2.0f / config.imgBlackCover.width;
            blackCover.localScaleY = Screen.height * 2.0f / config.imgBlackCover.height;
            coinNotEnoughPanel.AddWidget(blackCover, 0);

            KWSprite msgBoxSprite = new KWSprite(config.imgMsgBox);
            msgBoxSprite.MakeCenterAsAnchor();
            msgBoxSprite.localScaleX = 1.4f;
            msgBoxSprite.localScaleY = 1.4f;
            coinNotEnoughPanel.AddWidget(msgBoxSprite, 1);

            KWLabel msgBoxLabel = new KWLabel(540, 180, fontYellow);
            msgBoxLabel.localScaleX = 0.8f;
            msgBoxLabel.localScaleY = 0.8f;
            msgBoxLabel.localPosition = new Vector2(-220.0f, -110.0f);
            msgBoxLabel.text = "You don't have enough coins\nto do this. Do you want to \nbuy more coins from store?";
            coinNotEnoughPanel.AddWidget(msgBoxLabel, 2);

            // The buttons' hit areas are 1.5 times the Yes image; the No button uses the Yes image
            // size too.
            coinNotEnoughBtnYes = new KWButton(
                new Vector2(config.imgMsgBoxYes1.width * 1.5f, config.imgMsgBoxYes1.height * 1.5f),
                config.imgMsgBoxYes1,
                config.imgMsgBoxYes2);
            coinNotEnoughBtnYes.MakeCenterAsAnchor();
            coinNotEnoughBtnYes.localPosition = new Vector2(-120.0f, 80.0f);
            coinNotEnoughBtnYes.action = CoinNotEnoughCallback;
            coinNotEnoughPanel.AddWidget(coinNotEnoughBtnYes, 2);
            coinNotEnoughBtnNo = new KWButton(
                new Vector2(config.imgMsgBoxYes1.width * 1.5f, config.imgMsgBoxYes1.height * 1.5f),
                config.imgMsgBoxNo1,
                config.imgMsgBoxNo2);
            coinNotEnoughBtnNo.MakeCenterAsAnchor();
            coinNotEnoughBtnNo.localPosition = new Vector2(120.0f, 80.0f);
            coinNotEnoughBtnNo.action = CoinNotEnoughCallback;
            coinNotEnoughPanel.AddWidget(coinNotEnoughBtnNo, 2);
        }

        coinNotEnoughPanel.visible = true;
        isCoinNotEnoughShow = true;
    }

    /// <summary>
    /// Yes opens the store; No only closes the prompt. Either way the gamepad returns to the equip
    /// controls.
    /// </summary>
    void CoinNotEnoughCallback(KWWidget widget)
    {
        isCoinNotEnoughShow = false;
        coinNotEnoughPanel.visible = false;

        if (widget == coinNotEnoughBtnYes)
        {
            ShowStorePanel();
        }
    }

    void LockedScenePanelOK(KWWidget widget)
    {
        isLockedSceneShow = false;
        lockedScenePanel.visible = false;
    }

    /// <summary>
    /// The notice text depends on the scene number; a value with no case keeps whatever text was
    /// set before.
    /// </summary>
    void ShowLockedScenePanel(int scene)
    {
        if (lockedScenePanel == null)
        {
            lockedScenePanel = new KWPopupPanel();
            lockedScenePanel.localScaleX = scale;
            lockedScenePanel.localScaleY = scale;
            lockedScenePanel.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            gui2D.AddWidget(lockedScenePanel, 20);

            KWSprite blackCover = new KWSprite(config.imgBlackCover);
            blackCover.MakeCenterAsAnchor();
            blackCover.localScaleX = Screen.width * 2.0f / config.imgBlackCover.width;
            blackCover.localScaleY = Screen.height * 2.0f / config.imgBlackCover.height;
            lockedScenePanel.AddWidget(blackCover, 0);

            KWSprite msgBoxSprite = new KWSprite(config.imgMsgBox);
            msgBoxSprite.MakeCenterAsAnchor();
            msgBoxSprite.localScaleX = 1.4f;
            msgBoxSprite.localScaleY = 1.4f;
            lockedScenePanel.AddWidget(msgBoxSprite, 1);

            KWLabel msgBoxTitle = new KWLabel(300, 45, fontYellow);
            msgBoxTitle.localScaleX = 1.1f;
            msgBoxTitle.localScaleY = 1.1f;
            msgBoxTitle.localPosition = new Vector2(-160.0f, -140.0f);
            msgBoxTitle.text = "SCENE LOCKED";
            lockedScenePanel.AddWidget(msgBoxTitle, 2);

            lockedSceneLabel = new KWLabel(600, 300, fontYellow);
            lockedSceneLabel.localScaleX = 0.8f;
            lockedSceneLabel.localScaleY = 0.8f;
            lockedSceneLabel.localPosition = new Vector2(-220.0f, -60.0f);
            lockedScenePanel.AddWidget(lockedSceneLabel, 2);
            lockedSceneBtnOK = new KWButton(
                config.imgMsgBoxOK1,
                config.imgMsgBoxOK2);
            lockedSceneBtnOK.MakeCenterAsAnchor();
            lockedSceneBtnOK.localPosition = new Vector2(0.0f, 110.0f);
            lockedSceneBtnOK.action = LockedScenePanelOK;
            lockedScenePanel.AddWidget(lockedSceneBtnOK, 2);
        }
        isLockedSceneShow = true;
        lockedScenePanel.visible = true;
        switch (scene)
        {
            case 1:
                lockedSceneLabel.text = "You must rank up to Second Lieutenant \nto unlock this scene.";
                break;
            case 2:
                lockedSceneLabel.text = "You must rank up to First Lieutenant \nto unlock this scene.";
                break;
            case 3:
                lockedSceneLabel.text = "You must rank up to Major \nto unlock this scene.";
                break;
            case 4:
                lockedSceneLabel.text = "You must rank up to Lieutenant General \nto unlock this scene.";
                break;
            default:
                break;
        }
    }

    void LockedMissionPanelOK(KWWidget widget)
    {
        isLockedMissionShow = false;
        lockedMissionPanel.visible = false;
    }

    /// <summary>
    /// The text pairs missions with a rank: 1-2, 3-4 and so on up to 11-12, then one mission per
    /// rank from 13 to 16. Other values keep the earlier text.
    /// </summary>
    void ShowLockedMissionPanel(int mission)
    {
        if (lockedMissionPanel == null)
        {
            lockedMissionPanel = new KWPopupPanel();
            lockedMissionPanel.localScaleX = scale;
            lockedMissionPanel.localScaleY = scale;
            lockedMissionPanel.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            gui2D.AddWidget(lockedMissionPanel, 20);

            KWSprite blackCover = new KWSprite(config.imgBlackCover);
            blackCover.MakeCenterAsAnchor();
            blackCover.localScaleX = Screen.width * 2.0f / config.imgBlackCover.width;
            blackCover.localScaleY = Screen.height * 2.0f / config.imgBlackCover.height;
            lockedMissionPanel.AddWidget(blackCover, 0);

            KWSprite msgBoxSprite = new KWSprite(config.imgMsgBox);
            msgBoxSprite.MakeCenterAsAnchor();
            msgBoxSprite.localScaleX = 1.4f;
            msgBoxSprite.localScaleY = 1.4f;
            lockedMissionPanel.AddWidget(msgBoxSprite, 1);

            KWLabel msgBoxTitle = new KWLabel(330, 45, fontYellow);
            msgBoxTitle.localScaleX = 1.1f;
            msgBoxTitle.localScaleY = 1.1f;
            msgBoxTitle.localPosition = new Vector2(-180.0f, -140.0f);
            msgBoxTitle.text = "MISSION LOCKED";
            lockedMissionPanel.AddWidget(msgBoxTitle, 2);

            lockedMissionLabel = new KWLabel(600, 200, fontYellow);
            lockedMissionLabel.localScaleX = 0.8f;
            lockedMissionLabel.localScaleY = 0.8f;
            lockedMissionLabel.localPosition = new Vector2(-220.0f, -60.0f);
            lockedMissionPanel.AddWidget(lockedMissionLabel, 2);
            lockedMissionBtnOK = new KWButton(
                config.imgMsgBoxOK1,
                config.imgMsgBoxOK2);
            lockedMissionBtnOK.MakeCenterAsAnchor();
            lockedMissionBtnOK.localPosition = new Vector2(0.0f, 110.0f);
            lockedMissionBtnOK.action = LockedMissionPanelOK;
            lockedMissionPanel.AddWidget(lockedMissionBtnOK, 2);
        }
        lockedMissionPanel.visible = true;
        isLockedMissionShow = true;

        switch (mission)
        {
            case 1:
            case 2:
                lockedMissionLabel.text = "Rank up to Second Lieutenant \nto unlock this mission.";
                break;
            case 3:
            case 4:
                lockedMissionLabel.text = "Rank up to First Lieutenant \nto unlock this mission.";
                break;
            case 5:
            case 6:
                lockedMissionLabel.text = "Rank up to Captain \nto unlock this mission.";
                break;
            case 7:
            case 8:
                lockedMissionLabel.text = "Rank up to Major \nto unlock this mission.";
                break;
            case 9:
            case 10:
                lockedMissionLabel.text = "Rank up to Lieutenant Colonel \nto unlock this mission.";
                break;
            case 11:
            case 12:
                lockedMissionLabel.text = "Rank up to Colonel \nto unlock this mission.";
                break;
            case 13:
                lockedMissionLabel.text = "Rank up to Brigadier General \nto unlock this mission.";
                break;
            case 14:
                lockedMissionLabel.text = "Rank up to Major General \nto unlock this mission.";
                break;
            case 15:
                lockedMissionLabel.text = "Rank up to Lieutenant General \nto unlock this mission.";
                break;
            case 16:
                lockedMissionLabel.text = "Rank up to General \nto unlock this mission.";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Yes asks ShowEquipPanel to open scrolled to the top-secret block; No only closes the notice.
    /// </summary>
    void LockedTopSecretPanelCallback(KWWidget widget)
    {
        isLockedTopSecretShow = false;
        lockedTopSecretPanel.visible = false;

        if (widget == lockedTopSecretBtnYes)
        {
            equipGotoTopSecret = true;
            ShowEquipPanel();
        }
    }

    /// <summary>
    /// Built once; it offers releasing the top secret with coins.
    /// </summary>
    void ShowLockedTopSecretPanel()
    {
        if (lockedTopSecretPanel == null)
        {
            lockedTopSecretPanel = new KWPopupPanel();
            lockedTopSecretPanel.localScaleX = scale;
            lockedTopSecretPanel.localScaleY = scale;
            lockedTopSecretPanel.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            gui2D.AddWidget(lockedTopSecretPanel, 20);

            KWSprite blackCover = new KWSprite(config.imgBlackCover);
            blackCover.MakeCenterAsAnchor();
            blackCover.localScaleX = Screen.width * 2.0f / config.imgBlackCover.width;
            blackCover.localScaleY = Screen.height * 2.0f / config.imgBlackCover.height;
            lockedTopSecretPanel.AddWidget(blackCover, 0);

            KWSprite msgBoxSprite = new KWSprite(config.imgMsgBox);
            msgBoxSprite.MakeCenterAsAnchor();
            msgBoxSprite.localScaleX = 1.5f;
            msgBoxSprite.localScaleY = 1.6f;
            lockedTopSecretPanel.AddWidget(msgBoxSprite, 1);

            KWLabel msgBoxTitle = new KWLabel(240, 45, fontYellow);
            msgBoxTitle.localScaleX = 1.2f;
            msgBoxTitle.localScaleY = 1.2f;
            msgBoxTitle.localPosition = new Vector2(-140.0f, -150.0f);
            msgBoxTitle.text = "TOP SECRET";
            lockedTopSecretPanel.AddWidget(msgBoxTitle, 2);

            KWLabel msgBoxLabel = new KWLabel(610, 200, fontYellow);
            msgBoxLabel.localScaleX = 0.8f;
            msgBoxLabel.localScaleY = 0.8f;
            msgBoxLabel.localPosition = new Vector2(-240.0f, -90.0f);
            msgBoxLabel.text = "Do you want to release the Top \nSecret using your coins now? \nYou can also release it by \nranking up to Brigadier General.";
            lockedTopSecretPanel.AddWidget(msgBoxLabel, 2);

            lockedTopSecretBtnYes = new KWButton(
                config.imgMsgBoxYes1,
                config.imgMsgBoxYes2);
            lockedTopSecretBtnYes.MakeCenterAsAnchor();
            lockedTopSecretBtnYes.localPosition = new Vector2(-100.0f, 120.0f);
            lockedTopSecretBtnYes.action = LockedTopSecretPanelCallback;
            lockedTopSecretPanel.AddWidget(lockedTopSecretBtnYes, 2);
            lockedTopSecretBtnNo = new KWButton(
                config.imgMsgBoxNo1,
                config.imgMsgBoxNo2);
            lockedTopSecretBtnNo.MakeCenterAsAnchor();
            lockedTopSecretBtnNo.localPosition = new Vector2(100.0f, 120.0f);
            lockedTopSecretBtnNo.action = LockedTopSecretPanelCallback;
            lockedTopSecretPanel.AddWidget(lockedTopSecretBtnNo, 2);
        }

        lockedTopSecretPanel.visible = true;
        isLockedTopSecretShow = true;
    }

    /// <summary>
    /// Array indices match the skyboxType values in the mission info, and slot 9 is the top-secret
    /// image used by UpdateWallTexture.
    /// </summary>
    void LoadMissionTexture()
    {
        missionTextures = new Texture2D[10];
        missionTextures[0] = (Texture2D)Resources.Load("WarroomBG/mission-中午", typeof(Texture2D));
        missionTextures[1] = (Texture2D)Resources.Load("WarroomBG/mission-雨天", typeof(Texture2D));
        missionTextures[2] = (Texture2D)Resources.Load("WarroomBG/mission-清晨", typeof(Texture2D));
        missionTextures[3] = (Texture2D)Resources.Load("WarroomBG/mission-黄昏", typeof(Texture2D));
        missionTextures[4] = (Texture2D)Resources.Load("WarroomBG/mission-月夜", typeof(Texture2D));
        missionTextures[5] = (Texture2D)Resources.Load("WarroomBG/mission-太空01", typeof(Texture2D));
        missionTextures[6] = (Texture2D)Resources.Load("WarroomBG/mission-太空02", typeof(Texture2D));
        missionTextures[7] = (Texture2D)Resources.Load("WarroomBG/mission-雨夜", typeof(Texture2D));
        missionTextures[8] = (Texture2D)Resources.Load("WarroomBG/mission-多云", typeof(Texture2D));
        missionTextures[9] = (Texture2D)Resources.Load("WarroomBG/TopSecret", typeof(Texture2D));
    }

    /// <summary>
    /// Same indexing as the mission textures, by skyboxType, with slot 9 for the top secret.
    /// </summary>
    void LoadSceneTexture()
    {
        sceneTextures = new Texture2D[10];
        sceneTextures[0] = (Texture2D)Resources.Load("WarroomBG/正午", typeof(Texture2D));
        sceneTextures[1] = (Texture2D)Resources.Load("WarroomBG/阴天", typeof(Texture2D));
        sceneTextures[2] = (Texture2D)Resources.Load("WarroomBG/清晨", typeof(Texture2D));
        sceneTextures[3] = (Texture2D)Resources.Load("WarroomBG/黄昏", typeof(Texture2D));
        sceneTextures[4] = (Texture2D)Resources.Load("WarroomBG/月夜", typeof(Texture2D));
        sceneTextures[5] = (Texture2D)Resources.Load("WarroomBG/太空01_飞碟", typeof(Texture2D));
        sceneTextures[6] = (Texture2D)Resources.Load("WarroomBG/太空02_飞碟", typeof(Texture2D));
        sceneTextures[7] = null;
        sceneTextures[8] = null;
        sceneTextures[9] = (Texture2D)Resources.Load("WarroomBG/TopSecret", typeof(Texture2D));
    }

    /// <summary>
    /// HUD and door textures. Gun icons are loaded by gun number i + 1 with "-1" and "-2" suffixes.
    /// The -2 image marks the current gun while the list is open.
    /// </summary>
    void LoadImages()
    {
        imgDoorLeft = (Texture2D)Resources.Load("Image960/WarRoom/门-1", typeof(Texture2D));
        imgDoorRight = (Texture2D)Resources.Load("Image960/WarRoom/门-2", typeof(Texture2D));
        imgTopMidBoard = (Texture2D)Resources.Load("Image960/WarRoom/中底", typeof(Texture2D));
        imgBottomBoard = (Texture2D)Resources.Load("Image960/WarRoom/底-2", typeof(Texture2D));
        imgBtnMenu1 = (Texture2D)Resources.Load("Image960/WarRoom/menu-1", typeof(Texture2D));
        imgBtnMenu2 = (Texture2D)Resources.Load("Image960/WarRoom/menu-2", typeof(Texture2D));
        imgBtnStart1 = (Texture2D)Resources.Load("Image960/WarRoom/start-1", typeof(Texture2D));
        imgBtnStart2 = (Texture2D)Resources.Load("Image960/WarRoom/start-2", typeof(Texture2D));
        imgBtnEquip1 = (Texture2D)Resources.Load("Image960/WarRoom/arms-1", typeof(Texture2D));
        imgBtnEquip2 = (Texture2D)Resources.Load("Image960/WarRoom/arms-2", typeof(Texture2D));
        imgUpgradeableItemsBG = (Texture2D)Resources.Load("Image960/WarRoom/ARMS提示", typeof(Texture2D));
        imgBtnAchieveLeader1 = (Texture2D)Resources.Load("Image960/WarRoom/排行成就-1", typeof(Texture2D));
        imgBtnAchieve2 = (Texture2D)Resources.Load("Image960/WarRoom/成就-2", typeof(Texture2D));
        imgBtnLeader2 = (Texture2D)Resources.Load("Image960/WarRoom/排行-2", typeof(Texture2D));
        imgXPBar = (Texture2D)Resources.Load("Image960/WarRoom/经验条", typeof(Texture2D));
        imgGunBGTop = (Texture2D)Resources.Load("Image960/WarRoom/枪底板-上", typeof(Texture2D));
        imgGunBGMiddle = (Texture2D)Resources.Load("Image960/WarRoom/枪底板-中", typeof(Texture2D));
        imgGunBGBottom = (Texture2D)Resources.Load("Image960/WarRoom/枪底板-下", typeof(Texture2D));
        imgGunIcon1 = new Texture[config.maxGunTypes];
        imgGunIcon2 = new Texture[config.maxGunTypes];
        for (int i = 0; i < config.maxGunTypes; i++)
        {
            string imageName = "Image960/WarRoom/枪" + (i + 1).ToString();
            imgGunIcon1[i] = (Texture2D)Resources.Load(imageName + "-1", typeof(Texture2D));
            imgGunIcon2[i] = (Texture2D)Resources.Load(imageName + "-2", typeof(Texture2D));
        }

        imgTutorialArrow = (Texture2D)Resources.Load("Image960/Other/TutorialArrow", typeof(Texture2D));

        imgButtonB = (Texture2D)Resources.Load("Image960/GamePad/ButtonB", typeof(Texture2D));
        imgButtonX = (Texture2D)Resources.Load("Image960/GamePad/ButtonX", typeof(Texture2D));
    }

    /// <summary>
    /// Textures for the equip and store panels, loaded when the equip panel is first built. The
    /// help bubble image is loaded separately on first use.
    /// </summary>
    void LoadEquipImages()
    {
        imgEquipCoinsBoard = (Texture2D)Resources.Load("Image960/Equip/Coins底", typeof(Texture2D));
        imgEquipButtonBoard = (Texture2D)Resources.Load("Image960/Equip/按键底", typeof(Texture2D));
        imgEquipLeftBoard = (Texture2D)Resources.Load("Image960/Equip/左", typeof(Texture2D));
        imgEquipCommBG = (Texture2D)Resources.Load("Image960/Equip/中-1", typeof(Texture2D));
        imgEquipGunBG = (Texture2D)Resources.Load("Image960/Equip/中-2", typeof(Texture2D));
        imgEquipBottomBG = (Texture2D)Resources.Load("Image960/Equip/中-3", typeof(Texture2D));
        imgEquipSpaceGunChargerBG = (Texture2D)Resources.Load("Image960/Equip/充电项", typeof(Texture2D));
        imgEquipTopSecretBG = (Texture2D)Resources.Load("Image960/Equip/中-4", typeof(Texture2D));
        imgEquipCoinIcon = (Texture2D)Resources.Load("Image960/Equip/金币", typeof(Texture2D));
        imgEquipUpgradedBar = (Texture2D)Resources.Load("Image960/Equip/升级条", typeof(Texture2D));
        imgEquipBtnBuy1 = (Texture2D)Resources.Load("Image960/Equip/equip-buy-1", typeof(Texture2D));
        imgEquipBtnBuy2 = (Texture2D)Resources.Load("Image960/Equip/equip-buy-2", typeof(Texture2D));
        imgEquipBtnBuy3 = (Texture2D)Resources.Load("Image960/Equip/equip-buy-3", typeof(Texture2D));
        imgEquipBtnUpgrade1 = (Texture2D)Resources.Load("Image960/Equip/upgrade-1", typeof(Texture2D));
        imgEquipBtnUpgrade2 = (Texture2D)Resources.Load("Image960/Equip/upgrade-2", typeof(Texture2D));
        imgEquipBtnUpgrade3 = (Texture2D)Resources.Load("Image960/Equip/upgrade-3", typeof(Texture2D));
        imgEquipBtnRelease1 = (Texture2D)Resources.Load("Image960/Equip/release-1", typeof(Texture2D));
        imgEquipBtnRelease2 = (Texture2D)Resources.Load("Image960/Equip/release-2", typeof(Texture2D));
        imgEquipBtnStore1 = (Texture2D)Resources.Load("Image960/Equip/store-1", typeof(Texture2D));
        imgEquipBtnStore2 = (Texture2D)Resources.Load("Image960/Equip/store-2", typeof(Texture2D));
        imgEquipBtnBack1 = (Texture2D)Resources.Load("Image960/Equip/back-1", typeof(Texture2D));
        imgEquipBtnBack2 = (Texture2D)Resources.Load("Image960/Equip/back-2", typeof(Texture2D));

        imgStoreBG1 = (Texture2D)Resources.Load("Image960/Equip/store-上", typeof(Texture2D));
        imgStoreBG2 = (Texture2D)Resources.Load("Image960/Equip/store-中", typeof(Texture2D));
        imgStoreBG3 = (Texture2D)Resources.Load("Image960/Equip/store-下", typeof(Texture2D));
        imgStoreBtnBuy1 = (Texture2D)Resources.Load("Image960/Equip/store-buy-1", typeof(Texture2D));
        imgStoreBtnBuy2 = (Texture2D)Resources.Load("Image960/Equip/store-buy-2", typeof(Texture2D));
        imgStoreBuyWaiting = (Texture2D)Resources.Load("Image960/Equip/等待图标", typeof(Texture2D));
        imgStoreFreeCoins1 = (Texture2D)Resources.Load("Image960/Equip/freeCoins-1", typeof(Texture2D));
        imgStoreFreeCoins2 = (Texture2D)Resources.Load("Image960/Equip/freeCoins-2", typeof(Texture2D));
        imgEquipQuestionMark = (Texture2D)Resources.Load("Image960/Equip/问号", typeof(Texture2D));
        imgEquipDoubleBounty = (Texture2D)Resources.Load("Image960/Equip/doublebounty", typeof(Texture2D));

    }

    /// <summary>
    /// Removes the equip and store panels from the tree and clears every reference to their widgets
    /// and textures, so UnloadUnusedAssets can free them. ShowEquipPanel and ShowStorePanel test
    /// for null, so they rebuild everything on the next open.
    /// </summary>
    void UnloadEquipStoreImages()
    {
        if (equipPanel != null)
        {
            gui2D.RemoveWidget(equipPanel);
        }

        equipPanel = null;
        equipCoinsPanel = null;
        equipTotalCoins = null;
        equipCoinsBoard = null;
        equipBottomPanel = null;
        equipLeftBoard = null;
        equipRightBoard = null;
        equipDragPanel = null;
        armorLevel = null;
        armorLevelUpgrade = null;
        armorLevelUpgradeCoinIcon = null;
        armorLevelUpgradeCoins = null;
        missileLoadingTimeLevel = null;
        missileLoadingTimeLevelUpgrade = null;
        missileLoadingTimeLevelUpgradeCoinIcon = null;
        missileLoadingTimeLevelUpgradeCoins = null;
        missileStationLevel = null;
        missileStationLevelUpgrade = null;
        missileStationLevelUpgradeCoinIcon = null;
        missileStationLevelUpgradeCoins = null;
        toolboxNumber = null;
        toolboxBuy = null;
        toolboxBuyCoinIcon = null;
        toolboxBuyCoins = null;
        toolboxStationLevel = null;
        toolboxStationUpgrade = null;
        toolboxStationUpgradeCoinIcon = null;
        toolboxStationUpgradeCoins = null;
        doubleBountyBuy = null;
        doubleBountyTime = null;
        helpDoubleBounty = null;
        helpArmorLevel = null;
        helpMissileLoadingTime = null;
        helpMissileSlots = null;
        helpToolNumber = null;
        helpToolSlots = null;
        helpBulletDamage = null;
        helpBulletSpeed = null;
        helpGunCooler = null;
        helpPanel = null;
        gunBuy = null;
        gunPrice = null;
        gunCoinIcon = null;
        gunBulletDamageLevelUpgrade = null;
        gunBulletDamageLevelUpgradeCoins = null;
        gunBulletDamageLevelUpgradeCoinIcon = null;
        gunCoolerLevelUpgrade = null;
        gunCoolerLevelUpgradeCoins = null;
        gunCoolerLevelUpgradeCoinIcon = null;
        gunBulletSpeedLevelUpgrade = null;
        gunBulletSpeedLevelUpgradeCoins = null;
        gunBulletSpeedLevelUpgradeCoinIcon = null;
        gunStabilityLevelUpgrade = null;
        gunStabilityLevelUpgradeCoins = null;
        gunStabilityLevelUpgradeCoinIcon = null;
        gunBulletDamageLevel = null;
        gunCoolerLevel = null;
        gunBulletSpeedLevel = null;
        gunStabilityLevel = null;
        spaceGunPanel = null;
        topSecretPanel = null;
        topSecretUnlock = null;
        equipBottomBG = null;
        equipBuyCoin = null;
        equipBack = null;


        imgEquipCoinsBoard = null;
        imgEquipButtonBoard = null;
        imgEquipLeftBoard = null;
        imgEquipCommBG = null;
        imgEquipGunBG = null;
        imgEquipBottomBG = null;
        imgEquipSpaceGunChargerBG = null;
        imgEquipTopSecretBG = null;
        imgEquipCoinIcon = null;
        imgEquipUpgradedBar = null;
        imgEquipBtnBuy1 = null;
        imgEquipBtnBuy2 = null;
        imgEquipBtnBuy3 = null;
        imgEquipBtnUpgrade1 = null;
        imgEquipBtnUpgrade2 = null;
        imgEquipBtnUpgrade3 = null;
        imgEquipBtnRelease1 = null;
        imgEquipBtnRelease2 = null;
        imgEquipBtnStore1 = null;
        imgEquipBtnStore2 = null;
        imgEquipBtnBack1 = null;
        imgEquipBtnBack2 = null;

        imgEquipHelpPanel = null;
        imgEquipQuestionMark = null;
        imgEquipDoubleBounty = null;
        if (storePanel != null)
        {
            gui2D.RemoveWidget(storePanel);
        }

        storePanel = null;
        storeTotalCoins = null;
        storeBtnBack = null;
        storeDragPanel = null;
        storeBtnBuy = null;
        imgStoreBG1 = null;
        imgStoreBG2 = null;
        imgStoreBG3 = null;
        imgStoreBtnBuy1 = null;
        imgStoreBtnBuy2 = null;
        imgStoreFreeCoins1 = null;
        imgStoreFreeCoins2 = null;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Clears the wall face references and destroys the wall, then frees the wall textures. Update
    /// runs no wall code after this, because the load check returns first.
    /// </summary>
    void PreUnloadResource()
    {
        side = null;
        sideCover = null;
        sideTitleShadow = null;
        sideDescriptionShadow = null;
        title = null;
        description = null;
        Destroy(wall.gameObject);
        wall = null;
        sceneTextures = null;
        missionTextures = null;
        Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// Does nothing without a connected pad. Frame 0 outlines the gun selector, frame 1 is a
    /// zero-size frame at the centre, and frames 2 to 4 copy the bottom buttons' positions and
    /// sizes.
    /// </summary>
    void GenerateFrame()
    {
        if (!mogaGamePad.GetConnection())
        {
            return;
        }

        mogaMissionUI = new MOGAMissionUI();

        mogaMissionUI.warRoom = this;
        mogaMissionUI.bottomPanel = bottomPanel;
        mogaMissionUI.topRightPanel = topRightPanel;
        mogaMissionUI.objGamePadFrame = objGamePadFrame;
        mogaMissionUI.framePositions[0] = new Vector2(-146.0f, 55.0f);
        mogaMissionUI.framePositions[1] = new Vector2(0.0f, 0.0f);
        mogaMissionUI.framePositions[2] = btnMenu.localPosition;
        mogaMissionUI.framePositions[3] = btnStart.localPosition;
        mogaMissionUI.framePositions[4] = btnEquip.localPosition;
        mogaMissionUI.frameSizes[0] = new Vector2(178.0f, 59.0f);
        mogaMissionUI.frameSizes[1] = new Vector2(0.0f, 0.0f);
        mogaMissionUI.frameSizes[2] = new Vector2(imgBtnMenu1.width, imgBtnMenu1.height);
        mogaMissionUI.frameSizes[3] = new Vector2(imgBtnStart1.width, imgBtnStart1.height);
        mogaMissionUI.frameSizes[4] = new Vector2(imgBtnEquip1.width, imgBtnEquip1.height);

        mogaMissionUI.GenerateFrame();
    }

    /// <summary>
    /// Each call queues a 60-degree turn. Left adds positive degrees, the same direction as a
    /// rightward drag.
    /// </summary>
    public void GamePadSelectMission(bool isLeft)
    {
        if (isLeft)
        {
            GamePadTargetAddRotation += 60.0f;
        }
        else
        {
            GamePadTargetAddRotation -= 60.0f;
        }
    }

    /// <summary>
    /// Turns the wall toward the queued angle at 100 degrees per second, then adds the last few
    /// degrees at once when within 5. Example: a 60-degree press takes about 0.55 seconds before
    /// the final snap.
    /// </summary>
    void GamePadRotateWarRoomUpdate()
    {
        if (!mogaGamePad.GetConnection())
        {
            return;
        }

        if (GamePadTargetAddRotation > 5.0f)
        {
            myDeltaTime = Time.deltaTime;
            curRotation += 100.0f * myDeltaTime;
            GamePadTargetAddRotation -= 100.0f * myDeltaTime;
        }
        else if (GamePadTargetAddRotation < -5.0f)
        {
            myDeltaTime = Time.deltaTime;
            curRotation -= 100.0f * myDeltaTime;
            GamePadTargetAddRotation += 100.0f * myDeltaTime;
        }
        else if (GamePadTargetAddRotation != 0.0f)
        {
            curRotation += GamePadTargetAddRotation;
            GamePadTargetAddRotation = 0.0f;
        }


        // The face and selection are recomputed while a turn is still pending, with the same
        // rounding and wrap as the touch code.
        if (GamePadTargetAddRotation != 0.0f)
        {
            curSide = ((Mathf.RoundToInt(-curRotation / 60.0f)) + 1) % 6;
            if (curSide < 0)
            {
                curSide += 6;
            }
            curSelect = (Mathf.RoundToInt(-curRotation / 60.0f)) % maxSelect;
            while (curSelect < 0)
            {
                curSelect += maxSelect;
            }


        }
    }

    void GamePadAwake()
    {
        mogaGamePad = MOGAGamePad.Instance;
    }

    /// <summary>
    /// Polls the pad each frame. While a locked notice is open, only its buttons respond. With the
    /// gun list open, Up and Down cycle through guns 0..m_gunTypeUnlocked and A picks one.
    /// Otherwise the direction keys move the frame and A presses whatever it outlines.
    /// </summary>
    void GamePadMissionUpdate()
    {
        mogaGamePad.Update();
        if (!mogaGamePad.GetConnection())
        {
            return;
        }
        if (mogaMissionUI == null)
        {
            GenerateFrame(); //a pad connected after the panel was built
        }

        if (isLockedTopSecretShow)
        {
            if (mogaGamePad.GetKey(MOGAKeyCode.A))
            {
                LockedTopSecretPanelCallback(lockedTopSecretBtnYes);
            }
            if (mogaGamePad.GetKey(MOGAKeyCode.B))
            {
                LockedTopSecretPanelCallback(lockedTopSecretBtnNo);
            }

            return;
        }

        if (isLockedMissionShow)
        {
            if (mogaGamePad.GetKey(MOGAKeyCode.A))
            {
                LockedMissionPanelOK(null);
            }

            return;
        }

        if (isLockedSceneShow)
        {
            if (mogaGamePad.GetKey(MOGAKeyCode.A))
            {
                LockedScenePanelOK(null);
            }

            return;
        }

        // gamePadGunNum wraps at both ends. Example: with m_gunTypeUnlocked 2, Up from 0 goes to
        // 2.
        if (gunSelectPanelOpened)
        {
            if (mogaGamePad.GetKey(MOGAKeyCode.Up))
            {
                if (--gamePadGunNum < 0)
                {
                    gamePadGunNum = config.m_gunTypeUnlocked;
                }

                gamePadGunPosCount = gamePadGunNum;
            }

            if (mogaGamePad.GetKey(MOGAKeyCode.Down))
            {
                if (++gamePadGunNum > config.m_gunTypeUnlocked)
                {
                    gamePadGunNum = 0;
                }

                gamePadGunPosCount = gamePadGunNum;
            }

            // The same pick-and-close sequence as a touch on the open list, but matched by
            // gamePadGunNum instead of by hit test.
            if (mogaGamePad.GetKey(MOGAKeyCode.A))
            {
                gamePadGunPosCount = 0;
                for (int i = 1; i < config.maxGunTypes; i++)
                {
                    if (i == config.spaceGunType)
                    {
                        continue;
                    }

                    gunSelPanel[i].zOrder = i;
                }

                for (int i = 0; i < config.maxGunTypes; i++)
                {
                    if (i == config.spaceGunType)
                    {
                        continue;
                    }

                    if (gunSelPanel[i].visible && i == gamePadGunNum)
                    {
                        if (config.m_gunType != i)
                        {
                            gunSelIcon[config.m_gunType].SetImage(imgGunIcon1[config.m_gunType]);
                            config.m_gunType = i;
                            gunSelIcon[config.m_gunType].SetImage(imgGunIcon2[config.m_gunType]);

                            config.SaveConfig();
                        }
                        break;
                    }
                }
                gunSelPanel[config.m_gunType].zOrder = config.maxGunTypes;

                gunSelectPanelClosing = true;
                if (config.soundOn)
                {
                    gunSelPanelOpenSound.Play();
                }
            }

            // The frame moves down 90 units per step from the selector's first position.
            mogaMissionUI.SetFramePos(new Vector2(-146.0f, 55.0f + 90.0f * gamePadGunPosCount));
        }
        else
        {
            if (mogaGamePad.GetKey(MOGAKeyCode.Start))
            {
                CallBack(btnStart);
            }

            if (mogaGamePad.GetKey(MOGAKeyCode.Up))
            {
                mogaMissionUI.MoveFrame(MOGAMove.Up);
            }

            if (mogaGamePad.GetKey(MOGAKeyCode.Down))
            {
                mogaMissionUI.MoveFrame(MOGAMove.Down);
            }

            if (mogaGamePad.GetKey(MOGAKeyCode.Left))
            {
                mogaMissionUI.MoveFrame(MOGAMove.Left);
            }

            if (mogaGamePad.GetKey(MOGAKeyCode.Right))
            {
                mogaMissionUI.MoveFrame(MOGAMove.Right);
            }

            if (mogaGamePad.GetKey(MOGAKeyCode.A))
            {
                // Frame 0 opens the gun list unless the space gun panel is showing. Frames 1 and 3
                // both start the selection, frame 2 is Menu and frame 4 is Equip.
                if (mogaMissionUI.frameIndex == 0)
                {
                    gamePadGunNum = 0;
                    if (!spaceGunSelPanel.visible)
                    {
                        gunSelectPanelOpening = true;
                        Debug.Log("gunSelectPanelOpening");
                        if (config.soundOn)
                        {
                            gunSelPanelOpenSound.Play();
                        }
                        gunSelIcon[config.m_gunType].SetImage(imgGunIcon2[config.m_gunType]);

                        if (gunSelectArrowPanel != null && gunSelectArrowPanel.visible == true)
                        {
                            config.m_gunSelectPanelOpenedOnce = true;
                            gunSelectArrowPanel.visible = false;
                        }
                    }
                }
                else if (mogaMissionUI.frameIndex == 1)
                {
                    CallBack(btnStart);
                }
                else if (mogaMissionUI.frameIndex == 2)
                {
                    CallBack(btnMenu);
                }
                else if (mogaMissionUI.frameIndex == 3)
                {
                    CallBack(btnStart);
                }
                else if (mogaMissionUI.frameIndex == 4)
                {
                    CallBack(btnEquip);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing without a connected pad. The 23 frames are positions in the scroll content: 0-5
    /// are the common rows, 6-21 are four guns with buy, damage, speed and cooler rows each, and 22
    /// is the top-secret release button.
    /// </summary>
    void GenerateEquipFrame()
    {
        if (!mogaGamePad.GetConnection())
        {
            return;
        }
        GenerateGamePadHint();
        mogaEquipUI = new MOGAEquipUI();
        mogaEquipUI.equipDragPanel = equipDragPanel;
        mogaEquipUI.framePositions[0] = new Vector2(251.0f, 214.0f);
        mogaEquipUI.framePositions[1] = new Vector2(251.0f, 378.0f);
        mogaEquipUI.framePositions[2] = new Vector2(251.0f, 514.0f);
        mogaEquipUI.framePositions[3] = new Vector2(251.0f, 678.0f);
        mogaEquipUI.framePositions[4] = new Vector2(251.0f, 818.0f);
        mogaEquipUI.framePositions[5] = new Vector2(251.0f, 990.0f);
        mogaEquipUI.framePositions[6] = new Vector2(287.0f, 1172.0f);
        mogaEquipUI.framePositions[7] = new Vector2(256.0f, 1312.0f);
        mogaEquipUI.framePositions[8] = new Vector2(256.0f, 1452.0f);
        mogaEquipUI.framePositions[9] = new Vector2(256.0f, 1592.0f);
        mogaEquipUI.framePositions[10] = new Vector2(287.0f, 1758.0f);
        mogaEquipUI.framePositions[11] = new Vector2(256.0f, 1898.0f);
        mogaEquipUI.framePositions[12] = new Vector2(256.0f, 2038.0f);
        mogaEquipUI.framePositions[13] = new Vector2(256.0f, 2178.0f);
        mogaEquipUI.framePositions[14] = new Vector2(287.0f, 2346.0f);
        mogaEquipUI.framePositions[15] = new Vector2(256.0f, 2486.0f);
        mogaEquipUI.framePositions[16] = new Vector2(256.0f, 2626.0f);
        mogaEquipUI.framePositions[17] = new Vector2(256.0f, 2766.0f);
        mogaEquipUI.framePositions[18] = new Vector2(287.0f, 2934.0f);
        mogaEquipUI.framePositions[19] = new Vector2(256.0f, 3074.0f);
        mogaEquipUI.framePositions[20] = new Vector2(256.0f, 3214.0f);
        mogaEquipUI.framePositions[21] = new Vector2(256.0f, 3354.0f);
        mogaEquipUI.framePositions[22] = new Vector2(288.0f, 2963.0f);
        Vector2 frameSize = new Vector2(148.0f, 72.0f);
        for (int i = 0; i < 22; i++)
        {
            mogaEquipUI.frameSizes[i] = frameSize;
        }
        mogaEquipUI.frameSizes[22] = new Vector2(188.0f, 92.0f);

        mogaEquipUI.GenerateFrame();
    }

    /// <summary>
    /// B and X hint sprites on the bottom panel, placed for the Back and Store buttons.
    /// </summary>
    void GenerateGamePadHint()
    {
        sprButtonB = new KWSprite(imgButtonB);
        sprButtonB.MakeCenterAsAnchor();
        sprButtonB.localScaleX = 2.0f;
        sprButtonB.localScaleY = 2.0f;
        sprButtonB.localPosition = new Vector2(-196.0f, -120.0f);
        equipBottomPanel.AddWidget(sprButtonB, 4);

        sprButtonX = new KWSprite(imgButtonX);
        sprButtonX.MakeCenterAsAnchor();
        sprButtonX.localScaleX = 2.0f;
        sprButtonX.localScaleY = 2.0f;
        sprButtonX.localPosition = new Vector2(404.0f, -120.0f);
        equipBottomPanel.AddWidget(sprButtonX, 4);
    }

    /// <summary>
    /// Moves the hint alpha by 0.025 per frame, up for 20 frames and down for 20. It swings by
    /// about half a unit starting from 0.3.
    /// </summary>
    void GamePadEquipHintUpdate()
    {
        if (!mogaGamePad.GetConnection())
        {
            return;
        }

        if (sprButtonB == null)
        {
            return;
        }
        if (++alphaCount > 39)
        {
            alphaCount = 0;
        }
        if (alphaCount < 20)
        {
            alphaValue += 0.025f;
        }
        else
        {
            alphaValue -= 0.025f;
        }
        sprButtonB.alpha = alphaValue;
        sprButtonX.alpha = alphaValue;
    }

    /// <summary>
    /// While the coin prompt is open only A and B act on it. Otherwise Up and Down move the frame,
    /// B is Back, X opens the store, and A presses the framed button, but only when it is enabled.
    /// </summary>
    void GamePadEquipUpdate()
    {
        mogaGamePad.Update();
        if (!mogaGamePad.GetConnection())
        {
            return;
        }
        if (mogaEquipUI == null)
        {
            GenerateEquipFrame(); //a pad connected after the panel was built
        }

        if (isCoinNotEnoughShow)
        {
            if (mogaGamePad.GetKey(MOGAKeyCode.A))
            {
                CoinNotEnoughCallback(coinNotEnoughBtnYes);
            }

            if (mogaGamePad.GetKey(MOGAKeyCode.B))
            {
                CoinNotEnoughCallback(coinNotEnoughBtnNo);
            }
            return;
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.Up))
        {
            mogaEquipUI.MoveFrame(MOGAMove.Up);
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.Down))
        {
            mogaEquipUI.MoveFrame(MOGAMove.Down);
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.B))
        {
            EquipCallBack(equipBack);
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.X))
        {
            EquipCallBack(equipBuyCoin);
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.A))
        {
            if (mogaEquipUI.frameIndex == 0)
            {
                if (armorLevelUpgrade.enable)
                {
                    EquipCallBack(armorLevelUpgrade);
                }
            }
            else if (mogaEquipUI.frameIndex == 1)
            {
                if (missileLoadingTimeLevelUpgrade.enable)
                {
                    EquipCallBack(missileLoadingTimeLevelUpgrade);
                }
            }
            else if (mogaEquipUI.frameIndex == 2)
            {
                if (missileStationLevelUpgrade.enable)
                {
                    EquipCallBack(missileStationLevelUpgrade);
                }
            }
            else if (mogaEquipUI.frameIndex == 3)
            {
                if (toolboxBuy.enable)
                {
                    EquipCallBack(toolboxBuy);
                }
            }
            else if (mogaEquipUI.frameIndex == 4)
            {
                if (toolboxStationUpgrade.enable)
                {
                    EquipCallBack(toolboxStationUpgrade);
                }
            }
            else if (mogaEquipUI.frameIndex == 5)
            {
                if (doubleBountyBuy.enable)
                {
                    EquipCallBack(doubleBountyBuy);
                }
            }
            else if (mogaEquipUI.frameIndex == 6)
            {
                if (gunBuy[0].enable)
                {
                    EquipCallBack(gunBuy[0]);
                }
            }
            else if (mogaEquipUI.frameIndex == 7)
            {
                if (gunBulletDamageLevelUpgrade[0].enable)
                {
                    EquipCallBack(gunBulletDamageLevelUpgrade[0]);
                }
            }
            else if (mogaEquipUI.frameIndex == 8)
            {
                if (gunBulletSpeedLevelUpgrade[0].enable)
                {
                    EquipCallBack(gunBulletSpeedLevelUpgrade[0]);
                }
            }
            else if (mogaEquipUI.frameIndex == 9)
            {
                if (gunCoolerLevelUpgrade[0].enable)
                {
                    EquipCallBack(gunCoolerLevelUpgrade[0]);
                }
            }
            else if (mogaEquipUI.frameIndex == 10)
            {
                if (gunBuy[1].enable)
                {
                    EquipCallBack(gunBuy[1]);
                }
            }
            else if (mogaEquipUI.frameIndex == 11)
            {
                if (gunBulletDamageLevelUpgrade[1].enable)
                {
                    EquipCallBack(gunBulletDamageLevelUpgrade[1]);
                }
            }
            else if (mogaEquipUI.frameIndex == 12)
            {
                if (gunBulletSpeedLevelUpgrade[1].enable)
                {
                    EquipCallBack(gunBulletSpeedLevelUpgrade[1]);
                }
            }
            else if (mogaEquipUI.frameIndex == 13)
            {
                if (gunCoolerLevelUpgrade[1].enable)
                {
                    EquipCallBack(gunCoolerLevelUpgrade[1]);
                }
            }
            else if (mogaEquipUI.frameIndex == 14)
            {
                if (gunBuy[2].enable)
                {
                    EquipCallBack(gunBuy[2]);
                }
            }
            else if (mogaEquipUI.frameIndex == 15)
            {
                if (gunBulletDamageLevelUpgrade[2].enable)
                {
                    EquipCallBack(gunBulletDamageLevelUpgrade[2]);
                }
            }
            else if (mogaEquipUI.frameIndex == 16)
            {
                if (gunBulletSpeedLevelUpgrade[2].enable)
                {
                    EquipCallBack(gunBulletSpeedLevelUpgrade[2]);
                }
            }
            else if (mogaEquipUI.frameIndex == 17)
            {
                if (gunCoolerLevelUpgrade[2].enable)
                {
                    EquipCallBack(gunCoolerLevelUpgrade[2]);
                }
            }
            else if (mogaEquipUI.frameIndex == 18)
            {
                if (gunBuy[3].enable)
                {
                    EquipCallBack(gunBuy[3]);
                }
            }
            else if (mogaEquipUI.frameIndex == 19)
            {
                if (gunBulletDamageLevelUpgrade[3].enable)
                {
                    EquipCallBack(gunBulletDamageLevelUpgrade[3]);
                }
            }
            else if (mogaEquipUI.frameIndex == 20)
            {
                if (gunBulletSpeedLevelUpgrade[3].enable)
                {
                    EquipCallBack(gunBulletSpeedLevelUpgrade[3]);
                }
            }
            else if (mogaEquipUI.frameIndex == 21)
            {
                if (gunCoolerLevelUpgrade[3].enable)
                {
                    EquipCallBack(gunCoolerLevelUpgrade[3]);
                }
            }
            else if (mogaEquipUI.frameIndex == 22)
            {
                if (topSecretUnlock.enable)
                {
                    EquipCallBack(topSecretUnlock);
                }
            }
        }
    }

    /// <summary>
    /// Five frames, one for each visible coin package row.
    /// </summary>
    void GenerateStoreFrame()
    {
        if (!mogaGamePad.GetConnection())
        {
            return;
        }

        mogaStoreUI = new MOGAStoreUI();
        mogaStoreUI.storeDragPanel = storeDragPanel;

        mogaStoreUI.framePositions[0] = new Vector2(246.0f, 172.0f);
        mogaStoreUI.framePositions[1] = new Vector2(246.0f, 259.0f);
        mogaStoreUI.framePositions[2] = new Vector2(246.0f, 346.0f);
        mogaStoreUI.framePositions[3] = new Vector2(246.0f, 433.0f);
        mogaStoreUI.framePositions[4] = new Vector2(246.0f, 520.0f);
        for (int i = 0; i < 5; i++)
        {
            mogaStoreUI.frameSizes[i] = new Vector2(112.0f, 42.0f);
        }

        mogaStoreUI.GenerateFrame();
    }

    /// <summary>
    /// Frame n is offset by 2 because rows 0 and 1 are hidden.
    /// </summary>
    void GamePadStoreUpdate()
    {
        mogaGamePad.Update();
        if (!mogaGamePad.GetConnection())
        {
            return;
        }
        if (mogaStoreUI == null)
        {
            GenerateStoreFrame(); //a pad connected after the panel was built
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.Up))
        {
            mogaStoreUI.MoveFrame(MOGAMove.Up);
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.Down))
        {
            mogaStoreUI.MoveFrame(MOGAMove.Down);
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.B))
        {
            StoreCallBack(storeBtnBack);
        }

        if (mogaGamePad.GetKey(MOGAKeyCode.A))
        {
            StoreCallBack(storeBtnBuy[mogaStoreUI.frameIndex + 2]);
        }
    }
}
