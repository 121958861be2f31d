/*
 * Builds and runs the main menu: a top board and a bottom panel drawn through a KWGui2D widget
 * tree, four buttons, background music, ads and gamepad navigation. Awake fetches Config and the
 * gamepad, Start loads textures and builds the widgets, and each Update ticks the ad timers,
 * rescales the boards on resolution change, feeds input to the widget tree and dispatches gamepad
 * keys. Touch and gamepad presses both go through CallBack to per-button handlers. The mission and
 * endless handlers set the mode in Config and load WarRoom. The static flags decide whether the
 * menu or the settings panel receives gamepad input.
 */
using UnityEngine;
using System.Collections;
using Solneno;
using AppAdvisory.Ads;

public class GuiMainMenu : MonoBehaviour
{
	//------------------------------------------
    // 单件实例
	//------------------------------------------
    private static GuiMainMenu _instance;
    /// <summary>
    /// Set in Awake and not cleared, so it refers to the most recently awakened menu.
    /// </summary>
    public static GuiMainMenu instance
    {
		get { return _instance; }
	}

	//------------------------------------------
    // UI样式
	//------------------------------------------
	public GameObject btnSetting2;
	/// <summary>
	/// These scene objects, together with btnSetting2, are hidden while the settings panel is open
	/// and shown again by OnSettingPanelClosed.
	/// </summary>
	public GameObject btnMission2;
    public GameObject btnEndless2;
    public GameObject btnMore2;

	//------------------------------------------
    // 配置
	//------------------------------------------
    Config config;

	//------------------------------------------
    // 缩放比例
	//------------------------------------------
    float bgScaleX;
    /// <summary>
    /// bgScaleX and this factor are the screen size divided by the 960x640 reference. The boards
    /// use bgScaleX on both axes so they keep their aspect ratio, while this factor only places
    /// more-games widgets vertically.
    /// </summary>
    float bgScaleY;

    // more game url
    string xianMianURL = "http://promo.example/index/1732?from=Turret";
    string moreGamesURL = "http://games.example/aerialduel/adnews";

    // more game urls
    string lostChickURL = "http://itunes.apple.com/us/app/little-lost-chick/id448911116?mt=8";
    /// <summary>
    /// Opened by the second icon on the more-games panel; the field above is opened by the first.
    /// </summary>
    string robladeURL = "http://itunes.apple.com/us/app/roblade-design-fight/id515664532?mt=8";


	//------------------------------------------
    // GUI资源定义
	//------------------------------------------
    Texture imgBoard1;
    Texture imgBoard2;
    Texture imgBtnMission1;
    Texture imgBtnMission2;
    Texture imgBtnEndless1;
    Texture imgBtnEndless2;
    Texture imgBtnEndless3;
    Texture imgBtnSetting1;
    Texture imgBtnSetting2;
	Texture imgBtnMore1;
	Texture imgBtnMore2;
	Texture imgBtnXianMian;
	
    /// <summary>
    /// Root of the widget tree, drawn in OnGUI and updated in Update. The layer numbers passed to
    /// AddWidget order the children, and the code treats 100 as the top.
    /// </summary>
    KWGui2D mainUI2D;
    KWSprite topBoard;
    KWButton btnXianMian;

    /// <summary>
    /// Positioned at the bottom centre of the screen. Its board anchors at ratio (0.5, 1), so the
    /// board rises upward from that point.
    /// </summary>
    KWPanel bottomPanel;
    KWSprite bottomBoard;
    KWButton btnMission;
    KWButton btnEndless;
    KWButton btnSetting;
	KWButton btnMore;
	
    // more game resources
    bool moreGameImageLoaded = false;

    /// <summary>
    /// Textures for the more-games panel, loaded only on first need by LoadMoreGameImages, which
    /// checks moreGameImageLoaded.
    /// </summary>
    Texture imgMoreGameBG;

    Texture imgLostChickTitle;
    Texture imgLostChick1;
    Texture imgLostChick2;

    Texture imgRobladeTitle;
    Texture imgRoblade1;
    Texture imgRoblade2;

    Texture imgBack1;
    Texture imgBack2;

    KWPopupPanel moreGamePanel;
    KWPopupPanel iPadGiftPanel;

	// fonts
	public Texture2D kwFontArialbdYellow;
    /// <summary>
    /// Built in Start from the public texture and used by the gift panel label.
    /// </summary>
    KWFontarialbd fontYellow;	
    // music
    public AudioSource music;
    public AudioSource buttonSound;

    // for screen resolution
    bool deviceIs_iPad;
    /// <summary>
    /// Last screen size that was handled. Both values start at zero, so the first Update normally
    /// runs the rescale block.
    /// </summary>
    int screenWidth;
    int screenHeight;  
    float fgScale;
    /// <summary>
    /// Seconds until the next ad attempt, and seconds until another ad may show. ShowAd acts only
    /// when both are below zero, and Update counts both down.
    /// </summary>
    float _lastTryADTimer;
    float _lastShowADTimer;

    //--------------------------------------------
    // MOGA相关变量
    //--------------------------------------------
    private MOGAMainMenuUI      mogaMainMenuUI;                         // MOGA菜单UI的实例  
    /// <summary>
    /// Becomes true once the gamepad highlight frames are built; after that, GenerateFrame returns
    /// at once.
    /// </summary>
    private bool                isGenerateFrame;                        // 是否已经生成框架图

    //--------------------------------------------
    // MOGA Pocket Pro镜像
    //--------------------------------------------
    private KWSprite            sprMogaPocket;
    private KWSprite            sprMogaPro;
    private Texture             imgMogaPocket;
    private Texture             imgMogaPro;
    /// <summary>
    /// While true, gamepad A only hides the key panel, and the other gamepad keys are ignored.
    /// </summary>
    private bool                isGamePadKeyPanelShow;
    private KWPopupPanel        gamePadKeyPanel;
    private MOGAGamePad         mogaGamePad;
    /// <summary>
    /// Update checks this flag only when isGamePadMainMenuUpdate is false; if it is true, gamepad
    /// input goes to Config.GamePadSettingUpdate.
    /// </summary>
    public static bool          isGamePadSettingUpdate;


    // static 变量
    public static bool isGamePadMainMenuUpdate = true;

	//-------------------------------------------
    // Unity生命周期事件
	//-------------------------------------------
    void Awake()
    {
        _instance = this;
        // Fetched in Awake so that music can start before Start runs. Start fetches it again only
        // if it is still null.
        config = Config.GetInstance();
        if (config.musicOn)
            music.Play();
        
        // MOGA GamePad
        GamePadAwake();
        // Negative values let the first ShowAd call, made from Start, go ahead immediately.
        _lastTryADTimer = -1;
        _lastShowADTimer = -1;
    }

	//------------------------------------------
    // Use this for initialization
	//------------------------------------------
    void Start()
    {
        // config
        if (config == null)
            config = Config.GetInstance();
        config.InitSocialSystem();

        deviceIs_iPad = SystemInfo.deviceModel.Equals("iPad");

        // Must come before widget creation, because it sets the scale factors and textures used
        // below.
        LoadImages();

        fontYellow = new KWFontarialbd(kwFontArialbdYellow);

        // general
        mainUI2D = new KWGui2D();

        // Left at the default position. It is scaled by bgScaleX on both axes, so it fills the
        // width and keeps its aspect ratio.
        topBoard = new KWSprite(imgBoard1);
        topBoard.localScaleX = bgScaleX;
        topBoard.localScaleY = bgScaleX;

        bottomPanel = new KWPanel();
        // The origin is at the bottom centre of the screen. This is repeated in Update whenever
        // the resolution changes.
        bottomPanel.localPosition = new Vector2(Screen.width / 2, Screen.height);
        bottomPanel.localScaleX = bgScaleX;
        bottomPanel.localScaleY = bgScaleX;

        bottomBoard = new KWSprite(imgBoard2);
        bottomBoard.SetAnchorInRatio(new Vector2(0.5f, 1.0f));
        // The top board goes on layer 0 and the bottom panel on layer 1.
        mainUI2D.AddWidget(topBoard, 0);
        mainUI2D.AddWidget(bottomPanel, 1);
        bottomPanel.AddWidget(bottomBoard, 0);

        // buttons
        btnSetting = new KWButton(imgBtnSetting1, imgBtnSetting2);
        btnSetting.MakeCenterAsAnchor();
        // Button positions are in 960-wide reference pixels around the bottom centre. With
        // bgScaleX 2 (a 1920-wide screen), -312 becomes 624 screen pixels left of centre.
        btnSetting.localPosition = new Vector2(-312.0f, -50.0f);
        // All four buttons share CallBack, which tells them apart by reference.
        btnSetting.action = CallBack;

        btnMission = new KWButton(imgBtnMission1, imgBtnMission2);
        btnMission.MakeCenterAsAnchor();
        btnMission.localPosition = new Vector2(-106.0f, -50.0f);
        btnMission.action = CallBack;

        btnEndless = new KWButton(imgBtnEndless1, imgBtnEndless2, imgBtnEndless3);
        btnEndless.MakeCenterAsAnchor();
        btnEndless.localPosition = new Vector2(106.0f, -50.0f);
		// Read only when the menu is built, so finishing training takes effect the next time Start
		// runs.
		btnEndless.enable = Config.GetInstance().trainingMissionCompleted;   // 训练任务完成以后，才可以选生存模式
        btnEndless.action = CallBack;

        btnMore = new KWButton(imgBtnMore1, imgBtnMore2);
        btnMore.MakeCenterAsAnchor();
        btnMore.localPosition = new Vector2(314.0f, -50.0f);
        btnMore.action = CallBack;

        // The timers are still -1 from Awake, so this first call attempts an ad.
        ShowAd();

    }

    /// <summary>
    /// Attempts an ad only when both cooldowns have run out. Each attempt restarts the 15-second
    /// retry timer, and a shown ad also starts a 600-second cooldown. No ad appears until a game
    /// has been played once. Example: an ad shown at t=0 lets the retry timer expire at 15, but the
    /// show timer blocks further ads until 600.
    /// </summary>
    private void ShowAd()
    {
        //ad
        if (_lastShowADTimer < 0 && _lastTryADTimer < 0)
        {
            AdsManager adsManager = Singleton<AdsManager>.instance;
            // Set before any early return, so a null Config or an unplayed game still waits 15
            // seconds before the next try.
            _lastTryADTimer = 15;
            if (adsManager.CanShowAds())
            {
                Config cfg = Config.GetInstance();
                if (cfg == null) return;
                if (!cfg.gamePlayedOnce)
                {
                    Debug.Log(" MainPage not to show ad -----------------------!!!!!"); return;
                }
                Debug.Log(" MainPage show ad -----------------------!!!!!");
                adsManager.ShowRandAds();
                _lastShowADTimer = 600;
            }
            else
            {
                Debug.Log(" MainPage no ad to show -----------------------!!!!!");
            }
        }
    }
    
    //------------------------------------------
    // draw gui here
    //------------------------------------------
    void OnGUI()
    {

        // OnGUI can run several times per frame, and each call redraws the whole widget tree.
        mainUI2D.Draw();
    }

    void AndroidBackButtonCheck()
    {

        if (Application.platform == RuntimePlatform.Android)
        {// press back on ANDROID
            // On Android, Escape is the back key, so back on the menu quits the app.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
				Application.Quit(); 
            }
        }
    }

    //------------------------------------------
    // Update
    //------------------------------------------
    void Update()
    {

        // ad
        _lastTryADTimer -= Time.deltaTime;
        // Both timers keep falling below zero while idle; ShowAd only compares them with zero.
        _lastShowADTimer -= Time.deltaTime;
        ShowAd();

        // screen adaptation
        if (Screen.width != screenWidth || Screen.height != screenHeight)
        {
            // Same formulas as LoadImages. Example: 1136x640 gives bgScaleX 1.183, bgScaleY 1.0
            // and fgScale 1.0.
            bgScaleX = Screen.width / 960.0f;
            bgScaleY = Screen.height / 640.0f;
            fgScale = Mathf.Min(bgScaleX, bgScaleY);

            // Only the boards and the bottom panel are refreshed; panels that already exist keep
            // their earlier scale and positions.
            topBoard.localScaleX = bgScaleX;
            topBoard.localScaleY = bgScaleX;

            bottomPanel.localPosition = new Vector2(Screen.width / 2, Screen.height);
            bottomPanel.localScaleX = bgScaleX;
            bottomPanel.localScaleY = bgScaleX;

            // Stored last, so this block runs once per size change.
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }


        // touch screen
        mainUI2D.Update();


        // back button on Android
        AndroidBackButtonCheck();


        // music button
        if (config.musicOn && !music.isPlaying)
        {
            // Checked every frame, so the music follows the setting when it is changed elsewhere,
            // such as in the settings panel.
            music.Play();
        }
        else if (!config.musicOn && music.isPlaying)
        {
            music.Stop();
        }


        // MOGA
        GenerateFrame();

        // Menu navigation and settings input exclude each other; the settings branch runs only
        // while the menu flag is off.
        if (isGamePadMainMenuUpdate)
        {
            GamePadMainMenuUpdate();
        }

        // 更新游戏手柄设置
        else if (isGamePadSettingUpdate)
        {
            config.GamePadSettingUpdate();
        }
	
	}
	

    //------------------------------------------
    // Private methods
    //------------------------------------------
    void ShowGiftPanel(){
        // show gift panel
        iPadGiftPanel = new KWPopupPanel();
        // Centred on screen and scaled by fgScale so the box fits both dimensions. Layer 10 places
        // it above the menu boards.
        iPadGiftPanel.localPosition = new Vector2(Screen.width/2, Screen.height/2);
        iPadGiftPanel.localScaleX = fgScale;
        iPadGiftPanel.localScaleY = fgScale;
        mainUI2D.AddWidget(iPadGiftPanel, 10);

        // fade background
        KWSprite background = new KWSprite(config.imgBlackCover);
        background.MakeCenterAsAnchor();
        // Twice the screen size in pixels before the panel's fgScale. Because it is centred at the
        // screen centre, it covers the whole screen whenever fgScale is at least 0.5.
        background.localScaleX = Screen.width * 2.0f / config.imgBlackCover.width;
        background.localScaleY = Screen.height * 2.0f / config.imgBlackCover.height;
        background.alpha = 0.5f;
        iPadGiftPanel.AddWidget(background, 0);
        
        // message box
        KWSprite msgBox = new KWSprite(config.imgMsgBox);
        msgBox.MakeCenterAsAnchor();
        msgBox.localScaleX = 1.6f;
        msgBox.localScaleY = 1.6f;
        iPadGiftPanel.AddWidget(msgBox, 1);

        KWLabel lbGift = new KWLabel(720, 250, fontYellow);
        lbGift.localScaleX = 0.8f;
        lbGift.localScaleY = 0.8f;
        lbGift.localPosition = new Vector2(-250, -140);
        lbGift.text = "We are sorry for the inconvenience \n" +
            "caused by the bug of touch control \n" +
            "on iPad in previous release. \n" +
            "It has been fixed and you are gifted \n" +
            "with 2000 coins.";
        iPadGiftPanel.AddWidget(lbGift, 2);

        KWButton btnOK = new KWButton(config.imgMsgBoxOK1, config.imgMsgBoxOK2);
        btnOK.MakeCenterAsAnchor();
        btnOK.localPosition = new Vector2(0f, 110);
        // OK removes the whole panel and drops the reference, so a later ShowGiftPanel builds a
        // fresh one.
        btnOK.action = GiftPanelCallbackOK;
        iPadGiftPanel.AddWidget(btnOK, 2);
    }

    void GiftPanelCallbackOK(KWWidget widget)
    {
        mainUI2D.RemoveWidget(iPadGiftPanel);
        iPadGiftPanel = null;
    }

    void ShowLoadingPanel()
    {
        // Config supplies the panel; it is centred horizontally and placed three quarters of the
        // way down the screen.
        KWPopupPanel loadingPanel = Config.GetInstance().GetLoadingPanel();
        loadingPanel.localPosition = new Vector2(Screen.width / 2, 0.75f * Screen.height);
        mainUI2D.AddWidget(loadingPanel, 100);    // 100 - top most
    }

    //------------------------------------------
    // GUI回调函数
    //------------------------------------------
    void CallBack(KWWidget widget)
    {
 		// An unrecognised widget does nothing. Gamepad A also calls this method with the chosen
 		// button, so touch and gamepad share the handlers below.
 		if (btnMission == widget) {
            OnButtonMission();
        } else if (btnEndless == widget) {
            OnButtonEndless();
        } else if (btnSetting == widget) {
            OnButtonSetting();
        } else if (btnMore == widget) {
            OnButtonMore();
        }
    }

    public void OnButtonMore()
    {
		if (Config.GetInstance().soundOn)
		  buttonSound.Play();
        // Handled by the shared MoregameManager singleton, not by this class's own more-games
        // panel.
        Singleton<MoregameManager>.instance.ShowMoreGame();
    }

    public void OnButtonEndless()
    {
        if (Config.GetInstance().soundOn)
            buttonSound.Play();

        // Stored in Config, so it outlives this scene; EnemyHealth reads it to pick bar materials.
        Config.GetInstance().endlessMode = true;
		UnloadMoreGameImages();
		ShowLoadingPanel();
		// The load is not awaited; the loading panel stays up until the new scene replaces this
		// one.
		Application.LoadLevelAsync("WarRoom");
    }
	
	public void OnButtonSetting()
	{
		if (Config.GetInstance().soundOn)
			buttonSound.Play();
	
        // OnSettingPanelClosed reverses the flag changes and hidden objects below.
        config.ShowSettingPanel(mainUI2D, buttonSound);
        // Gamepad input moves from the menu to the settings panel until the panel is closed.
        isGamePadSettingUpdate = true;
        isGamePadMainMenuUpdate = false;
        btnSetting2.SetActive(false);
        btnMission2.SetActive(false);
        btnEndless2.SetActive(false);
        btnMore2.SetActive(false);
	}
	
	
	/// <summary>
	/// Follows the same path as OnButtonEndless, but clears endlessMode.
	/// </summary>
	public void OnButtonMission()
	{
		if (Config.GetInstance().soundOn)
			buttonSound.Play();
				
		Config.GetInstance().endlessMode = false;
        UnloadMoreGameImages();
		ShowLoadingPanel();
		Application.LoadLevelAsync("WarRoom");
	}

    // 设置界面被关闭时调用
    public void OnSettingPanelClosed()
    {
        // Gives gamepad input back to the menu and retries an ad, still subject to both timers.
        isGamePadMainMenuUpdate = true;
        isGamePadSettingUpdate = false;
        ShowAd();
        btnSetting2.SetActive(true);
        btnMission2.SetActive(true);
        btnEndless2.SetActive(true);
        btnMore2.SetActive(true);
    }

    IEnumerator LoadStartPage()
    {
        // Loads by build index rather than by name, and polls every frame until the load is done.
        AsyncOperation async = Application.LoadLevelAsync(2);
        while (!async.isDone)
        {
            yield return null;
        }
    }

    // open more game url
    void OpenLostChickURL(KWWidget widget)
    {
        Application.OpenURL(lostChickURL);
    }

    void OpenRobladeURL(KWWidget widget)
    {
        Application.OpenURL(robladeURL);
    }

    void MoreGameBack(KWWidget widget)
    {
        if (Config.GetInstance().soundOn)
            buttonSound.Play();

        // Hides the panel rather than destroying it, so reopening skips the rebuild;
        // UnloadMoreGameImages removes it for real.
        moreGamePanel.visible = false;
    }

    /// <summary>
    /// Builds the panel on the first call and only shows it again afterwards. Positions are 960x640
    /// reference coordinates scaled per axis, while icons use fgScale times 1.2 so they keep their
    /// aspect. Example: on 1136x640 the first icon centre lands at (284, 320) and the icons scale
    /// to 1.2.
    /// </summary>
    void ShowMoreGamePanel()
    {
        if (moreGamePanel == null)
        {
            // Must run before the widgets below, which read these textures.
            LoadMoreGameImages();

            moreGamePanel = new KWPopupPanel();
            mainUI2D.AddWidget(moreGamePanel, 1);
            KWSprite background = new KWSprite(imgMoreGameBG);
            // Stretched separately on each axis to fill the screen exactly.
            background.localScaleX = Screen.width / (float)imgMoreGameBG.width;
            background.localScaleY = Screen.height / (float)imgMoreGameBG.height;
            moreGamePanel.AddWidget(background, 1);

            float iconScale = 1.2f;

            KWButton button = new KWButton(imgLostChick1, imgLostChick2);
            button.MakeCenterAsAnchor();
            button.localScaleX = fgScale * iconScale;
            button.localScaleY = fgScale * iconScale;
            button.localPosition = new Vector2(240.0f * bgScaleX, 320.0f * bgScaleY);
            button.action = OpenLostChickURL;
            moreGamePanel.AddWidget(button, 2);

            KWSprite title = new KWSprite(imgLostChickTitle);
            title.MakeCenterAsAnchor();
            title.localScaleX = fgScale * iconScale;
            title.localScaleY = fgScale * iconScale;
            title.localPosition = new Vector2(240.0f * bgScaleX, 510.0f * bgScaleY);
            moreGamePanel.AddWidget(title, 2);

            button = new KWButton(imgRoblade1, imgRoblade2);
            button.MakeCenterAsAnchor();
            button.localScaleX = fgScale * iconScale;
            button.localScaleY = fgScale * iconScale;
            button.localPosition = new Vector2(720.0f * bgScaleX, 320.0f * bgScaleY);
            button.action = OpenRobladeURL;
            moreGamePanel.AddWidget(button, 2);

            title = new KWSprite(imgRobladeTitle);
            title.MakeCenterAsAnchor();
            title.localScaleX = fgScale * iconScale;
            title.localScaleY = fgScale * iconScale;
            title.localPosition = new Vector2(720.0f * bgScaleX, 510.0f * bgScaleY);
            moreGamePanel.AddWidget(title, 2);

            button = new KWButton(imgBack1, imgBack2);
            button.MakeCenterAsAnchor();
            button.localScaleX = fgScale;
            button.localScaleY = fgScale;
            // Places the back button 60 reference pixels in from the right edge, near the top.
            button.localPosition = new Vector2(900.0f * bgScaleX, 34.0f * bgScaleY);
            button.action = MoreGameBack;
            moreGamePanel.AddWidget(button, 2);
        }
        moreGamePanel.visible = true;
    }

    // load image resources
    void LoadImages()
    {
        // Sets the initial scale factors that Start uses before Update's first rescale.
        bgScaleX = Screen.width / 960.0f;
        bgScaleY = Screen.height / 640.0f;
        fgScale = Mathf.Min(bgScaleX, bgScaleY);

        imgBoard1 = (Texture2D)Resources.Load("Image960/MainMenu/board-1", typeof(Texture2D));
        imgBoard2 = (Texture2D)Resources.Load("Image960/MainMenu/board-2", typeof(Texture2D));
        imgBtnMission1 = (Texture2D)Resources.Load("Image960/MainMenu/mission-1", typeof(Texture2D));
        imgBtnMission2 = (Texture2D)Resources.Load("Image960/MainMenu/mission-2", typeof(Texture2D));
        imgBtnEndless1 = (Texture2D)Resources.Load("Image960/MainMenu/endless-1", typeof(Texture2D));
        imgBtnEndless2 = (Texture2D)Resources.Load("Image960/MainMenu/endless-2", typeof(Texture2D));
        imgBtnEndless3 = (Texture2D)Resources.Load("Image960/MainMenu/endless-3", typeof(Texture2D));
        imgBtnSetting1 = (Texture2D)Resources.Load("Image960/MainMenu/setting-1", typeof(Texture2D));
        imgBtnSetting2 = (Texture2D)Resources.Load("Image960/MainMenu/setting-2", typeof(Texture2D));
        imgBtnMore1 = (Texture2D)Resources.Load("Image960/MainMenu/more-1", typeof(Texture2D));
        imgBtnMore2 = (Texture2D)Resources.Load("Image960/MainMenu/more-2", typeof(Texture2D));
        imgBtnXianMian = (Texture2D)Resources.Load("Image960/Other/限时免费", typeof(Texture2D));
    }

    // load more game images
    void LoadMoreGameImages()
    {
        // Only the first call loads anything; later calls return at once.
        if (moreGameImageLoaded)
        {
            return;
        }

        moreGameImageLoaded = true;

        imgMoreGameBG = (Texture2D)Resources.Load("Image960/MoreGame/MoreGameBG", typeof(Texture2D));

        imgLostChickTitle = (Texture2D)Resources.Load("Image960/MoreGame/名字-1", typeof(Texture2D));
        imgLostChick1 = (Texture2D)Resources.Load("Image960/MoreGame/图标1-1", typeof(Texture2D));
        imgLostChick2 = (Texture2D)Resources.Load("Image960/MoreGame/图标1-2", typeof(Texture2D));

        imgRobladeTitle = (Texture2D)Resources.Load("Image960/MoreGame/名字-2", typeof(Texture2D));
        imgRoblade1 = (Texture2D)Resources.Load("Image960/MoreGame/图标2-1", typeof(Texture2D));
        imgRoblade2 = (Texture2D)Resources.Load("Image960/MoreGame/图标2-2", typeof(Texture2D));

        imgBack1 = (Texture2D)Resources.Load("Image960/MoreGame/back-1", typeof(Texture2D));
        imgBack2 = (Texture2D)Resources.Load("Image960/MoreGame/back-2", typeof(Texture2D));
    }

    void UnloadMoreGameImages()
    {
        // Removes the panel first, so no widget still holds these textures when unused assets are
        // released.
        if (moreGamePanel != null)
        {
            mainUI2D.RemoveWidget(moreGamePanel);
            moreGamePanel = null;
        }

        // If the images were never loaded, there is nothing more to release.
        if (!moreGameImageLoaded)
        {
            return;
        }

        imgMoreGameBG = null;

        imgLostChick1 = null;
        imgLostChick2 = null;

        imgRoblade1 = null;
        imgRoblade2 = null;

        imgBack2 = null;

        // Asks Unity to free assets that nothing references any more, such as the textures whose
        // fields were just set to null.
        Resources.UnloadUnusedAssets();
    }

    // GamePad Functions
    void GenerateFrame()
    {
        // Called every Update, but it builds only once, and only after the gamepad reports a
        // connection. It passes the four buttons' positions and unpressed texture sizes in the
        // order setting, mission, endless, more. That index order must match the frameIndex checks
        // in GamePadMainMenuUpdate. It then shows the key panel.
        if (isGenerateFrame)
            return;

        if (!mogaGamePad.GetConnection())
            return;

        isGenerateFrame = true;
        mogaMainMenuUI = new MOGAMainMenuUI();
        mogaMainMenuUI.bottomPanel = bottomPanel;

        // 向框架图信息中添加各个按钮的位置和大小
        mogaMainMenuUI.framePositions[0] = btnSetting.localPosition;
        mogaMainMenuUI.framePositions[1] = btnMission.localPosition;
        mogaMainMenuUI.framePositions[2] = btnEndless.localPosition;
        mogaMainMenuUI.framePositions[3] = btnMore.localPosition;

        mogaMainMenuUI.frameSizes[0] = new Vector2(imgBtnSetting1.width, imgBtnSetting1.height);
        mogaMainMenuUI.frameSizes[1] = new Vector2(imgBtnMission1.width, imgBtnMission1.height);
        mogaMainMenuUI.frameSizes[2] = new Vector2(imgBtnEndless1.width, imgBtnEndless1.height);
        mogaMainMenuUI.frameSizes[3] = new Vector2(imgBtnMore1.width, imgBtnMore1.height);

        mogaMainMenuUI.GenerateFrame();

        ShowGamePadKeyPanel();
    }


    // GamePadKey Functions
    void LoadGamePadKeyImage()
    {
        imgMogaPocket = (Texture2D)Resources.Load("Image960/MainMenu/MOGA-Pocket", typeof(Texture2D));
        imgMogaPro = (Texture2D)Resources.Load("Image960/MainMenu/MOGA-Pro", typeof(Texture2D));
    }

    void ShowGamePadKeyPanel()
    {
        // 是否载入
        if (gamePadKeyPanel == null)
        {
            // 载入纹理
            LoadGamePadKeyImage();

            // 创建panel
            gamePadKeyPanel = new KWPopupPanel();
            gamePadKeyPanel.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            mainUI2D.AddWidget(gamePadKeyPanel, 8);

            // 判断GamePad类型并显示
            int padVersion = mogaGamePad.GetPadVersion();
            // Version 1 and version 2 each pick a picture. Any other version leaves the panel
            // empty but still marks it shown, so A is needed to clear that state.
            if (padVersion == 1)
            {
                sprMogaPocket = new KWSprite(imgMogaPocket);
                sprMogaPocket.MakeCenterAsAnchor();
                gamePadKeyPanel.AddWidget(sprMogaPocket, 1);
            }
            else if (padVersion == 2)
            {
                sprMogaPro = new KWSprite(imgMogaPro);
                sprMogaPro.MakeCenterAsAnchor();
                gamePadKeyPanel.AddWidget(sprMogaPro, 1);
            }
        }


        // Built only once; later calls just make it visible again.
        gamePadKeyPanel.visible = true;
        isGamePadKeyPanelShow = true;
    }

    void HideGamePadKeyPanel()
    {
        isGamePadKeyPanelShow = false;
        gamePadKeyPanel.visible = false;
    }

    // MOGAGamePad Functions
    //--------------------------------------------
    // 初始化GamePad
    void GamePadAwake()
    {
        // Stored once here, so GenerateFrame and GamePadMainMenuUpdate can use it from the first
        // Update.
        mogaGamePad = MOGAGamePad.Instance;
    }

    // 主页面GamePad更新
    void GamePadMainMenuUpdate()
    {
        // Polled before either early return, so the pad is updated even before the frames exist.
        mogaGamePad.Update();

        // 主界面框架是否已经生成
        if (!isGenerateFrame)
            return;

        // 连接判断
        if (!mogaGamePad.GetConnection())
            return;

        // A键确定选择
        if (mogaGamePad.GetKey(MOGAKeyCode.A))
        {
            // While the key panel is up, A only dismisses it. Frames 0 to 2 also stop menu gamepad
            // handling, because they open settings or leave the scene; frame 3 leaves it on so the
            // menu stays navigable.
            if (isGamePadKeyPanelShow)
            {
                // 关闭KeyPanel
                HideGamePadKeyPanel();
            }
            else if (mogaMainMenuUI.frameIndex == 0)
            {
                // 设置按钮
                CallBack(btnSetting);
                isGamePadMainMenuUpdate = false;
            }
            else if (mogaMainMenuUI.frameIndex == 1)
            {
                // 关卡选择界面
                CallBack(btnMission);
                isGamePadMainMenuUpdate = false;
            }
            else if (mogaMainMenuUI.frameIndex == 2)
            {
                // 生存模式按钮
                CallBack(btnEndless);
                isGamePadMainMenuUpdate = false;
            }
            else if (mogaMainMenuUI.frameIndex == 3)
            {
                // 更多按钮
                CallBack(btnMore);
            }
        }

        // Start and the direction keys are ignored until the key panel is dismissed.
        if (isGamePadKeyPanelShow)
            return;

		
		// Start is a shortcut for the mission button; unlike A, it does not clear the menu update
		// flag.
		if (mogaGamePad.GetKey(MOGAKeyCode.Start))
		  CallBack(btnMission);

        // Only left and right move the frame, matching the single row of buttons.
        if (mogaGamePad.GetKey(MOGAKeyCode.Left))
            mogaMainMenuUI.MoveFrame(MOGAMove.Left);
        if (mogaGamePad.GetKey(MOGAKeyCode.Right))
            mogaMainMenuUI.MoveFrame(MOGAMove.Right);


    }
}
