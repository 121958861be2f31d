/*
 * Runs the in-flight screen of a turret shooting game. Start builds a 2D HUD of bars, labels,
 * buttons and a radar, and each Update turns touch, tilt, mouse or gamepad input into turret yaw,
 * pitch and gun fire. Update also copies player and enemyBase state onto the HUD and advances a
 * step-by-step tutorial in training missions. Update is a chain of early returns: tutorial text, a
 * zero time scale, post-game prompts, the game-over count-up and the mission-complete and death
 * delays each stop everything below them. When enemyBase reports game over, rewards are worked out
 * once, saved into the shared Config, then counted up on a game-over panel and followed by rank-up
 * or upgrade prompts.
 */
using UnityEngine;
using System;
using System.Collections;
using AppAdvisory.Ads;
using Solneno;
using System.IO;


public class PlayUI : MonoBehaviour
{
	/// <summary>
	/// Shared settings and save data from Config.GetInstance(). This class writes rewards, counters
	/// and high scores into it and persists them with SaveConfig.
	/// </summary>
	Config config;
	
	/// <summary>
	/// Ratios of the real screen to a 960x640 layout. scale is the smaller of the two, so panels
	/// keep their aspect. Example: a 1920x1080 screen gives scaleX 2, scaleY 1.6875 and scale
	/// 1.6875.
	/// </summary>
	public float scaleX, scaleY, scale;
	bool deviceIs_iPad;
	/// <summary>
	/// A touch that begins with both x and y greater than this point starts gun fire. It is only
	/// assigned in Update's layout switch, which always runs on the first frame because Start
	/// stores controlByTilt as the opposite of the config value.
	/// </summary>
	Vector2 shootingAreaStartPos;
	
	public EnemyBase enemyBase;
	public Camera uiCamera;
	public Player player;
	public Transform room;
	public Transform aim;
	
	public float maxPitchSpeed;
	public float maxYawSpeed;
	/// <summary>
	/// Pitch clamp in degrees: x is the lower bound and y the upper. AccelControl also uses x as
	/// the pitch reached at full tilt.
	/// </summary>
	public Vector2 pitchLimit = new Vector2(-35, 10);
	public float turretAutoRotateSpeed = 60;
	/// <summary>
	/// Degrees of pitch or yaw for a drag across the whole screen height or width. Start divides
	/// these by the screen size to get degrees per pixel.
	/// </summary>
	float touchControlPitchRatioBase = 90;
	float touchControlYawRatioBase = 300;
	
	/// <summary>
	/// Tilt calibration for GetAcceleration. Each Mid is the sensor reading treated as no movement,
	/// and each Scope is the span of readings that maps to a deflection of 1 before sensitivity is
	/// applied.
	/// </summary>
	public float accelerationXMid; 
	public float accelerationXScope;
	public float accelerationYMid;
	public float accelerationYScope;
	
	public Texture2D kwFontArialbdWhite;
	public Texture2D kwFontArialbdYellow;
	public Texture2D kwFontDigit;
	public Texture2D kwFontBITSUMISWhite;
	KWFontarialbd fontWhite;
	KWFontarialbd fontYellow;
	KWFontDigit fontDigit;
	KWFontBITSUMIS fontBITSUMISWhite;
	
	public AudioSource buttonSound;
	public AudioSource getShotSound;
	public AudioSource getShotUFOSound;
	public AudioSource missionCompletedSound;
	public AudioSource missionFailedSound;
	public AudioSource gameOverSound1;
	public AudioSource gameOverSound2;
	public AudioSource myPlaneSound;
	public AudioSource myPlaneDropSound;
	public AudioSource myPlaneExplosionSound;
	
	/// <summary>
	/// Root widget container. OnGUI draws it and Update updates it. Every HUD element, panel and
	/// overlay is added to it directly or through a child panel.
	/// </summary>
	KWGui2D playUI2D;
	Texture imgRedCover;
	KWSprite woundedRedCover;
	/// <summary>
	/// Hit-flash state: woundedTime is the Time.time of the last hit, and wounded stays set for 3
	/// seconds after it.
	/// </summary>
	bool wounded = false;
	float woundedTime;
	
	Texture imgTrainingBG;
	
	KWPanel topRightPanel;
	Texture imgBtnPause1, imgBtnPause2;
	KWButton btnPause;
	
	// Health Bar
	Texture imgHealthBG, imgHealthBar;
	KWProgressBar healthBar;
	
	// Heat Bar
	Texture imgHeatBG, imgHeatBar;
	KWProgressBar heatBar;
	
	// Charger Bar
	Texture imgChargerBG, imgChargerBar;
	KWProgressBar chargerBar;
	
	KWPanel missilePanel;
	Texture imgBtnMissile1, imgBtnMissile2, imgBtnMissile3, imgBtnMissile4;
	KWButton btnMissile;
	KWProgressBar missileProgress;
	/// <summary>
	/// Time.time of the last missile launch; reload progress is measured from this value.
	/// </summary>
	float lastMissileFireTime;
	/// <summary>
	/// Per-level counts of launches and repairs. They are reset by RestartLevel and reported to the
	/// CSV log and the analytics events.
	/// </summary>
	int missileFireTimes;
	
	KWPanel repairPanel;
	Texture imgBtnRepair1, imgBtnRepair2, imgBtnRepair3;
	KWButton btnRepair;
	KWLabel lblRepairCount;
	/// <summary>
	/// Repair tools usable in this level. It is shown as "X&lt;n&gt;", and the repair button is
	/// disabled at zero.
	/// </summary>
	int repairCount;
	int repairTimes;
	
	Texture imgTimeIcon;
	KWPanel timePanel;
	KWSprite timeIcon;
	KWLabel timeLabel;
	
	Texture imgKilledIcon;
	KWPanel killedPanel;
	KWSprite killedIcon;
	KWLabel killedLabel;
	
	Texture imgJoystickPedestal;
	Texture imgJoystickHandle;
	KWJoystick joystick;
	KWSprite touchControlHandle;
	/// <summary>
	/// Accumulated turret angles in degrees. Yaw is never wrapped or limited, while pitch is
	/// clamped to pitchLimit after each change.
	/// </summary>
	float pitch,yaw;
	/// <summary>
	/// Window of up to four recent tilt pitches that AccelControl averages. curPitchIndex is the
	/// number of filled entries.
	/// </summary>
	float[] accelPitches;
	int curPitchIndex = 0;
	/// <summary>
	/// The single finger currently steering the turret through the touch pad, and whether such a
	/// finger exists.
	/// </summary>
	bool touchControlBegin = false;
	int touchControlFingerId = 0;
	/// <summary>
	/// Region where a touch must begin to start steering: the left half of the screen, starting
	/// halfway down the height in touch coordinates.
	/// </summary>
	Rect touchControlArea;
	float touchControlPitchRatio;
	float touchControlYawRatio;
	/// <summary>
	/// Last position of the steering finger, so each Moved phase turns into a position delta.
	/// </summary>
	Vector2 lastTouchControlValue;
	Vector2 lastJoystickValue;
	float joystickPitchRatio;
	
	/// <summary>
	/// Radar centre in 960x640 units; Start multiplies it by scale.
	/// </summary>
	Vector2 radarCenter = new Vector2(90,90);
	Texture imgRadarPanel, imgRadarScanner, imgRadarPlane;
	Texture imgRadarDotGreen, imgRadarDotRed, imgRadarDotYellow;
	KWPanel radar;
	KWSprite radarPanel, radarScanner, radarPlane;
	/// <summary>
	/// Radar radius in unscaled image pixels, because the radar panel itself is scaled. An enemy at
	/// radarDetectDistance lands this far from the centre.
	/// </summary>
	float radarRadius;
	public float radarDetectDistance = 2000;
	/// <summary>
	/// Pool of radar dot sprites reused every frame. It grows when more enemies are in range than
	/// there are dots, and spare dots are hidden.
	/// </summary>
	ArrayList radarDots;
	
	
	Texture imgPausePanel;
	Texture imgBtnResume1, imgBtnResume2;
	Texture imgBtnRestart1, imgBtnRestart2;
	Texture imgBtnMenu1, imgBtnMenu2;
	Texture imgBtnSettings1, imgBtnSettings2;
	KWPopupPanel pausePanel;
	KWButton pauseResume, pauseRestart, pauseMenu, pauseSettings;
	/// <summary>
	/// Time scale saved when the pause panel opens and restored when it closes.
	/// </summary>
	float pauseTimeScale;
	
	Texture imgGameOverBG;
	Texture imgTitleGameOver;
	Texture imgTitleMissionCompleted;
	Texture imgTitleMissionFailed;
	Texture imgBtnRetry1, imgBtnRetry2;
	Texture imgExpBar;
	Texture imgDoubleBounty;
	/// <summary>
	/// Shown together with the game-over panel, and hidden once the count-up on that panel has
	/// completed.
	/// </summary>
	KWPopupPanel goDisablePanel; 
	KWPopupPanel goPanel;
	KWSprite goTitleGO;
	KWSprite goTitleMC;
	KWSprite goTitleMF;
	KWLabel goKill;
	KWLabel goTime;
	KWLabel goScore;
	KWLabel goExp;
	KWLabel goCoins;
	KWSprite goDoubleBounty;
	KWSprite goRankIcon;
	KWProgressBar goTotalExpBar;
	KWLabel goTotalExp;
	KWLabel goTotalCoins;
	KWButton goMenu, goRetry;
	float goTimeScale;
	
	/// <summary>
	/// The gamepad's turret and fire input runs only while this is true. Opening pause or game over
	/// clears it, and resume, restart and retry set it again.
	/// </summary>
	bool isGamePadPlayUpdate = true;
	
	
	
	
	Texture imgRankupTitle;
	Texture imgRankupRankIconBG;
	KWPopupPanel rankupPanel;
	KWLabel rankupText;
	KWSprite rankupIcon;
	KWSprite rankupTitleText;
	KWLabel rankupUnlock1;
	KWLabel rankupUnlock2;
	KWButton rankupOK;
	/// <summary>
	/// Set when the game-over rewards raise the rank, so the rank-up panel is shown once after the
	/// count-up.
	/// </summary>
	bool rankup;
	bool showRatingPanel;
	KWPopupPanel ratingPanel;
	
	/// <summary>
	/// Created fresh each time it is shown and removed on either answer.
	/// </summary>
	KWPopupPanel upgradableIndicatePanel;
	bool showUpgradableIndicatePanel;
	
	
	// Tutorial
	bool tutorialPause;
	KWPopupPanel tutorialPanel;
	KWSprite tutorialBG;
	KWLabel tutorialLabel;
	Texture imgTutorialArrow;
	/// <summary>
	/// Bobbing arrow that is re-parented onto the radar, repair, missile or top-right panel to
	/// point at the item a step talks about.
	/// </summary>
	KWPanel tutorialArrowPanel;
	KWSprite tutorialArrow;
	int tutorialArrowMoveDir;
	float lastTutorialMoveTime;
	/// <summary>
	/// Keeps the arrow after the tutorial text closes. It is cleared when the player uses the
	/// repair tool or the missile the arrow points at.
	/// </summary>
	bool showTutorialArrowAfterPause;
	/// <summary>
	/// Dim overlay marking a touch region for a tutorial step. It is removed as soon as the player
	/// uses that region.
	/// </summary>
	KWPanel tutorialPanel2;
	
	/// <summary>
	/// Typewriter state: the full text, whether it is fully shown, its speed in characters per real
	/// second, and the real time the reveal started.
	/// </summary>
	string tutorialText;
	bool tutorialTextDone;
	float tutorialLabelTextSpeed = 30;
	float tutorialLabelStartTime;
	/// <summary>
	/// Tutorial text box layout in 960x640 units, relative to tutorialPanel's centre at the middle
	/// of the screen.
	/// </summary>
	float trainingTextBGWidth = 540;
	float trainingTextBGHeight = 300;
	int trainingTextLblWidth = 640;
	int trainingTextLblHeight = 200;
	float trainingTextStartX = -270;
	float trainingTextStartY = -200;
	float trainingTextOffsetX = 10;
	float trainingTextOffsetY = 10;

	/// <summary>
	/// Set when the settings panel is opened from the pause menu.
	/// </summary>
	public static bool isGamePadSettingUpdate = false;
	
	/// <summary>
	/// Training steps in the order Update advances them. Each step moves to the next only when its
	/// trigger in Update is met.
	/// </summary>
	enum TutorialMissionStep
	{
		Tutorial_Init = 0,
		Tutorial_Inited,
		Tutorial_Find_First_BF109,
		Tutorial_Aim_First_BF109,
		Tutorial_Shoot_First_BF109,
		Tutorial_First_BF109_ShootDown,
		Tutorial_Find_Second_BF_109,
		Tutorial_Repair,
		Tutorial_Repaired,
		Tutorial_Missile,
		Tutorial_Missile_Fired,
		Tutorial_Boss,
		Tutorial_OverHeat,
		Tutorial_End
	};
	TutorialMissionStep tutorialMissionStep;
	
	
	bool gunFiring = false;
	int fireFingerId = 0;
	
	/// <summary>
	/// Once set, Update returns early every frame while the next scene loads.
	/// </summary>
	bool exitingScene = false;
	
	/// <summary>
	/// Delay after the level ends in a loss, during which the screen fades to white over
	/// maxPlayerDeadWaitingTime seconds.
	/// </summary>
	bool playerDeadWaiting = false;
	public float maxPlayerDeadWaitingTime = 0.8f;
	float playerDeadTime;
	
	KWSprite gameOverWhiteCover;
	
	/// <summary>
	/// Delay after a completed mission. The panel appears once missionCompleteTime passes 3 seconds
	/// of scaled time.
	/// </summary>
	bool missionCompleteWaiting = false;
	float missionCompleteTime;
	float levelPassTime;
	
	
	/// <summary>
	/// Experience, coins and rank snapshotted at level start. The game-over count-up then raises
	/// experienceBeforeStart and coinsBeforeStart in place toward the new totals, so they only hold
	/// start values until the panel animates.
	/// </summary>
	int experienceBeforeStart, gameoverExperience, levelExperience;
	int coinsBeforeStart, rankBeforeStart, levelCoins;
	
	
	/// <summary>
	/// Game-over count-up state: labels appear in stages from gameOverPanelStartTime, then
	/// experience and then coins count up over about gameOverPanelAddValueTime seconds each.
	/// </summary>
	float gameOverPanelStartTime;
	bool gameOverPanelAddExp = false;
	bool gameOverPanelAddCoins = false;
	int gameOverPanelAddedValue;
	float gameOverPanelAddValueStartTime;
	float gameOverPanelAddValueTime = 1.0f;
	bool gameOverPanelCompleted = false;
	
	/// <summary>
	/// The control mode whose layout was last applied. After the first Update it equals
	/// config.controlByAcceleration.
	/// </summary>
	bool controlByTilt;
	
	//test
	int myTestCount = 0;
	
	
	MOGAGamePad mogaGamePad;
	MOGAPause mogaPause;
	MOGAGameOver mogaGameOver;
	MOGARankup mogaRankup;
	MOGAUpgradable mogaUpgradable;
	public MOGAPauseUI mogaPauseUI;
	public MOGAGameOverUI mogaGameOverUI;
	/// <summary>
	/// Frame counters for gamepad connection and disconnection, each capped at 60, used by
	/// GamePadPlayUpdate to spot a dropped pad.
	/// </summary>
	int playConnectionCount = 0;
	int playUnconnectionCount = 0;
	
	/// <summary>
	/// Gets the gamepad instance before Start, so GamePadStart and the tutorial tap check can use
	/// it.
	/// </summary>
	void Awake()
	{
		GamePadAwake();
	}
	
	/// <summary>
	/// Builds the HUD. LoadImages must run before any widget is made, because widget sizes and
	/// positions read texture sizes. RestartLevel runs last because it sets visibility on widgets
	/// created here.
	/// </summary>
	protected virtual void Start()
	{
		config = Config.GetInstance();
		config.InitSocialSystem();
		
		scaleX = Screen.width/960f;
		scaleY = Screen.height/640f;
		scale = Mathf.Min(scaleX, scaleY);
		// Exact string match; any other model string gets the phone layout and ratios.
		deviceIs_iPad = (SystemInfo.deviceModel).Equals("iPad");
		
		
		LoadImages();
		
		
		fontWhite = new KWFontarialbd(kwFontArialbdWhite);
		fontYellow = new KWFontarialbd(kwFontArialbdYellow);
		fontDigit = new KWFontDigit(kwFontDigit);
		fontBITSUMISWhite = new KWFontBITSUMIS(kwFontBITSUMISWhite);
		
		playUI2D = new KWGui2D();
		
		// Stretched to the full screen by the screen-to-texture ratio, and hidden until the player
		// is hit or health is low.
		woundedRedCover = new KWSprite(imgRedCover);
		woundedRedCover.localScaleX = (float)Screen.width/imgRedCover.width;
		woundedRedCover.localScaleY = (float)Screen.height/imgRedCover.height;
		playUI2D.AddWidget(woundedRedCover, 0);
		woundedRedCover.visible = false;
		
		topRightPanel = new KWPanel();
		topRightPanel.localScaleX = scale;
		topRightPanel.localScaleY = scale;
		// Anchored at the top-right corner, so its children use negative x offsets to sit on the
		// screen.
		topRightPanel.localPosition = new Vector2(Screen.width, 0);
		playUI2D.AddWidget(topRightPanel, 1);
		
		// Pause Button
		btnPause = new KWButton(new Vector2(imgBtnPause1.width*2, imgBtnPause1.height*2), imgBtnPause1, imgBtnPause2);
		btnPause.localPosition = new Vector2(-1.2f * imgBtnPause1.width, 0.2f*imgBtnPause1.height);
		btnPause.action = CallBack;
		btnPause.pressTrigger = true;
		topRightPanel.AddWidget(btnPause, 1);
		
		// Health Bar
		healthBar = new KWProgressBar(imgHealthBG, imgHealthBar, new Vector2(5,5), ProgressBarIndent.Left);
		healthBar.localPosition = new Vector2(-280, 5);
		topRightPanel.AddWidget(healthBar, 1);
		healthBar.progress = 1.0f;
		
		// Heat Bar
		heatBar = new KWProgressBar(imgHeatBG, imgHeatBar, new Vector2(0,0), ProgressBarIndent.Left);
		heatBar.localPosition = new Vector2(-274, 40);
		topRightPanel.AddWidget(heatBar, 1);
		heatBar.progress = 0.0f;		
		
		// Charger Bar
		chargerBar = new KWProgressBar(imgChargerBG, imgChargerBar, new Vector2(0,0), ProgressBarIndent.Left);
		// The charger bar shares the heat bar's position. RestartLevel shows only one of them,
		// depending on the scene's skybox.
		chargerBar.localPosition = new Vector2(-274, 40);
		topRightPanel.AddWidget(chargerBar, 1);
		chargerBar.progress = 1.0f;	
		
		
		// Missile
		missilePanel = new KWPanel();
		// Starting position only; the first Update's layout switch moves the missile and repair
		// panels for the active control mode.
		missilePanel.localPosition = new Vector2(Screen.width, Screen.height/2 - 0.5f*imgBtnMissile1.height*scale);
		missilePanel.localScaleX = scale;
		missilePanel.localScaleY = scale;
		playUI2D.AddWidget(missilePanel, 1);
		
		// Starts hidden. RestartLevel shows it unless missiles are disabled, and it takes turns
		// with missileProgress at the same spot: the button while loaded, the fill bar while
		// reloading.
		btnMissile = new KWButton(new Vector2(imgBtnMissile1.width*1.4f, imgBtnMissile1.height*1.4f), imgBtnMissile4, imgBtnMissile4, imgBtnMissile3);
		btnMissile.action = CallBack;
		btnMissile.pressTrigger = true;
		btnMissile.visible = false;
		btnMissile.localScaleX = 1.2f;
		btnMissile.localScaleY = 1.2f;
		btnMissile.localPosition = new Vector2(5, 0);
		missilePanel.AddWidget(btnMissile, 1);
		
		// Fill bar drawn over the missile icon during reload. Its progress is set in Update from
		// the time since launch.
		missileProgress = new KWProgressBar(imgBtnMissile3, imgBtnMissile1, Vector2.zero, ProgressBarIndent.Top);
		missileProgress.localScaleX = 1.2f;
		missileProgress.localScaleY = 1.2f;
		missileProgress.localPosition = new Vector2(5, 0);
		missileProgress.progress = 0.0f;
		missilePanel.AddWidget(missileProgress, 1);
		
		
		// Repair
		repairPanel = new KWPanel();
		repairPanel.localPosition = new Vector2(0, Screen.height/2 - 1.5f*imgBtnRepair1.height*scale);
		repairPanel.localScaleX = scale;
		repairPanel.localScaleY = scale;
		playUI2D.AddWidget(repairPanel, 1);
		
		btnRepair = new KWButton(new Vector2(imgBtnRepair1.width*1.4f, imgBtnRepair1.height*1.4f), imgBtnRepair1, imgBtnRepair2, imgBtnRepair3);
		btnRepair.action = CallBack;
		btnRepair.pressTrigger = true;
		btnRepair.localScaleX = 1.2f;
		btnRepair.localScaleY = 1.2f;
		repairPanel.AddWidget(btnRepair, 1);
		
		// Text is set by RefreshRepairTools.
		lblRepairCount = new KWLabel(150, 90, fontDigit);
		lblRepairCount.localPosition = new Vector2(0.7f*imgBtnRepair1.width, 0.75f*imgBtnRepair1.height);
		lblRepairCount.localScaleX = 0.6f;
		lblRepairCount.localScaleY = 0.6f;
		repairPanel.AddWidget(lblRepairCount, 2);
		 
		// Control
		controlByTilt = !config.controlByAcceleration;
		
		// Left half of the screen, from half the height to the bottom edge of the touch coordinate
		// range.
		touchControlArea = new Rect(0, Screen.height/2, Screen.width/2, Screen.height/2);
		if(deviceIs_iPad)
		{
			// Degrees per pixel for touch steering. On a phone 640 pixels tall, pitch is 90/640 ≈
			// 0.14 degrees per pixel, and on a 960-wide screen yaw is 300/960 ≈ 0.31. The iPad
			// branch multiplies these by 3 and 2.7.
			touchControlPitchRatio = 3*touchControlPitchRatioBase/Screen.height;
			touchControlYawRatio = 2.7f*touchControlYawRatioBase/Screen.width;
			touchControlHandle = new KWSprite(imgJoystickHandle);
			touchControlHandle.MakeCenterAsAnchor();
			touchControlHandle.visible = false;
			touchControlHandle.localScaleX = 0.5f*scale;
			touchControlHandle.localScaleY = 0.5f*scale;
			playUI2D.AddWidget(touchControlHandle, 5);
		}
		else
		{
			touchControlPitchRatio = touchControlPitchRatioBase/Screen.height;
			touchControlYawRatio = touchControlYawRatioBase/Screen.width;
			touchControlHandle = new KWSprite(imgJoystickHandle);
			touchControlHandle.MakeCenterAsAnchor();
			touchControlHandle.visible = false;
			touchControlHandle.localScaleX = scale;
			touchControlHandle.localScaleY = scale;
			playUI2D.AddWidget(touchControlHandle, 5);
		}
		
		// Four-sample window for tilt smoothing in AccelControl.
		accelPitches = new float[4];
		
		// Time
		timePanel = new KWPanel();
		timePanel.localPosition = new Vector2(0.45f*Screen.width, 0.02f*Screen.height);
		timePanel.localScaleX = scale;
		timePanel.localScaleY = scale;
		playUI2D.AddWidget(timePanel, 1);
		
		timeIcon = new KWSprite(imgTimeIcon);
		timeIcon.localPosition = Vector2.zero;
		timePanel.AddWidget(timeIcon, 1);
		
		timeLabel = new KWLabel(150, 45, fontDigit);
		timeLabel.localPosition = new Vector2(imgTimeIcon.width+6, 4);
		timePanel.AddWidget(timeLabel, 1);
		
		
		// Killed
		killedPanel = new KWPanel();
		killedPanel.localPosition = new Vector2(0.25f*Screen.width, 0.02f*Screen.height);
		killedPanel.localScaleX = scale;
		killedPanel.localScaleY = scale;
		playUI2D.AddWidget(killedPanel, 1);
		
		killedIcon = new KWSprite(imgKilledIcon);
		killedIcon.localPosition = Vector2.zero ;
		killedPanel.AddWidget(killedIcon, 1);
		
		killedLabel = new KWLabel(120, 45, fontDigit);
		killedLabel.localPosition = new Vector2(imgKilledIcon.width+6, 4);
		killedLabel.text = "0";
		killedPanel.AddWidget(killedLabel, 1);
		
		
		// Radar
		radarCenter *= scale;
		radarRadius = 0.48f*imgRadarPanel.width;
		
		radar = new KWPanel();
		radar.localPosition = radarCenter;
		radar.localScaleX = scale;
		radar.localScaleY = scale;
		playUI2D.AddWidget(radar, 1);
		
		radarPanel = new KWSprite(imgRadarPanel);
		radarPanel.MakeCenterAsAnchor();
		radar.AddWidget(radarPanel, 1);
		
		radarScanner = new KWSprite(imgRadarScanner);
		// Anchored near its bottom centre, so setting localRotation to yaw sweeps it around the
		// radar centre.
		radarScanner.SetAnchorInRatio(new Vector2(0.5f, 0.95f));
		radar.AddWidget(radarScanner, 2);
		
		radarPlane = new KWSprite(imgRadarPlane);
		radarPlane.SetAnchorInRatio(new Vector2(0.5f, 0.4f));
		radarPlane.localScaleX = 0.7f;
		radarPlane.localScaleY = 0.7f;
		radar.AddWidget(radarPlane, 3);
		
		
		// Tutorial
		if(config.isTrainingMission) 
		{
			LoadTutorialImage();
			
			tutorialPanel = new KWPopupPanel();
			tutorialPanel.localScaleX = scale;
			tutorialPanel.localScaleY = scale;
			tutorialPanel.localPosition = new Vector2(Screen.width/2, Screen.height/2);
			playUI2D.AddWidget(tutorialPanel, 10);
			
			tutorialArrowPanel = new KWPanel();
			tutorialArrow = new KWSprite(imgTutorialArrow);
			tutorialArrow.MakeCenterAsAnchor();
			tutorialArrowPanel.AddWidget(tutorialArrow, 1);
		    tutorialArrowPanel.visible = false;
			tutorialArrowMoveDir = 1;
		} 
		
		radarDots = new ArrayList();
		
		// Shares the per-level reset with pause Restart and game-over Retry.
		RestartLevel();
		
		GamePadStart();
	}
	
	
	/// <summary>
	/// Resets this screen's per-level state. Restart and Retry call it and then
	/// enemyBase.RestartLevel and player.RestartLevel. It also snapshots experience, coins and rank
	/// for the game-over count-up and clears the Config kill-streak records logged at game over.
	/// </summary>
	void RestartLevel()
	{
		levelPassTime = 0.0f;
		wounded = false;
		woundedRedCover.visible = false;
		missileFireTimes = 0;
		repairTimes = 0;
		rankup = false;
		showRatingPanel = false;
		
		config.maxTimeKill = 0;
		config.maxTimeKill_5Second = 0;
		config.maxTimeKill_15Second = 0;
		
		
		// Hides the fill bar so the button shows immediately. Update hides the button again while
		// Time.time minus lastMissileFireTime is below the load time.
		if(enemyBase.missileDisabled) btnMissile.visible = false;
		else btnMissile.visible = true;
		missileProgress.visible = false;
		
		// Training always gives one tool and doesn't touch the stored count. Otherwise the tools
		// carried are limited to slots plus one. Example: 5 owned and 2 slots give 3 this level.
		if(config.isTrainingMission)
		{
			repairCount = 1;
		}
		else if(enemyBase.repairToolDisabled)
		{
			repairCount = 0;
		}
		else
		{
			repairCount = Mathf.Min(config.m_toolNumber, config.m_toolSlots+1);		
		}
		RefreshRepairTools();
		
		gunFiring = false;
		playerDeadWaiting = false;
		missionCompleteWaiting = false;
		missionCompleteTime = 0.0f;
		
		experienceBeforeStart = config.m_experience;
		coinsBeforeStart = config.m_coins;
		rankBeforeStart =  config.m_rank;
		
		// Space scenes show the charger bar and other scenes the heat bar. Both read
		// player.gunHeat later in Update.
		if(config.CurrentSceneUseSpaceSkybox())
		{
			heatBar.visible = false;
			chargerBar.visible = true;
		}
		else
		{
			heatBar.visible = true;
			chargerBar.visible = false;
		}
		
		// Detaches the tutorial arrow from whichever panel the last step added it to, so a
		// restarted tutorial starts clean.
		if(config.isTrainingMission)
		{
			tutorialMissionStep = TutorialMissionStep.Tutorial_Init;
			
			if(tutorialArrowPanel.container != null)
			{
				tutorialArrowPanel.container.RemoveWidget(tutorialArrowPanel);
				tutorialArrowPanel.container = null;
			}
			tutorialArrowPanel.visible = false;
			tutorialArrowMoveDir = 1;
			showTutorialArrowAfterPause = false;
		}
		
		// The engine loop plays only in non-space scenes. Update also starts and stops it each
		// frame as panels open and close.
		if(config.soundOn)
		{
			if(!config.CurrentSceneUseSpaceSkybox() && !myPlaneSound.isPlaying)
				myPlaneSound.Play();
		}
		
	
		// Clears an expired double bounty. Example: started at 10:00 with a doubleBountyTime of
		// 3600 seconds, it is cleared by any restart after 11:00.
		if(config.doubleBountyStarted)
		{
			DateTime doubleBountyExpireTime = config.m_doubleBountyStartTime.AddSeconds(config.doubleBountyTime);
			if(DateTime.Now.CompareTo(doubleBountyExpireTime) > 0)
			{
				config.doubleBountyStarted = false;
				config.m_doubleBountyStartTime = DateTime.MinValue;
			}
		}
	}
	
	
	/// <summary>
	/// Starts the reload display. Update swaps the fill bar back to the button once the load time
	/// for the current load level has elapsed.
	/// </summary>
	void FireMissile()
	{
		lastMissileFireTime = Time.time;
		btnMissile.visible = false;
		missileProgress.visible = true;
		missileProgress.progress = 0.0f;
	}
	
	
	/// <summary>
	/// Syncs the tool count label and disables the button at zero, so CallBack is not reached with
	/// no tools left.
	/// </summary>
	void RefreshRepairTools()
	{
		lblRepairCount.text = "X" + repairCount;
		if(repairCount > 0) btnRepair.enable = true;
		else btnRepair.enable = false;
	}
	
	
	/// <summary>
	/// Draws the whole widget tree on each GUI event; all HUD drawing goes through here.
	/// </summary>
	void OnGUI()
	{
		playUI2D.Draw();
	}
	
	/// <summary>
	/// On Android the back key arrives as Escape. From pause or game over it leaves for the WarRoom
	/// scene; during play it opens the pause panel, unless tutorial text is showing.
	/// </summary>
	void AndroidBackButtonCheck()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(pausePanel != null &&  pausePanel.visible == true)
				{
					HidePausePanel();
					ShowLoadingPanel();
					Application.LoadLevelAsync("WarRoom");
					return ;
				}
				else if(goPanel != null && goPanel.visible == true)
				{
					HideGameOverPanel();
					ShowLoadingPanel();
					Application.LoadLevelAsync("WarRoom");
					return ;
				}
				else if(!tutorialPause)   // not over a tutorial text, as OnApplicationPause
				{
					ShowPausePanel();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Runs before every early return below, so panels and buttons keep responding while
		// gameplay is stopped.
		playUI2D.Update();
		
		AndroidBackButtonCheck();
		
		// Cleared when a tutorial step opens this frame, which skips touch-pad steering and drops
		// the steering finger.
		bool updateGame = true;
		// Re-lays out the repair and missile panels when the control mode changes, and always on
		// the first frame. Tilt mode stacks both on the left edge; touch mode moves the missile to
		// the right edge. Every branch puts the shooting-area start at the screen centre.
		if(controlByTilt != config.controlByAcceleration)
		{
			controlByTilt = config.controlByAcceleration;
			if(controlByTilt)
			{
				if(deviceIs_iPad)
				{
					repairPanel.localPosition = new Vector2(0, Screen.height/2);
					missilePanel.localPosition = new Vector2(0, Screen.height/2 + 1.5f*imgBtnRepair1.height*scale);
				}
				else
				{
					repairPanel.localPosition = new Vector2(0, Screen.height/2 - 1.4f*imgBtnRepair1.height*scale);
					missilePanel.localPosition = new Vector2(0, Screen.height/2 + 0.4f*imgBtnRepair1.height*scale);
				}
				shootingAreaStartPos = new Vector2(Screen.width/2, Screen.height/2);
			}
			else
			{
				if(deviceIs_iPad)
				{
					repairPanel.localPosition = new Vector2(0, Screen.height/2 - 1.4f*imgBtnMissile1.height*scale);
					missilePanel.localPosition = new Vector2(Screen.width - imgBtnMissile1.width*1.3f*scale, 
															     Screen.height/2 - 1.4f*imgBtnMissile1.height*scale);
					shootingAreaStartPos = new Vector2(Screen.width/2, Screen.height/2);
				}
				else
				{
					repairPanel.localPosition = new Vector2(0, Screen.height/2 - 1.4f*imgBtnRepair1.height*scale);
					missilePanel.localPosition = new Vector2(Screen.width - imgBtnMissile1.width*1.3f*scale, 
															     Screen.height/2 - 1.4f*imgBtnMissile1.height*scale);
					shootingAreaStartPos = new Vector2(Screen.width/2, Screen.height/2);
				}
			}
		}
		
		
		// The engine loop is silenced while the game is over, paused or showing tutorial text, and
		// follows the sound setting otherwise.
		if(!config.CurrentSceneUseSpaceSkybox())
		{
			if(enemyBase.gameOver || (pausePanel != null && pausePanel.visible) 
									|| (tutorialPanel != null && tutorialPanel.visible))
			{
				if(myPlaneSound.isPlaying)
					myPlaneSound.Stop();
			}
			else
			{
				if(config.soundOn)
				{
					if(!myPlaneSound.isPlaying) myPlaneSound.Play();
				}
				else
				{
					if(myPlaneSound.isPlaying) myPlaneSound.Stop();
				}
			}
		}
		
		
		
		// animation
		if(tutorialArrowPanel != null && tutorialArrowPanel.visible == true)
		{
			float arrowY = tutorialArrow.localPosition.y + 60*(Time.realtimeSinceStartup - lastTutorialMoveTime)*tutorialArrowMoveDir;
			if(Mathf.Abs(arrowY) >= 9.99f)
				tutorialArrowMoveDir *= -1;
			arrowY = Mathf.Clamp(arrowY, -10, 10);
			tutorialArrow.localPosition = new Vector2(0, arrowY);
			lastTutorialMoveTime = Time.realtimeSinceStartup;
		}
		
		
		// Tutorial
		if(tutorialPause)
		{
			// A tap anywhere, or the gamepad A button, counts as the answer. The first answer
			// finishes the text, and the next one closes the panel.
			bool yesTouched = false;
			if(KWGui2D.touchCount > 0)
			{
				foreach(KWTouch touch in KWGui2D.touches) 
				{
					if(touch.phase == TouchPhase.Began)
					{
						yesTouched = true;
						break;
					}
				}
			}
			
			mogaGamePad.Update();
			if(mogaGamePad.GetKey(MOGAKeyCode.A))
			{
				yesTouched = true;
			}
			
			
			if(tutorialTextDone)
			{
				if(yesTouched == true)
				{
					tutorialPause = false;
					HideTutorialPanel();
					updateGame = false;
				}
			}
			else
			{
				if(yesTouched == true)
				{
					tutorialLabel.text = tutorialText;
					tutorialTextDone = true;
				}
				else
				{
					// Typewriter reveal. Example: 0.5 real seconds at 30 characters per second
					// shows the first 15 characters.
					int textLength = (int)((Time.realtimeSinceStartup - tutorialLabelStartTime)*tutorialLabelTextSpeed);
					
					if(textLength >= tutorialText.Length)
					{
						tutorialLabel.text = tutorialText;
						tutorialTextDone = true;
					}
					else 
					{
						tutorialLabel.text = tutorialText.Substring(0, textLength);
					}
				}
			}
			
			
			// Nothing else runs while tutorial text is up.
			return;
		}
		else if(Time.timeScale == 0.0f)  // pause
		{
			return;
		}
		else if(config.isTrainingMission && (tutorialMissionStep == TutorialMissionStep.Tutorial_Init))
		{
			ShowTutorialStep_Init();
			tutorialMissionStep = TutorialMissionStep.Tutorial_Inited;
			tutorialPause = true;
		}
		
		
		if(exitingScene)
		{
			return;
		}
		
		// Lets Config advance any achievement popups by the frame time.
		config.UpdateAchievementPanel(Time.deltaTime);
		
		// After the count-up ends, at most one follow-up prompt opens per frame, in priority
		// order: rank-up, rating, then the upgrade hint. The frame always returns here, so
		// gameplay stays stopped until the scene changes or Retry calls HideGameOverPanel.
		if(gameOverPanelCompleted)
		{
			if(goDisablePanel != null && goDisablePanel.visible == true)
			{
				goDisablePanel.visible = false;
			}
			
			if(rankup)
			{
				ShowRankupPanel(); 
				rankup = false;   // show rankup panel only once
				
				
				// Reports the rank achievement whose threshold rank equals the new rank.
				if(config.m_rank == MySocial.GetInstance().rankup1_Rank)
				{
					MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.RankUp1); 
					ShowAchievementPanel(MyAchievement.RankUp1);
				}
				else if(config.m_rank == MySocial.GetInstance().rankup2_Rank)
				{
					MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.RankUp2); 
					ShowAchievementPanel(MyAchievement.RankUp2);
				}
				else if(config.m_rank == MySocial.GetInstance().rankup3_Rank)
				{
					MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.RankUp3); 
					ShowAchievementPanel(MyAchievement.RankUp3);
				}
				else if(config.m_rank == MySocial.GetInstance().rankup4_Rank)
				{
					MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.RankUp4); 
					ShowAchievementPanel(MyAchievement.RankUp4);
				}
			}
			else if(showRatingPanel)
			{
				ShowRatingPanel();
				showRatingPanel = false; 
			}
			else if(showUpgradableIndicatePanel)
			{
				ShowUpgradableIndicatePanel();
				showUpgradableIndicatePanel = false;  // show upgradable indicate panel only one
				config.m_upgradableIndicated = true;
				config.SaveConfig();		
			}
			return;
		}
		
		
		// While the game-over panel animates, a new touch skips straight to the final values and
		// marks the count-up complete.
		if(goPanel != null && goPanel.visible)
		{
			if(KWGui2D.touchCount > 0) 
			{
				foreach(KWTouch touch in KWGui2D.touches) 
				{
					if(touch.phase == TouchPhase.Began)
					{
						goKill.visible = true;
						goTime.visible = true;
						goScore.visible = true;
						goExp.visible = true;
						goCoins.visible = true;
						
						// Example: 1200 experience against a threshold of 2000 shows the bar at
						// 0.6 and the label "1200/2000". At the top rank there is no threshold, so
						// only the number shows.
						if(rankBeforeStart < config.maxRanks)
						{
							goTotalExpBar.progress = (float)gameoverExperience/config.rankUpExp[rankBeforeStart];
							goTotalExp.text = gameoverExperience.ToString() + "/" + config.rankUpExp[rankBeforeStart].ToString();
						}
						else
						{
							goTotalExp.text = gameoverExperience.ToString();
						}
						goTotalCoins.text =  config.m_coins.ToString();
						gameOverPanelCompleted = true;
						gameOverPanelAddExp = false;
						gameOverPanelAddCoins = false;
						
						return;	
					}
				}
			}
			
			
			// Labels appear at 0.3-second steps: kill, time, score, experience and coins from 0.3
			// to 1.5 seconds, with a click sound for each. The double-bounty swap comes after 1.8
			// seconds, and the count-up starts after 2.1 seconds.
			float showNextTime = 0.3f; 
			if(gameOverPanelAddCoins)
			{
				// Adds enough per frame to finish in about one second, with at least 1 per frame.
				// Example: 600 coins at 0.016 seconds per frame adds 9 each frame. Overshoot is
				// clamped to the saved total.
				int addCoinsOnce = Mathf.Max((int)(gameOverPanelAddedValue*Time.deltaTime/gameOverPanelAddValueTime), 1);
				coinsBeforeStart += addCoinsOnce;
				if(coinsBeforeStart >= config.m_coins)
				{
					coinsBeforeStart = config.m_coins;
					gameOverPanelAddExp = false;
					gameOverPanelAddCoins = false;
					gameOverPanelCompleted = true;
					gameOverSound2.Stop();
				}
				goTotalCoins.text = coinsBeforeStart.ToString();
			}
			else if(gameOverPanelAddExp)
			{
				// Same pacing for experience. When it reaches the capped total, the coin
				// difference is taken and the coin count-up begins next frame.
				int addExpOnce = Mathf.Max((int)(gameOverPanelAddedValue*Time.deltaTime/gameOverPanelAddValueTime), 1);
				experienceBeforeStart += addExpOnce;
				if(experienceBeforeStart >= gameoverExperience)
				{
					experienceBeforeStart = gameoverExperience;
					
					gameOverPanelAddedValue = config.m_coins - coinsBeforeStart;
					gameOverPanelAddExp = false;
					gameOverPanelAddCoins = true;
					
				}
				
				if(rankBeforeStart < config.maxRanks)
				{
					goTotalExpBar.progress = (float)experienceBeforeStart/config.rankUpExp[rankBeforeStart];
					goTotalExp.text = experienceBeforeStart.ToString() + "/" + config.rankUpExp[rankBeforeStart].ToString();
				}
				else
				{
					goTotalExp.text = experienceBeforeStart.ToString();
				}
			}
			else
			{
				float dt = Time.time - gameOverPanelStartTime;
				if(!goKill.visible && dt > showNextTime)
				{
					goKill.visible = true;
					
					if(config.soundOn)
						gameOverSound1.Play();
				}
				
				if(!goTime.visible && dt > 2*showNextTime)
				{
					goTime.visible = true;
					
					if(config.soundOn)
							gameOverSound1.Play();
				}
				
				if(!goScore.visible && dt > 3*showNextTime)
				{
					goScore.visible = true;
					
					if(config.soundOn)
							gameOverSound1.Play();
				}
				
				if(!goExp.visible && dt > 4*showNextTime)
				{
					goExp.visible = true;
					
					if(config.soundOn)
							gameOverSound1.Play();
				}
				
				if(!goCoins.visible && dt > 5*showNextTime)
				{
					goCoins.visible = true;
					
					if(config.soundOn)
							gameOverSound1.Play();
				}
				
				// The experience and coin labels first show half the doubled reward, which is the
				// normal reward. From 1.8 seconds they show the full doubled values alongside the
				// double-bounty stamp.
				if(config.doubleBountyStarted && dt > 6*showNextTime)
				{
					goDoubleBounty.visible = true;
					goExp.text = levelExperience.ToString();
					goCoins.text = levelCoins.ToString();
				}
				
				// Runs each frame once 2.1 seconds have passed. After the first time, the
				// experience count-up branch above is taken instead.
				if(dt > 7*showNextTime)
				{
					gameOverPanelAddExp = true;
					gameOverPanelAddValueStartTime = Time.time;
					gameOverPanelAddedValue = gameoverExperience - experienceBeforeStart;
					if(config.soundOn)
							gameOverSound2.Play();
				}
			}
			return;
		}
		
		
		// waiting before game over/mission complete panel
		if( missionCompleteWaiting == true)
		{
			missionCompleteTime += Time.deltaTime;
			if(missionCompleteTime > 3.0f)
			{
				if(config.isTrainingMission && (tutorialMissionStep == TutorialMissionStep.Tutorial_OverHeat
				 						|| tutorialMissionStep == TutorialMissionStep.Tutorial_Boss))
				{
					ShowTutorialStep_End();
					tutorialMissionStep = TutorialMissionStep.Tutorial_End;
					tutorialPause = true;
				}
				else
				{
					missionCompleteWaiting = false;
					ShowGameOverPanel(1);
				}
			}
			
			return;
		}
		
		
		// Fades a white cover in over maxPlayerDeadWaitingTime, then opens the panel: type 0 in
		// endless mode, type 2 otherwise. Example: 0.4 seconds into a 0.8-second wait, the alpha
		// is 0.5.
		if(playerDeadWaiting == true)
		{
			playerDeadTime += Time.deltaTime;
			if(playerDeadTime > maxPlayerDeadWaitingTime)
			{
				playerDeadWaiting = false;
				gameOverWhiteCover.visible = false;
				woundedRedCover.alpha = 1.0f;
				if(config.endlessMode)
					ShowGameOverPanel(0);
				else
					ShowGameOverPanel(2);
			}
			else
			{
				// Created on first use at twice the screen size with a centre anchor at the
				// origin, so it covers the whole screen.
				if(gameOverWhiteCover == null)
				{
					gameOverWhiteCover = new KWSprite(config.imgWhiteCover);
					gameOverWhiteCover.MakeCenterAsAnchor();
					gameOverWhiteCover.localScaleX = (1.0f*Screen.width*2.0f)/config.imgWhiteCover.width;
					gameOverWhiteCover.localScaleY = (1.0f*Screen.height*2.0f)/config.imgWhiteCover.height;
					playUI2D.AddWidget(gameOverWhiteCover, 100);
				}
				gameOverWhiteCover.visible = true;
				gameOverWhiteCover.alpha = playerDeadTime/maxPlayerDeadWaitingTime;
			}
			return;
		}
		
		
		//  Missile
		if (!enemyBase.missileDisabled) 
		{
			if(Time.time - lastMissileFireTime >= config.missileLoadTime[config.m_missileLoadLevel])
			{
				missileProgress.visible = false;
				btnMissile.visible = true;
			}
			else
			{
				missileProgress.progress = Mathf.Min(1.0f, (Time.time - lastMissileFireTime)/config.missileLoadTime[config.m_missileLoadLevel]);
			}
		}
		
		
		//  Radar
		int nearbyEnemyCount = 0;
		foreach(Enemy enemy in enemyBase.EnemyList)
		{
			if(enemy.dead || enemy.disappear)
				continue;
			
			// World z becomes radar x and world x becomes radar y, as an offset from the player on
			// the horizontal plane.
			Vector2 pos = new Vector2(enemy.transform.position.z - player.transform.position.z, 
								             enemy.transform.position.x - player.transform.position.x);
			float dist = pos.magnitude;
			
			if(dist < radarDetectDistance)
			{
				nearbyEnemyCount++;
				
				if(!enemy.hide && !enemyBase.hideEnemyHealthBar)
					enemy.healthBarVisible = true;
				
				if(!enemyBase.radarDamaged)
				{
					KWSprite dot;
					// Grows the pool only when this enemy's index passes the pool size; otherwise
					// it reuses the dot at that index.
					if(radarDots.Count < nearbyEnemyCount)
					{
						dot = new KWSprite(imgRadarDotYellow);
						dot.MakeCenterAsAnchor();
						radar.AddWidget(dot, 3);
						radarDots.Add(dot);
					}
					else
					{
						dot = (KWSprite)radarDots[nearbyEnemyCount-1];
						dot.visible = true;
					}
					
					// Linear scale to the radar. Example: an enemy 1000 units away, with a 2000
					// detection range, sits at half of radarRadius from the centre.
					dot.localPosition = radarRadius*pos/radarDetectDistance;
					
					// Green for HE111 or GO229 enemies in PassThrough mode, red for enemies that
					// are attacking, and yellow for the rest.
					if((enemy.type == EnemyType.HE111 || enemy.type == EnemyType.GO229) 
										   && (enemy.enemymode == EnemyMode.PassThrough))
					{
						dot.SetImage(imgRadarDotGreen);
					}
					else if(enemy.IsAttacking())
					{
						dot.SetImage(imgRadarDotRed);
					}
					else 
					{
						dot.SetImage(imgRadarDotYellow);
					}
					
				}
			}
		}
		
		// Hides pooled dots beyond this frame's enemy count.
		for(int i = nearbyEnemyCount; i < radarDots.Count; i++)
		{
			KWSprite dot = (KWSprite)radarDots[i];
			dot.visible = false;
		}
		
		// Advances the training tutorial by at most one step per frame. Each branch fires only in
		// its own step and only when its trigger holds, such as an enemy in radar range, the first
		// aim, a kill count or the repair tool being used. It then sets tutorialPause, so the text
		// runs on the following frames.
		if(config.isTrainingMission)
		{
			// When the radar works, the pass above has just placed a dot for the nearby enemy, and
			// the step method reads that dot as radarDots[0].
			if(tutorialMissionStep == TutorialMissionStep.Tutorial_Inited && (nearbyEnemyCount > 0))
			{
				ShowTutorialStep_Find_First_BF109();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Find_First_BF109;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Find_First_BF109)
			{
				// Has no trigger of its own: the aim text follows as soon as the find text is
				// dismissed, worded for tilt or touch control.
				if(config.controlByAcceleration)
				{
					ShowTutorialStep_Aim_First_BF109();
					tutorialMissionStep = TutorialMissionStep.Tutorial_Aim_First_BF109;
				}
				else
				{
					ShowTutorialStep_Aim_First_BF109_Touch();
					tutorialMissionStep = TutorialMissionStep.Tutorial_Aim_First_BF109;
				}
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Aim_First_BF109
					 						&& enemyBase.FirstEnemyAimed())
			{
				ShowTutorialStep_Shoot_First_BF109();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Shoot_First_BF109;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Shoot_First_BF109 
						&& enemyBase.killedEnemies == 1)
			{
				ShowTutorialStep_First_BF109_ShootDown();
				tutorialMissionStep = TutorialMissionStep.Tutorial_First_BF109_ShootDown;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_First_BF109_ShootDown
						&& (nearbyEnemyCount > 0))
			{
				ShowTutorialStep_Find_Second_BF109();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Find_Second_BF_109;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Find_Second_BF_109
						&& enemyBase.killedEnemies == 2)
			{
				ShowTutorialStep_UseRepairTool();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Repair;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Repair
						&& repairCount == 0)
			{
				ShowTutorialStep_Repaired();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Repaired;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Repaired
						&& (nearbyEnemyCount > 0))
			{
				ShowTutorialStep_Missile();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Missile;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Missile
						&& enemyBase.killedEnemies == 3)
			{
				ShowTutorialStep_MissileFired();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Missile_Fired;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Missile_Fired
						&& (nearbyEnemyCount > 0))
			{
				ShowTutorialStep_Boss();
				tutorialMissionStep = TutorialMissionStep.Tutorial_Boss;
				tutorialPause = true;
			}
			else if(tutorialMissionStep == TutorialMissionStep.Tutorial_Boss
						&& player.gunHalfHeat)
			{
				player.StopShooting();
				ShowTutorialStep_OverHeat();
				tutorialMissionStep = TutorialMissionStep.Tutorial_OverHeat;
				tutorialPause = true;
			}
			
			if(tutorialPause)
			{
				updateGame = false;
			}
		}
		
		
		//  Shoot
		if((!config.isTrainingMission || tutorialMissionStep == TutorialMissionStep.Tutorial_Shoot_First_BF109
				|| tutorialMissionStep == TutorialMissionStep.Tutorial_Find_Second_BF_109
					|| tutorialMissionStep == TutorialMissionStep.Tutorial_Boss
						|| tutorialMissionStep == TutorialMissionStep.Tutorial_OverHeat))
		{
			if(KWGui2D.touchCount > 0)
			{
				// Only the finger that started firing can stop it, by lifting or being cancelled.
				if(gunFiring)
				{
					foreach(KWTouch touch in KWGui2D.touches) 
					{
						if(fireFingerId == touch.fingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
						{
							gunFiring = false;
							break;
						}
					}
				}
				else
				{
					// Firing starts with the first new touch inside the shooting area. That
					// finger's id is kept so other fingers can steer meanwhile.
					foreach(KWTouch touch in KWGui2D.touches) 
					{
						if(touch.phase == TouchPhase.Began)
						{
							if(touch.position.x > shootingAreaStartPos.x && 
									touch.position.y > shootingAreaStartPos.y)
							{
								gunFiring = true;
								fireFingerId = touch.fingerId;
								break;
							}
						}
					}
				}
			}
			
			if(gunFiring)
			{
				player.StartShooting();
				
				// tutorial: remove touch area hint
				if(tutorialPanel2 != null) 
				{
					playUI2D.RemoveWidget(tutorialPanel2);
					tutorialPanel2 = null;
				}
			}
			else
			{
				player.StopShooting();
			}
		}
		else
		{
			gunFiring = false;
			player.StopShooting();
		}
		
		
		//  Turret Rotation Control
		if(enemyBase.turretAutoRotate)
		{
			// Auto-rotation adds yaw every frame. The control handlers below still set pitch, and
			// they skip yaw while auto-rotation is on.
			TurretAutoRotate();
		}
		// Tilt mode reads the accelerometer on Android and iPhone and the mouse elsewhere. Touch
		// mode steers only when no tutorial step opened this frame.
		if(config.controlByAcceleration)
		{
			touchControlHandle.visible = false;
			
			if(Application.platform == RuntimePlatform.Android || 
						Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Vector2 accel = GetAcceleration();
				AccelControl(accel);
			}
			else
			{
				Control_NonMobile();
			}
		}
		else if(updateGame == true)
		{
			DoTouchPadControl();
		}
		else
		{
			touchControlBegin = false;
		}
		
		// With a time limit the label counts down and stops at zero; otherwise it counts up.
		// Example: 125 seconds shows "02:05".
		levelPassTime = Time.time - enemyBase.levelStartTime;
		int levelPassTimeInt;
		if(enemyBase.maxLevelTime > 0)
			levelPassTimeInt = Mathf.Max(enemyBase.maxLevelTime - (int)(levelPassTime), 0);
		else  
			levelPassTimeInt = (int)levelPassTime;
		int minute = levelPassTimeInt/60;
		string text = minute.ToString("D2");
		text += ":";
		minute = levelPassTimeInt%60;
		text += minute.ToString("D2");
		timeLabel.text = text;
		
		// Shows kills alone, "kills/generated" when the level shows generated enemies, or
		// "kills/limit" when a kill limit is set.
		text = enemyBase.killedEnemies.ToString("D");
		if(enemyBase.showGeneratedEnemies)
		{
			text += "/" + enemyBase.generatedEnemies.ToString();
		}
		else if(enemyBase.maxKilledEnemies > 0)
		{
			text += "/" + enemyBase.maxKilledEnemies.ToString();
		}
		killedLabel.text = text;
		
		healthBar.progress = player.health/player.maxHealth;
		
		// Below 40% health the red cover keeps a minimum alpha. Example: 20% health gives (0.4 -
		// 0.2) * 1.5 = 0.3.
		float woundedRedCoverMinimumAlpha = 0.0f;
		if(healthBar.progress < 0.4f)
		{
			woundedRedCoverMinimumAlpha = (0.4f - healthBar.progress)*1.5f;
		}
		
		// Hit flash over that minimum: the alpha rises by 2 per second for 0.2 seconds, then fades
		// as (0.8 - t) / 2 until 0.8 seconds, and stays at the minimum until 3 seconds. Example:
		// at t = 0.1 and full health, the alpha is 0.2.
		if(wounded == true)
		{
			float dt = Time.time - woundedTime;
			if(dt > 3.0f)
			{
				wounded = false;
			}
			else if(dt < 0.2f)
			{
				woundedRedCover.alpha = woundedRedCoverMinimumAlpha + dt*2.0f;
			}
			else if(dt < 0.8f)
			{
				woundedRedCover.alpha = woundedRedCoverMinimumAlpha + (0.8f - dt)/2.0f;
			}
			else 
			{
				woundedRedCover.alpha = woundedRedCoverMinimumAlpha;
			}
		}
		else if(player.enemyEndOfShoot)
		{
			wounded = true;
			woundedTime = Time.time;
			woundedRedCover.visible = true;
			
			if(config.soundOn)
			{
				if(config.CurrentSceneUseSpaceSkybox())
				{
					getShotUFOSound.Play();
				}
				else
				{
					getShotSound.Play();
				}
			}
		}
		else if(healthBar.progress < 0.4f)
		{
			woundedRedCover.visible = true;
			woundedRedCover.alpha = (0.4f - healthBar.progress)*1.5f;
		}
		else
		{
			woundedRedCover.visible = false;
		}
		// Consumed every frame, so each hit reported by the player triggers one flash and one
		// sound.
		player.enemyEndOfShoot = false;
		
		
		// Both bars show the same gun heat as a fraction of the heat limit, capped at 1.
		if(heatBar.visible)
		{
			heatBar.progress = Mathf.Min(player.gunHeat/config.gunHeatLimitation, 1.0f);
		}
		else if(chargerBar.visible)
		{
			chargerBar.progress = Mathf.Min(player.gunHeat/config.gunHeatLimitation, 1.0f);
		}
		
		
		// Endless-mode kill and survival achievements are checked every frame. Each block acts
		// while the stored flag for that achievement is not 1 and the threshold is met; the flag
		// is not written here.
		if(config.endlessMode && !config.CurrentSceneUseSpaceSkybox())
		{
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessKill6] != 1 
				&& enemyBase.killedEnemies >= MySocial.GetInstance().endlessKill6_Kills)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessKill6);
				ShowAchievementPanel(MyAchievement.EndlessKill6);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessKill5] != 1 
				&& enemyBase.killedEnemies >= MySocial.GetInstance().endlessKill5_Kills)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessKill5);
				ShowAchievementPanel(MyAchievement.EndlessKill5);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessKill4] != 1 
				&& enemyBase.killedEnemies >= MySocial.GetInstance().endlessKill4_Kills)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessKill4);
				ShowAchievementPanel(MyAchievement.EndlessKill4);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessKill3] != 1 
				&& enemyBase.killedEnemies >= MySocial.GetInstance().endlessKill3_Kills)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessKill3);
				ShowAchievementPanel(MyAchievement.EndlessKill3);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessKill2] != 1 
				&& enemyBase.killedEnemies >= MySocial.GetInstance().endlessKill2_Kills)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessKill2);
				ShowAchievementPanel(MyAchievement.EndlessKill2);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessKill1] != 1 
				&& enemyBase.killedEnemies >= MySocial.GetInstance().endlessKill1_Kills)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessKill1);
				ShowAchievementPanel(MyAchievement.EndlessKill1);
			}
			
			
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessSurvive5] != 1 
				&& Time.time - enemyBase.levelStartTime >= MySocial.GetInstance().endlessSurvive5_Time)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessSurvive5);
				ShowAchievementPanel(MyAchievement.EndlessSurvive5);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessSurvive4] != 1 
				&& Time.time - enemyBase.levelStartTime >= MySocial.GetInstance().endlessSurvive4_Time)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessSurvive4);
				ShowAchievementPanel(MyAchievement.EndlessSurvive4);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessSurvive3] != 1 
				&& Time.time - enemyBase.levelStartTime >= MySocial.GetInstance().endlessSurvive3_Time)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessSurvive3);
				ShowAchievementPanel(MyAchievement.EndlessSurvive3);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessSurvive2] != 1 
				&& Time.time - enemyBase.levelStartTime >= MySocial.GetInstance().endlessSurvive2_Time)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessSurvive2);
				ShowAchievementPanel(MyAchievement.EndlessSurvive2);
			}
			
			if(config.m_achievementAchieved[(int)MyAchievement.EndlessSurvive1] != 1 
				&& Time.time - enemyBase.levelStartTime >= MySocial.GetInstance().endlessSurvive1_Time)
			{
				MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.EndlessSurvive1);
				ShowAchievementPanel(MyAchievement.EndlessSurvive1);
			}
		}
		
		// Career kill achievements, from the saved total kill count.
		if(config.m_achievementAchieved[(int)MyAchievement.TotalKill7] != 1 
			&& config.m_totalKilledEnemies >= MySocial.GetInstance().totalKill7_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TotalKill7);
			ShowAchievementPanel(MyAchievement.TotalKill7);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TotalKill6] != 1 
			&& config.m_totalKilledEnemies >= MySocial.GetInstance().totalKill6_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TotalKill6);
			ShowAchievementPanel(MyAchievement.TotalKill6);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TotalKill5] != 1 
			&& config.m_totalKilledEnemies >= MySocial.GetInstance().totalKill5_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TotalKill5);
			ShowAchievementPanel(MyAchievement.TotalKill5);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TotalKill4] != 1 
			&& config.m_totalKilledEnemies >= MySocial.GetInstance().totalKill4_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TotalKill4);
			ShowAchievementPanel(MyAchievement.TotalKill4);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TotalKill3] != 1 
			&& config.m_totalKilledEnemies >= MySocial.GetInstance().totalKill3_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TotalKill3);
			ShowAchievementPanel(MyAchievement.TotalKill3);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TotalKill2] != 1 
			&& config.m_totalKilledEnemies >= MySocial.GetInstance().totalKill2_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TotalKill2);
			ShowAchievementPanel(MyAchievement.TotalKill2);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TotalKill1] != 1 
			&& config.m_totalKilledEnemies >= MySocial.GetInstance().totalKill1_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TotalKill1);
			ShowAchievementPanel(MyAchievement.TotalKill1);
		}
		
		// Rapid-kill achievements, from the length of enemyBase.timeKillList.
		if(config.m_achievementAchieved[(int)MyAchievement.TimeKill3] != 1 
			&& enemyBase.timeKillList.Count >= MySocial.GetInstance().timeKill3_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TimeKill3);
			ShowAchievementPanel(MyAchievement.TimeKill3);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TimeKill2] != 1 
			&& enemyBase.timeKillList.Count >= MySocial.GetInstance().timeKill2_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TimeKill2);
			ShowAchievementPanel(MyAchievement.TimeKill2);
		}
		
		if(config.m_achievementAchieved[(int)MyAchievement.TimeKill1] != 1 
			&& enemyBase.timeKillList.Count >= MySocial.GetInstance().timeKill1_Kills)
		{
			MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TimeKill1);
			ShowAchievementPanel(MyAchievement.TimeKill1);
		}
		
		
		// Game-over processing runs once: every branch below sets playerDeadWaiting or
		// missionCompleteWaiting, and both return earlier on later frames until the panels take
		// over.
		if(enemyBase.gameOver == true)
		{
			if(!config.isTrainingMission)
			{
				config.m_totalCompletedWars++;
			}
			
			if(config.doubleBountyStarted)
			{
				// Rewards are twice the level's experience and coins, or four times with double
				// bounty. Example: 150 level experience gives 300, or 600 with double bounty.
				levelExperience = 4*(int)enemyBase.levelExp;
				levelCoins = 4*(int)enemyBase.levelCoins;
			}
			else
			{
				levelExperience = 2*(int)enemyBase.levelExp;
				levelCoins = 2*(int)enemyBase.levelCoins;
			}
			
			
			// Completed missions add a prize per mission index: the first-time prize if the
			// mission was not yet marked complete, and the repeat prize otherwise. The mark is set
			// further down, so it still holds its earlier value here.
			if(!config.endlessMode && enemyBase.levelCompleted)
			{
				// Bonus for first time complete
				if(config.missionCompleted[config.m_level] == 1)
				{
					levelExperience += enemyBase.missionCompleteExpPrize[config.m_level];
					levelCoins += enemyBase.missionCompleteCoinPrize[config.m_level];
				}
				else
				{
					levelExperience += enemyBase.missionCompleteFirstTimeExpPrize[config.m_level];
					levelCoins += enemyBase.missionCompleteFirstTimeCoinPrize[config.m_level];
				}
			}
			
			
			// Experience is capped at 999999 and at the current rank's threshold. Example: 900
			// plus 300 against a threshold of 1000 stores 1000; CheckRankUp then decides the
			// rank-up.
			gameoverExperience = Mathf.Min(experienceBeforeStart + levelExperience, 999999);
			if(config.m_rank < (config.rankUpExp.Length))
				gameoverExperience = Mathf.Min(gameoverExperience, config.rankUpExp[config.m_rank]);
			config.m_experience = gameoverExperience;
			if(config.CheckRankUp()) rankup = true;
			else rankup = false;
			
			
			config.m_coins += levelCoins;
			config.m_coins = Mathf.Min(config.m_coins, 999999);
			
			// The upgrade hint is queued only while it has never been shown and Config reports at
			// least one upgradeable item.
			if(!config.m_upgradableIndicated && config.GetUpgradeableItems() > 0)
			{
				showUpgradableIndicatePanel = true;
			}
			else
			{
				showUpgradableIndicatePanel = false;	
			}
			
			if(config.developmentTest)
			{
				LogTestStatistics();
				if(rankup)
				{
					config.LogTestEvent("Rankup to: " + config.m_rank);
				}
			}
			
			// Logged before the mission is marked complete, so the CompletedFirstTime value sees
			// the earlier state.
			FlurryLogGameOverInfo();
			
			
			// Endless scores update the high score for the scene type and are reported to the
			// matching leaderboard.
			if(config.endlessMode)
			{
				if(!config.CurrentSceneUseSpaceSkybox())
				{
					if(enemyBase.levelScore > config.m_endlessHighestScore)
						config.m_endlessHighestScore = enemyBase.levelScore;		
					MySocial.GetInstance().ReportLeaderboardScore(MyLeaderboard.EndlessScore, enemyBase.levelScore);
				}
				else
				{
					if(enemyBase.levelScore > config.m_topSecretHighestScore)
						config.m_topSecretHighestScore = enemyBase.levelScore;		
					MySocial.GetInstance().ReportLeaderboardScore(MyLeaderboard.EndlessTopSecretScore, enemyBase.levelScore);
				}
			}
			
			// total killed enemies plus
			MySocial.GetInstance().ReportLeaderboardScore(MyLeaderboard.TotalKilledEnemies, config.m_totalKilledEnemies);
			
			
			// Being shot down and any other unfinished end both take the death delay. Only a
			// completed level takes the mission-complete delay.
			if(player.shootDown == true)
			{
				playerDeadWaiting = true;
				playerDeadTime = 0.0f;
				
				if(config.soundOn)
					myPlaneDropSound.Play();
			}
			else if(enemyBase.levelCompleted)
			{
				player.OnFireAntiaircraft();
				missionCompleteWaiting = true;
				missionCompleteTime = 0.0f;
				
				// mark mission completed
				if(config.missionCompleted[config.m_level] != 1)
				{
					config.missionCompleted[config.m_level] = 1;
					
					if(config.m_level < config.spaceMissionStartIndex && config.earthMissionCompleted)
					{
						MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.AllTaskCompleted);
						ShowAchievementPanel(MyAchievement.AllTaskCompleted);
					}
					else if(config.m_level >= config.spaceMissionStartIndex && config.spaceMissionCompleted)
					{
						MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.TopSecretTaskCompleted);
						ShowAchievementPanel(MyAchievement.TopSecretTaskCompleted);
					}
				}
			}
			else
			{
				playerDeadWaiting = true;
				playerDeadTime = 0.0f;
				
				if(config.soundOn)
					myPlaneDropSound.Play();
			}
			
			// Saves rewards, flags and counters before any panel appears.
			config.SaveConfig();
			
			player.StopShooting();
			gunFiring = false;
		}
		
		// Gamepad turret and fire input runs last in the frame, and only in states that don't
		// return early above.
		if(isGamePadPlayUpdate)
		{
			GamePadPlayUpdate();
		}
	}
	
	/// <summary>
	/// Config may return null; only a non-null panel is added, at a high layer number.
	/// </summary>
	void ShowAchievementPanel(MyAchievement achieve)
	{
		KWPanel achievePanel = config.GetAchievementPanel(achieve, fontWhite);
		if(achievePanel != null)
		{
			playUI2D.AddWidget(achievePanel, 300);
		}
	}
	
	/// <summary>
	/// Development-only statistics: appends one CSV row per finished level to InternalTestStat.csv
	/// in the temporary cache folder. The header row is written only when the file does not yet
	/// exist.
	/// </summary>
	void LogTestStatistics()
	{
		String filePath = Application.temporaryCachePath;
		filePath += "/InternalTestStat.csv";
		
		FileStream fs;
		TextWriter writer;
		if (File.Exists(filePath))
		{
			fs = File.Open(filePath,FileMode.Append);
			writer = new StreamWriter(fs);
		}
		else
		{
			fs = File.Open(filePath,FileMode.Append);
			writer = new StreamWriter(fs);
			
			string text = "Now, Mission, Pass/Fail, Time, TotalKill, Enemy01, Enemy02, Enemy03, Enemy04, Enemy05," 
						   + " Enemy06, Enemy07, Enemy08, UFO01, UFO02, UFO03, UFO04, UFO05, UFOFeiLei,"
						   + " ToolSlots, RepairTimes, MissileSlots, MissileLoadLevel, MissileTimes,"
						   + " Armor, GunType, Damage, Speed, Cooling, 5sKill, 10sKill, 15sKill,"
						   + " LevelExp, LevelCoins, TotalCoins";
			writer.WriteLine(text);
		}
		
		DateTime now = DateTime.Now;
		// First column is day, hour, minute and second. Example: the 7th at 09:05:03 gives
		// "7.09:05:03,".
		string csvLine = now.Day + "." + now.Hour.ToString("D2") + ":" + now.Minute.ToString("D2") + ":" + now.Second.ToString("D2") + ",";
		
		if(config.endlessMode)
		{
			csvLine += "0";
		}
		else
		{
			csvLine += config.m_level;
		}
		csvLine += ",";
		
		if(enemyBase.levelCompleted)
			csvLine += "1,";
		else
			csvLine += "0,";
		
		csvLine += levelPassTime.ToString("F1");
		csvLine += ",";
		
		csvLine += enemyBase.killedEnemies;
		csvLine += ",";
		
		// One column per entry of enemyBase.killedEnemiesByType, in array order.
		for(int i = 0; i < enemyBase.killedEnemiesByType.Length; i++)
		{
			csvLine += enemyBase.killedEnemiesByType[i];
			csvLine += ",";
		}
		
		csvLine += config.m_toolSlots;
		csvLine += ",";
		csvLine += repairTimes;
		csvLine += ",";
		csvLine += config.m_missileSlots;
		csvLine += ",";
		csvLine += config.m_missileLoadLevel;
		csvLine += ",";
		csvLine += missileFireTimes;
		csvLine += ",";
		
		csvLine += config.m_armorLevel;
		csvLine += ",";
		// Gun stats are read for the gun type active in this scene, the space gun or the regular
		// one.
		if(config.CurrentSceneUseSpaceSkybox())
		{
			csvLine += config.spaceGunType;
			csvLine += ",";
			csvLine += config.m_bulletDamageLevels[config.spaceGunType];
			csvLine += ",";
			csvLine += config.m_bulletSpeedLevels[config.spaceGunType];
			csvLine += ",";
			csvLine += config.m_gunBarrelCoolerLevels[config.spaceGunType];	
		}
		else
		{
			csvLine += config.m_gunType;
			csvLine += ",";
			csvLine += config.m_bulletDamageLevels[config.m_gunType];
			csvLine += ",";
			csvLine += config.m_bulletSpeedLevels[config.m_gunType];
			csvLine += ",";
			csvLine += config.m_gunBarrelCoolerLevels[config.m_gunType];
		}
		
		csvLine += ",";
		csvLine += config.maxTimeKill_5Second;
		csvLine += ",";
		csvLine += config.maxTimeKill;
		csvLine += ",";
		csvLine += config.maxTimeKill_15Second;
		
		
		csvLine += ",";
		csvLine += levelExperience;
		csvLine += ",";
		csvLine += levelCoins;
		csvLine += ",";
		csvLine += config.m_coins;
		
		
		writer.WriteLine(csvLine);
		writer.Close();
	}
	
	/// <summary>
	/// Sends one analytics event per finished level through KWFlurry.LogEvent. Endless play sends
	/// six parameters under an event name chosen by scene type. Missions send nine parameters,
	/// including completion flags.
	/// </summary>
	void FlurryLogGameOverInfo()
	{
		if(config.endlessMode)
		{
			FlurryParameter[] newParam = new FlurryParameter[6];
			newParam[0].name = "Time";
			newParam[0].value = levelPassTime.ToString("F1");
			
			newParam[1].name = "Coin";
			newParam[1].value = levelCoins.ToString();
			
			newParam[2].name = "Exp";
			newParam[2].value = levelExperience.ToString();
			
			newParam[3].name = "Score";
			newParam[3].value = enemyBase.levelScore.ToString();
			
			newParam[4].name = "RepairTimes";
			newParam[4].value = repairTimes.ToString();
			
			newParam[5].name = "UseMissiles";
			newParam[5].value = missileFireTimes.ToString();
			
			if(config.CurrentSceneUseSpaceSkybox())
				KWFlurry.LogEvent("PlaySpaceEndlessOnce", newParam);
			else
				KWFlurry.LogEvent("PlayEndlessOnce", newParam);
		}
		else
		{
			FlurryParameter[] newParam = new FlurryParameter[9];
			newParam[0].name = "Mission";
			newParam[0].value = config.m_level.ToString();
			
			newParam[1].name = "MissionCompleted";
			if(!config.endlessMode && enemyBase.levelCompleted)
			{
				newParam[1].value = "1";
			}
			else
			{
				newParam[1].value = "0";
			}
			
			newParam[2].name = "CompletedFirstTime";
			if(!config.endlessMode && enemyBase.levelCompleted && config.missionCompleted[config.m_level] == 0)
			{
				newParam[2].value = "1";
			}
			else
			{
				newParam[2].value = "0";
			}
			
			newParam[3].name = "Time";
			newParam[3].value = levelPassTime.ToString("F1");
			
			newParam[4].name = "Coin";
			newParam[4].value = levelCoins.ToString();
			
			newParam[5].name = "Exp";
			newParam[5].value = levelExperience.ToString();
			
			newParam[6].name = "Score";
			newParam[6].value = enemyBase.levelScore.ToString();
			
			newParam[7].name = "RepairTimes";
			newParam[7].value = repairTimes.ToString();
			
			newParam[8].name = "UseMissiles";
			newParam[8].value = missileFireTimes.ToString();
			
			KWFlurry.LogEvent("PlayMissionOnce", newParam);
		}
	}
	
	
	/// <summary>
	/// When the app goes to the background during play, opens the pause panel, unless it is already
	/// open, tutorial text is showing or the game is over.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if(pausePanel == null || pausePanel.visible == false)
			{
				if(!tutorialPause && !enemyBase.gameOver)
				{
					ShowPausePanel();
				}
			}
		}
	}
	
	
	// CallBack
	void CallBack(KWWidget widget)
	{
		// Handles the HUD buttons. The gamepad code calls this too, passing the button widgets.
		if(btnPause == widget)
		{
			if(config.soundOn)
				buttonSound.Play();
			ShowPausePanel();
		}
		else if(btnMissile == widget)
		{
			// In training the missile works only in the Missile step. Counters and achievements
			// update only when player.OnFireMissile reports a launch.
			if(!config.isTrainingMission || tutorialMissionStep == TutorialMissionStep.Tutorial_Missile)
			{
				if(player.OnFireMissile())
				{
					missileFireTimes++;
					FireMissile();
					
					config.m_useMissileTimes++;
					if(config.m_achievementAchieved[(int)MyAchievement.UseMissileTimes4] != 1 
						&& config.m_useMissileTimes >= MySocial.GetInstance().useMissile4_Times)
					{
						MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.UseMissileTimes4);
						ShowAchievementPanel(MyAchievement.UseMissileTimes4);
					}
					
					if(config.m_achievementAchieved[(int)MyAchievement.UseMissileTimes3] != 1 
						&& config.m_useMissileTimes >= MySocial.GetInstance().useMissile3_Times)
					{
						MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.UseMissileTimes3);
						ShowAchievementPanel(MyAchievement.UseMissileTimes3);
					}
					
					if(config.m_achievementAchieved[(int)MyAchievement.UseMissileTimes2] != 1 
						&& config.m_useMissileTimes >= MySocial.GetInstance().useMissile2_Times)
					{
						MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.UseMissileTimes2);
						ShowAchievementPanel(MyAchievement.UseMissileTimes2);
					}
					
					if(config.m_achievementAchieved[(int)MyAchievement.UseMissileTimes1] != 1 
						&& config.m_useMissileTimes >= MySocial.GetInstance().useMissile1_Times)
					{
						MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.UseMissileTimes1);
						ShowAchievementPanel(MyAchievement.UseMissileTimes1);
					}
				}
				
				// The arrow is hidden on press even when no launch happened.
				if(tutorialMissionStep == TutorialMissionStep.Tutorial_Missile)
				{
					tutorialArrowPanel.visible = false;
					showTutorialArrowAfterPause = false;
				}
			}
		}
		else if(btnRepair == widget)
		{
			// In training the repair works only in the Repair step. It also needs an active game
			// and a damaged player, so a press at full health spends nothing.
			if(!config.isTrainingMission || tutorialMissionStep == TutorialMissionStep.Tutorial_Repair)
			{
				if(enemyBase.gameOver == false && player.Wounded())
				{
					player.Repair(config.repairHealthPoint);
					repairTimes++;
					repairCount--;
					
					// Training uses a free tool; only other missions consume the saved tool count
					// and advance repair achievements.
					if(!config.isTrainingMission)
					{
						config.m_toolNumber--;
						
						config.m_repairTimes++;
						if(config.m_achievementAchieved[(int)MyAchievement.RepairTimes3] != 1 
							&& config.m_repairTimes >= MySocial.GetInstance().repair3_Times)
						{
							MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.RepairTimes3);
							ShowAchievementPanel(MyAchievement.RepairTimes3);
						}
					
						if(config.m_achievementAchieved[(int)MyAchievement.RepairTimes2] != 1 
							&& config.m_repairTimes >= MySocial.GetInstance().repair2_Times)
						{
							MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.RepairTimes2);
							ShowAchievementPanel(MyAchievement.RepairTimes2);
						}
						
						if(config.m_achievementAchieved[(int)MyAchievement.RepairTimes1] != 1 
							&& config.m_repairTimes >= MySocial.GetInstance().repair1_Times)
						{
							MySocial.GetInstance().ReportAchievementCompleted(MyAchievement.RepairTimes1);
							ShowAchievementPanel(MyAchievement.RepairTimes1);
						}
					}
					
					config.SaveConfig();
					RefreshRepairTools();
					
					if(tutorialMissionStep == TutorialMissionStep.Tutorial_Repair)
					{
						tutorialArrowPanel.visible = false;
						showTutorialArrowAfterPause = false;
					}
				}
			}
		}
	}
	
	
	// Widget GUI 
	void ShowLoadingPanel()
	{
		// Shared loading popup from Config, placed at three quarters of the screen height while a
		// scene loads asynchronously.
		KWPopupPanel loadingPanel = config.GetLoadingPanel();
		loadingPanel.localPosition = new Vector2(Screen.width/2, Screen.height*0.75f);
		playUI2D.AddWidget(loadingPanel, 100);
	}
	
	
	// Pause Panel
	public void PauseCallBack(KWWidget widget)
	{
		// Handles the pause, game-over and rank-up panel buttons; the gamepad wrappers at the end
		// call it with the same widgets.
		if(config.soundOn)
			buttonSound.Play();
		
		if(pauseResume == widget)
		{
			isGamePadPlayUpdate = true;
			HidePausePanel();
		}
		else if(pauseRestart == widget)
		{
			// Restart resets this screen, then enemyBase, then the player, after restoring the
			// time scale in HidePausePanel.
			isGamePadPlayUpdate = true;
			HidePausePanel();
			RestartLevel();
			enemyBase.RestartLevel();
			player.RestartLevel();
		}
		else if(pauseMenu == widget)
		{	
			// Leaving for the menu resets enemyBase first. exitingScene then stops Update while
			// the WarRoom scene loads.
			enemyBase.RestartLevel();
			HidePausePanel();
			exitingScene = true;
			ShowLoadingPanel();
			Application.LoadLevelAsync("WarRoom");
		}
		else if(pauseSettings == widget)
		{
			// Settings open on top of the pause panel, which stays visible with the time scale
			// still at 0.
			isGamePadSettingUpdate = true;
			config.ShowSettingPanel(playUI2D, buttonSound);
		}
		else if(goMenu == widget)
		{
			if(gameOverSound2.isPlaying)
				gameOverSound2.Stop();
			enemyBase.RestartLevel();
			HideGameOverPanel();
			exitingScene = true;
			ShowLoadingPanel();
			Application.LoadLevelAsync("WarRoom");
		}
		else  if(goRetry == widget)
		{
			isGamePadPlayUpdate = true;
			if(gameOverSound2.isPlaying)
				gameOverSound2.Stop();
			HideGameOverPanel();
			RestartLevel();
			enemyBase.RestartLevel();
			player.RestartLevel();
		}
		else if(rankupOK == widget)
		{
			// Restores gamepad navigation of the game-over panel before closing the rank-up panel.
			if(mogaGameOver!=null){
				mogaGameOver.isUpdate = true;
			}
			HideRankupPanel();
		}
	}
	
	
	/// <summary>
	/// Maps accelerometer readings to a steering vector. Positive sensitivity narrows the range by
	/// 0.01 per step and negative widens it by 0.02 per step. Example in LandscapeLeft: scope 0.3
	/// and sensitivity 10 give a divisor of 0.2, so a reading 0.1 past the midpoint yields 0.5.
	/// </summary>
	Vector2 GetAcceleration()
	{
		Vector2 accel = Vector2.zero;
		float coeffX;
		if(config.accelSensiVert >= 0)
			coeffX = 0.01f;
		else coeffX = 0.02f;
		float coeffY;
		if(config.accelSensiHori >= 0) coeffY = 0.01f;
		else coeffY = 0.02f;
		if(Screen.orientation == ScreenOrientation.LandscapeLeft)
		{
			accel.y = (Input.acceleration.x - accelerationXMid)/(accelerationXScope - coeffX*(config.accelSensiVert));
			accel.x = (accelerationYMid - Input.acceleration.y)/(accelerationYScope - coeffY*(config.accelSensiHori));
		}
		else
		{
			accel.y = -(Input.acceleration.x + accelerationXMid)/(accelerationXScope - coeffX*(config.accelSensiVert));
			accel.x = -(accelerationYMid - Input.acceleration.y)/(accelerationYScope - coeffY*(config.accelSensiHori));
		}
		return accel;
	}
	
	
	/// <summary>
	/// Tracks one steering finger. A touch beginning inside touchControlArea claims it, each Moved
	/// or final Ended or Canceled phase turns the turret by the position delta, and off mobile the
	/// mouse steers when no finger does.
	/// </summary>
	void DoTouchPadControl()
	{
		if(KWGui2D.touchCount > 0)
		{
			if(touchControlBegin)
			{
				foreach(KWTouch touch in KWGui2D.touches) 
				{
					if(touch.fingerId != touchControlFingerId)
						continue;
					
					if(touch.phase == TouchPhase.Moved)
					{
						TouchPadControl(touch.position - lastTouchControlValue);
						lastTouchControlValue = touch.position;
					}
					else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						// Applies the last bit of movement before releasing the finger.
						TouchPadControl(touch.position - lastTouchControlValue);
						touchControlBegin = false;
					}
				}
			}
			else
			{
				foreach(KWTouch touch in KWGui2D.touches) 
				{
					if(touch.phase == TouchPhase.Began)
					{
						if(touchControlArea.Contains(touch.position))
						{
							touchControlBegin = true;
							touchControlFingerId = touch.fingerId;
							lastTouchControlValue = touch.position;
							break;
						}
					}
				}
			}
		}
		
		// Draws the handle under the steering finger. In the aim step, the touch-area hint is
		// removed once steering starts.
		if(touchControlBegin == true)
		{
			touchControlHandle.visible = true;
			touchControlHandle.localPosition = lastTouchControlValue;
			
			if(tutorialPanel2 != null && tutorialMissionStep == TutorialMissionStep.Tutorial_Aim_First_BF109)
			{
				playUI2D.RemoveWidget(tutorialPanel2);
				tutorialPanel2 = null;
			}
		}
		else
		{
			touchControlHandle.visible = false;
			if(Application.platform != RuntimePlatform.Android && 
				Application.platform != RuntimePlatform.IPhonePlayer)
			{
				Control_NonMobile();
			}
		}
	}
	
	/// <summary>
	/// Turns a screen delta into turret angles using the per-pixel ratios from Start plus
	/// sensitivity: 5% per horizontal step and 4% per vertical step. Example: a 100-pixel drag on a
	/// 960-wide phone at sensitivity 0 adds 31.25 degrees of yaw. In one-direction levels only
	/// rightward movement turns the turret.
	/// </summary>
	void TouchPadControl(Vector2 vec)
	{
		if(!enemyBase.turretAutoRotate)
		{
			if(enemyBase.turretOneDirRotate)
			{
				if(vec.x > 0)
				{
					yaw += vec.x * touchControlYawRatio * (1 + 0.05f*config.touchSensiHori);
					
					room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
					// The radar scanner and plane icon rotate with yaw so the radar shows the
					// turret heading.
					radarScanner.localRotation = yaw;
					radarPlane.localRotation = yaw;
				}
			}
			else
			{
				yaw += vec.x * touchControlYawRatio * (1 + 0.05f*config.touchSensiHori);
				
				room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
				radarScanner.localRotation = yaw;
				radarPlane.localRotation = yaw;
			}
		}
			
	    pitch += vec.y * touchControlPitchRatio * (1 + 0.04f*config.touchSensiVert);
		pitch = Mathf.Clamp(pitch, pitchLimit.x, pitchLimit.y);
		aim.localRotation = Quaternion.AngleAxis(pitch, Vector3.forward);
	}
	
	
	/// <summary>
	/// Joystick variant of touch steering: while the stick is held, its control vector drives
	/// JoystickControl; otherwise the mouse steers off mobile.
	/// </summary>
	void DoJoyStickControl()
	{
		joystick.visible = true;
		
		if(joystick.touched == true)
		{
			JoystickControl(joystick.control);
			lastJoystickValue = joystick.control;
			
			if(tutorialPanel2 != null && tutorialMissionStep == TutorialMissionStep.Tutorial_Aim_First_BF109)
			{
				playUI2D.RemoveWidget(tutorialPanel2);
				tutorialPanel2 = null;
			}
		}
		else
		{
			lastJoystickValue = Vector2.zero;
			if(Application.platform != RuntimePlatform.Android && 
				Application.platform != RuntimePlatform.IPhonePlayer)
			{
				Control_NonMobile();
			}
		}
	}
	
	/// <summary>
	/// Rate-based steering: the stick vector times degrees per second times frame time. Example for
	/// two-way yaw: a maxYawSpeed of 60 at sensitivity 10 gives 60 + 20 - 40 = 40 degrees per
	/// second at full deflection.
	/// </summary>
	void JoystickControl(Vector2 vec)
	{
		if(!enemyBase.turretAutoRotate)
		{
			if(enemyBase.turretOneDirRotate)
			{
				if(vec.x > 0)
				{
					yaw += (maxYawSpeed + config.touchSensiHori) * vec.x * Time.deltaTime;
					
					room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
					radarScanner.localRotation = yaw;
					radarPlane.localRotation = yaw;
				}
			}
			else
			{
				yaw += (maxYawSpeed + config.touchSensiHori*2 - 40.0f) * vec.x * Time.deltaTime;
				
				room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
				radarScanner.localRotation = yaw;
				radarPlane.localRotation = yaw;
			}
		}
		
		pitch += (maxPitchSpeed + config.touchSensiVert*2) * vec.y * Time.deltaTime;
		pitch = Mathf.Clamp(pitch, pitchLimit.x, pitchLimit.y);
		aim.localRotation = Quaternion.AngleAxis(pitch, Vector3.forward);
	}
	
	/// <summary>
	/// Tilt steering. Yaw turns at maxYawSpeed times the tilt value per second. Pitch is set
	/// directly from the tilt as -vec.y * pitchLimit.x, then averaged over the recent window.
	/// Example with the default -35 limit: a tilt of -0.5 asks for -17.5 degrees.
	/// </summary>
	void AccelControl(Vector2 vec)
	{
		if(!enemyBase.turretAutoRotate)
		{
			if(enemyBase.turretOneDirRotate)
			{
				if(vec.x > 0)
				{
					yaw += maxYawSpeed * vec.x * Time.deltaTime;
					
					room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
					radarScanner.localRotation = yaw;
					radarPlane.localRotation = yaw;
				}
			}
			else
			{
				yaw += maxYawSpeed * vec.x * Time.deltaTime;
				
				room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
				radarScanner.localRotation = yaw;
				radarPlane.localRotation = yaw;
			}
		}
		
		float newPitch = -vec.y*pitchLimit.x;
		// A jump of more than 8 degrees from the last sample restarts the window, so large moves
		// respond at once instead of being smoothed.
		if(curPitchIndex > 0 && Mathf.Abs(newPitch - accelPitches[curPitchIndex-1]) > 8.0f)
		{
			accelPitches[0] = newPitch;
			curPitchIndex = 1;
		}
		else if(accelPitches.Length == curPitchIndex)
		{
			for(int i = 0; i < accelPitches.Length-1; i++)
			{
				accelPitches[i] = accelPitches[i+1];
			}
			accelPitches[accelPitches.Length-1] = newPitch;
		}
		else
		{
			accelPitches[curPitchIndex] = newPitch;
			curPitchIndex++;
		}
		
		// Averages the window, whose newest entry equals newPitch. Example: stored 2, 3 and 4 with
		// a new 5 give (5 + 2 + 3 + 4) / 4 = 3.5.
		for(int i = 0; i < curPitchIndex-1; i++)
		{
			newPitch += accelPitches[i];
		}
		newPitch /= curPitchIndex;
		
		pitch = Mathf.Clamp(newPitch, pitchLimit.x, pitchLimit.y);
		aim.localRotation = Quaternion.AngleAxis(pitch, Vector3.forward);
	}
	
	/// <summary>
	/// Spins the turret at turretAutoRotateSpeed degrees per second, 60 by default, and turns the
	/// radar with it.
	/// </summary>
	void TurretAutoRotate()
	{
		yaw += turretAutoRotateSpeed*Time.deltaTime;
		room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
		radarScanner.localRotation = yaw;
		radarPlane.localRotation = yaw;
	}
	
	
	/// <summary>
	/// Desktop steering: 4 degrees per unit of mouse axis movement, with vertical movement inverted
	/// for pitch.
	/// </summary>
	void Control_NonMobile()
	{
		if(!enemyBase.turretAutoRotate)
		{
			float x = Input.GetAxis("Mouse X");
			
			if(enemyBase.turretOneDirRotate)
			{
				if(x > 0)
				{
					yaw += 4*Input.GetAxis("Mouse X");
					
					room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
					radarScanner.localRotation = yaw;
					radarPlane.localRotation = yaw;
				}
			}
			else
			{
				yaw += 4*Input.GetAxis("Mouse X");
				
				room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
				radarScanner.localRotation = yaw;
				radarPlane.localRotation = yaw;
			}
		}
		
		pitch += -4*Input.GetAxis("Mouse Y");
		pitch = Mathf.Clamp(pitch, pitchLimit.x, pitchLimit.y);
		aim.localRotation = Quaternion.AngleAxis(pitch, Vector3.forward);
	}
	

	/// <summary>
	/// Builds the pause panel on first use after HidePausePanel has unloaded it. It then stops the
	/// guns and audio, saves the time scale and sets it to 0, and hands navigation to the gamepad
	/// pause helper when one exists.
	/// </summary>
	void ShowPausePanel()
	{
		if(pausePanel == null)
		{
			LoadPauseImage();
				
			pausePanel = new KWPopupPanel();
			pausePanel.localPosition = new Vector2(Screen.width/2, Screen.height/2);
			pausePanel.localScaleX = scale;
			pausePanel.localScaleY = scale;
			playUI2D.AddWidget(pausePanel, 1);
			
			KWSprite backGround = new KWSprite(config.imgBlackCover);
			backGround.MakeCenterAsAnchor();
			backGround.localScaleX = 1.0f*Screen.width*2/config.imgBlackCover.width;
			backGround.localScaleY = 1.0f*Screen.height*2/config.imgBlackCover.height;
			backGround.alpha = 0.8f;
			pausePanel.AddWidget(backGround, 0);
			
			
			KWSprite bgPause = new KWSprite(imgPausePanel);
			bgPause.MakeCenterAsAnchor();
			bgPause.localScaleX = 0.59f*4.0f;
			bgPause.localScaleY = 0.59f*4.0f;
			pausePanel.AddWidget(bgPause, 1);
		
			pauseResume = new KWButton(imgBtnResume1, imgBtnResume2);
			pauseResume.MakeCenterAsAnchor();
			pauseResume.localPosition = new Vector2(-1,-166);
			pauseResume.action = PauseCallBack;
			pausePanel.AddWidget(pauseResume, 2);
			
			pauseRestart = new KWButton(imgBtnRestart1, imgBtnRestart2);
			pauseRestart.MakeCenterAsAnchor();
			pauseRestart.localPosition = new Vector2(-1,-49);
			pauseRestart.action = PauseCallBack;
			pausePanel.AddWidget(pauseRestart, 2);
			
			pauseSettings = new KWButton(imgBtnSettings1, imgBtnSettings2);
			pauseSettings.MakeCenterAsAnchor();
			pauseSettings.localPosition = new Vector2(0,68);
			pauseSettings.action = PauseCallBack;
			pausePanel.AddWidget(pauseSettings, 2);
			
			pauseMenu = new KWButton(imgBtnMenu1, imgBtnMenu2);
			pauseMenu.MakeCenterAsAnchor();
			pauseMenu.localPosition = new Vector2(-1,186);
			pauseMenu.action = PauseCallBack;
			pausePanel.AddWidget(pauseMenu, 2);
			
			
			
			// Gamepad selection frames are made from the button positions set just above.
			GeneratePauseFrame();
		}
		player.StopShooting();
		AudioListener.pause = true;
		pausePanel.visible = true;
		pauseTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;
		isGamePadPlayUpdate = false;
		if(mogaPause!=null){
			mogaPause.isUpdate=true;
		}
	}
	
	/// <summary>
	/// Restores audio and the saved time scale and unloads the pause panel, so the next pause
	/// rebuilds it from freshly loaded textures.
	/// </summary>
	void HidePausePanel()
	{
		AudioListener.pause = false;
		pausePanel.visible = false;
		UnloadPauseResource();
		Time.timeScale = pauseTimeScale;
		if(mogaPause!=null){
			mogaPause.isUpdate=false;
		}
	}
	
	/// <summary>
	/// Opens the end-of-level panel, building it if needed, after an ad when the ads manager allows
	/// one. gameOverType 1 shows the mission-complete title, 2 the mission-failed title, and any
	/// other value the game-over title. All result labels start hidden for the staged reveal in
	/// Update.
	/// </summary>
	void ShowGameOverPanel(int gameOverType)
	{
		AdsManager adsManager = Singleton<AdsManager>.instance;
		if(adsManager.CanShowAds()){
			adsManager.ShowAds();
		}
		
		
		Debug.Log("Config set played once to true!!!!");
		Config.GetInstance().gamePlayedOnce = true;
		if(goPanel == null)
		{
			LoadGameoverImage();
			
			goDisablePanel = new KWPopupPanel();
			playUI2D.AddWidget(goDisablePanel, 2);
			
			goPanel = new KWPopupPanel();
			goPanel.localPosition = new Vector2(Screen.width/2, Screen.height);
			goPanel.localScaleX = scale;
			goPanel.localScaleY = scale;
			playUI2D.AddWidget(goPanel, 1);
			
			
			KWSprite backGround = new KWSprite(config.imgBlackCover);
			backGround.SetAnchorInRatio(new Vector2(0.5f, 1.0f));
			backGround.localScaleX = 1.0f*Screen.width*2/config.imgBlackCover.width;
			backGround.localScaleY = 1.0f*Screen.height*2/config.imgBlackCover.height;
			backGround.alpha = 0.8f;
			goPanel.AddWidget(backGround, 0);
			
			KWSprite imgBG = new KWSprite(imgGameOverBG);
			imgBG.localScaleX = 2.0f*0.57f;
			imgBG.localScaleY = 2.0f*0.57f;
			imgBG.SetAnchorInRatio(new Vector2(0.5f, 1.0f));
			goPanel.AddWidget(imgBG, 1);
			
			
			// Title
			goTitleGO = new KWSprite(imgTitleGameOver);
			goTitleGO.MakeCenterAsAnchor();
			goTitleGO.localScaleX = 1.0f;
			goTitleGO.localScaleY = 1.0f;
			goTitleGO.localPosition = new Vector2(0, -540);
			goPanel.AddWidget(goTitleGO, 2);
			
			goTitleMC = new KWSprite(imgTitleMissionCompleted);
			goTitleMC.MakeCenterAsAnchor();
			goTitleMC.localScaleX = 1.0f;
			goTitleMC.localScaleY = 1.0f;
			goTitleMC.localPosition = new Vector2(0, -540);
			goPanel.AddWidget(goTitleMC, 2);
			
			goTitleMF = new KWSprite(imgTitleMissionFailed);
			goTitleMF.MakeCenterAsAnchor();
			goTitleMF.localScaleX = 1.0f;
			goTitleMF.localScaleY = 1.0f;
			goTitleMF.localPosition = new Vector2(0, -540);
			goPanel.AddWidget(goTitleMF, 2);
			
			// Kill
			float fontScale = 0.8f;
			goKill = new KWLabel(300, 45, fontYellow);
			goKill.localPosition = new Vector2(-60, -480);
			goKill.localScaleX = fontScale;
			goKill.localScaleY = fontScale;
			goPanel.AddWidget(goKill, 2);
			
			// Time
			goTime = new KWLabel(300, 45, fontYellow);
			goTime.localPosition = new Vector2(-60, -430);
			goTime.localScaleX = fontScale;
			goTime.localScaleY = fontScale;
			goPanel.AddWidget(goTime, 2);
			
			// Score
			goScore = new KWLabel(300, 45, fontYellow);
			goScore.localPosition = new Vector2(-60, -380);
			goScore.localScaleX = fontScale;
			goScore.localScaleY = fontScale;
			goPanel.AddWidget(goScore, 2);
			
			// Exp
			goExp = new KWLabel(300, 45, fontYellow);
			goExp.localPosition = new Vector2(-60, -330);
			goExp.localScaleX = fontScale;
			goExp.localScaleY = fontScale;
			goPanel.AddWidget(goExp, 2);
			
			// Coins
			goCoins = new KWLabel(300, 45, fontYellow);
			goCoins.localPosition = new Vector2(-60, -280);
			goCoins.localScaleX = fontScale;
			goCoins.localScaleY = fontScale;
			goPanel.AddWidget(goCoins, 2);
			
			// Double bounty
			goDoubleBounty = new KWSprite(imgDoubleBounty);
			goDoubleBounty.localPosition = new Vector2(80, -300);
			goDoubleBounty.localRotation = -30;
			goDoubleBounty.visible = false;
			goPanel.AddWidget(goDoubleBounty, 4);
			
			
			// Rank Icon
			goRankIcon = new KWSprite(config.GetRankIconImage(rankBeforeStart));
			goRankIcon.MakeCenterAsAnchor();
			goRankIcon.localPosition = new Vector2(-166, -162);
			goRankIcon.localScaleX = 0.8f;
			goRankIcon.localScaleY = 0.8f;
			goPanel.AddWidget(goRankIcon, 2);
			
			// Total Exp
			goTotalExpBar = new KWProgressBar(null, imgExpBar, new Vector2(3,3), ProgressBarIndent.Right);
			goTotalExpBar.localScaleX = 1.21f;
			goTotalExpBar.localScaleY = 1.05f;
			goTotalExpBar.localPosition = new Vector2(-75, -200);
			goPanel.AddWidget(goTotalExpBar, 2);
			
			fontScale = 0.6f;
			goTotalExp = new KWLabel(365, 45, fontWhite);
			goTotalExp.localPosition = new Vector2(-75, -196);
			goTotalExp.localScaleX = fontScale;
			goTotalExp.localScaleY = fontScale;
			goTotalExp.alignment = TextAlignment.Right;
			goPanel.AddWidget(goTotalExp, 3);
			
			// Total Coins
			goTotalCoins = new KWLabel(238, 45, fontWhite);
			goTotalCoins.localPosition = new Vector2(-75, -154);
			goTotalCoins.localScaleX = fontScale;
			goTotalCoins.localScaleY = fontScale;
			goTotalCoins.alignment = TextAlignment.Right;
			goPanel.AddWidget(goTotalCoins, 2);
			
			// Menu Button
			goMenu = new KWButton(imgBtnMenu1, imgBtnMenu2);
			goMenu.MakeCenterAsAnchor();
			goMenu.localScaleX = 0.85f;
			goMenu.localScaleY = 0.85f;
			goMenu.localPosition = new Vector2(-148, -50);
			goMenu.action = PauseCallBack;
			goPanel.AddWidget(goMenu, 2);
			
			
			// Retry Button
			goRetry = new KWButton(imgBtnRetry1, imgBtnRetry2);
			goRetry.MakeCenterAsAnchor();
			goRetry.localScaleX = 0.85f;
			goRetry.localScaleY = 0.85f;
			goRetry.localPosition = new Vector2(148, -50);
			goRetry.action = PauseCallBack;
			goPanel.AddWidget(goRetry, 2);
			
			GenerateGameOverFrame();
		}

		goDisablePanel.visible = true;
		goPanel.visible = true;

		if(gameOverType == 1)
		{
			goTitleGO.visible = false;
			goTitleMC.visible = true;
			goTitleMF.visible = false;
			if(config.soundOn) 
				missionCompletedSound.Play();
		}
		else if(gameOverType == 2)
		{
			goTitleGO.visible = false;
			goTitleMC.visible = false;
			goTitleMF.visible = true;
			if(config.soundOn) 
					myPlaneExplosionSound.Play();
		}
		else
		{
			goTitleGO.visible = true;
			goTitleMC.visible = false;
			goTitleMF.visible = false;
			
			if(config.soundOn) 
				missionCompletedSound.Play();
		}
		
		goKill.text = enemyBase.killedEnemies.ToString();
		goKill.visible = false;
		
		int time = (int)levelPassTime;
		int minute = time/60;
		string text = minute.ToString("D2") + ":";
		minute = time%60;
		text += minute.ToString("D2");
		goTime.text = text;
		goTime.visible = false;
		
		goScore.text = enemyBase.levelScore.ToString();
		goScore.visible = false;
		// With double bounty the label first shows half the quadrupled reward, which is the normal
		// doubled amount; Update swaps in the full value after 1.8 seconds.
		if(config.doubleBountyStarted)
		{
			goExp.text = (levelExperience/2).ToString();
		}
		else
		{
			goExp.text = levelExperience.ToString();
		}
		
		goExp.visible = false;
		if(config.doubleBountyStarted)
		{
			goCoins.text = (levelCoins/2).ToString();
		}
		else
		{
			goCoins.text = levelCoins.ToString();
		}
		goCoins.visible = false;
		
		
		// Starts the experience bar at the level-start values; the count-up in Update moves it
		// toward the new total.
		if(config.m_rank < config.maxRanks)
		{
			goTotalExpBar.progress = (float)experienceBeforeStart/config.rankUpExp[rankBeforeStart];
			goTotalExp.text = experienceBeforeStart.ToString() + "/" + config.rankUpExp[rankBeforeStart].ToString();
		}
		else
		{
			goTotalExpBar.visible = false;
			goTotalExp.text = experienceBeforeStart.ToString();
		}
		goTotalCoins.text = coinsBeforeStart.ToString();
		
		// Resets the count-up so Update's staged reveal starts from zero.
		gameOverPanelStartTime = Time.time;
		gameOverPanelCompleted = false;
		gameOverPanelAddCoins = false;
		gameOverPanelAddExp = false;
		isGamePadPlayUpdate = false;
		
		if(mogaGameOver!=null){
			mogaGameOver.isUpdate = true;
		}
	}
	
	/// <summary>
	/// Closes the game-over panel and its white cover, clears the count-up flags, and unloads the
	/// panel so a later game over rebuilds it.
	/// </summary>
	void HideGameOverPanel()
	{
		if(mogaGameOver!=null){
			mogaGameOver.isUpdate = false;
		}
		
		AudioListener.pause = false;
		goPanel.visible = false;
		if(gameOverWhiteCover != null)
		{
			gameOverWhiteCover.visible = false;
		}
		gameOverPanelCompleted = false;
		gameOverPanelAddCoins = false;
		gameOverPanelAddExp = false;
		
		UnloadGameoverResource();
	}
	
	
	/// <summary>
	/// Builds the rank-up popup once and keeps it. Each call refreshes the rank icon, title and
	/// text for the current rank and moves the game-over experience bar to the new rank's
	/// threshold.
	/// </summary>
	void ShowRankupPanel()
	{
		if(rankupPanel == null)
		{
			rankupPanel = new KWPopupPanel();
			rankupPanel.localPosition = new Vector2(Screen.width/2, Screen.height/2);
			rankupPanel.localScaleX = scale;
			rankupPanel.localScaleY = scale;
			playUI2D.AddWidget(rankupPanel, 2);
			
			KWSprite backGround = new KWSprite(config.imgBlackCover);
			backGround.MakeCenterAsAnchor();
			backGround.localScaleX = 1.0f*Screen.width*2/config.imgBlackCover.width;
			backGround.localScaleY = 1.0f*Screen.height*2/config.imgBlackCover.height;
			backGround.alpha = 0.5f;
			rankupPanel.AddWidget(backGround, 0);
			
			KWSprite bg = new KWSprite(config.imgMsgBox);
			bg.MakeCenterAsAnchor();
			bg.localScaleX = 1.22f;
			bg.localScaleY = 1.45f;
			rankupPanel.AddWidget(bg, 1);
			
			KWSprite title = new KWSprite(imgRankupTitle);
			title.MakeCenterAsAnchor();
			title.localScaleX = 1.2f;
			title.localScaleY = 1.2f;
			title.localPosition = new Vector2(0, -170);
			rankupPanel.AddWidget(title, 2);
			
			KWSprite icon = new KWSprite(config.GetRankIconImage(config.m_rank));
			icon.MakeCenterAsAnchor();
			icon.localScaleX = 1.2f;
			icon.localScaleY = 1.2f;
			icon.localPosition = new Vector2(-170, -100);
			rankupPanel.AddWidget(icon, 2);
			rankupIcon = icon;
			
			KWSprite titleText = new KWSprite(config.GetRankTitleImage(config.m_rank));
			titleText.MakeCenterAsAnchor();
			titleText.localScaleX = 1.2f;
			titleText.localScaleY = 1.2f;
			titleText.localPosition = new Vector2(0, -100);
			rankupPanel.AddWidget(titleText, 2);
			rankupTitleText = titleText;
			
			rankupText = new KWLabel(700, 150, fontWhite);
			rankupText.localScaleX = 0.7f;
			rankupText.localScaleY = 0.7f;
			rankupText.localPosition = new Vector2(-194, -50);
			rankupPanel.AddWidget(rankupText, 2);
			
			rankupOK = new KWButton(config.imgMsgBoxOK1, config.imgMsgBoxOK2);
			rankupOK.MakeCenterAsAnchor();
			rankupOK.localPosition = new Vector2(0, 100);
			rankupOK.action = PauseCallBack;
			rankupPanel.AddWidget(rankupOK, 2);
		}
		
		rankupIcon.SetImage(config.GetRankIconImage(config.m_rank));	// the panel is kept for a later rank-up
		rankupTitleText.SetImage(config.GetRankTitleImage(config.m_rank));
		rankupText.text = config.rankupText[config.m_rank];
		rankupPanel.visible = true;
		
		if(config.m_rank < config.maxRanks)
		{
			goTotalExpBar.progress = (float)config.m_experience/config.rankUpExp[config.m_rank];
			goTotalExp.text = config.m_experience.ToString() + "/" + config.rankUpExp[config.m_rank].ToString();
		}
		else
		{
			goTotalExpBar.visible = false;
			goTotalExp.text = config.m_experience.ToString();
		}
		
		if(mogaGameOver!=null){
			mogaGameOver.isUpdate=false;
		}
		if(mogaRankup!=null){
			mogaRankup.isUpdate=true;
		}
	}
	
	/// <summary>
	/// Hides the rank-up popup and gives gamepad navigation back to the game-over panel.
	/// </summary>
	void HideRankupPanel()
	{
		if(mogaRankup!=null){
			mogaRankup.isUpdate=false;
		}
		if(mogaGameOver!=null){
			mogaGameOver.isUpdate=true;
		}
		if(rankupPanel != null && rankupPanel.visible == true)
		{
			rankupPanel.visible = false;
		}
	}
	
	/// <summary>
	/// Built fresh each time; both answers remove it through CloseRatingPanel.
	/// </summary>
	void ShowRatingPanel()
	{
		ratingPanel = new KWPopupPanel();
		ratingPanel.localPosition = new Vector2(Screen.width/2, Screen.height/2);
		ratingPanel.localScaleX = scale;
		ratingPanel.localScaleY = scale;
		playUI2D.AddWidget(ratingPanel, 50);
		
		KWSprite backGround = new KWSprite(config.imgBlackCover);
		backGround.MakeCenterAsAnchor();
		backGround.localScaleX = 1.0f*Screen.width*2/config.imgBlackCover.width;
		backGround.localScaleY = 1.0f*Screen.height*2/config.imgBlackCover.height;
		backGround.alpha = 0.5f;
		ratingPanel.AddWidget(backGround, 0);
		
		KWSprite bg = new KWSprite(config.imgMsgBox);
		bg.MakeCenterAsAnchor();
		bg.localScaleX = 1.3f;
		bg.localScaleY = 1.3f;
		ratingPanel.AddWidget(bg, 1);
		
		KWLabel label = new KWLabel(600, 150, fontYellow);
		label.localPosition = new Vector2(-186, -110);
		label.text = "Like this game? \nPlease rate it on the \nApp Store.";
		ratingPanel.AddWidget(label, 2);
		
		
		KWButton yes = new KWButton(config.imgMsgBoxYes1, config.imgMsgBoxYes2);
		yes.MakeCenterAsAnchor();
		yes.localPosition = new Vector2(-100, 80);
		yes.action = RatingCallbackYes;
		ratingPanel.AddWidget(yes, 2);
		
		KWButton no = new KWButton(config.imgMsgBoxNo1, config.imgMsgBoxNo2);
		no.MakeCenterAsAnchor();
		no.localPosition = new Vector2(100, 80);
		no.action = RatingCallbackNo;
		ratingPanel.AddWidget(no, 2);
	}
	
	void CloseRatingPanel()
	{
		playUI2D.RemoveWidget(ratingPanel);
		ratingPanel = null;
	}
	
	void RatingCallbackYes(KWWidget widget)
	{
		CloseRatingPanel();
		// Opens the rating address kept in Config.
		Application.OpenURL(config.iosRatingURL);
	}
	
	void RatingCallbackNo(KWWidget widget)
	{
		CloseRatingPanel();
	}
	
	
	/// <summary>
	/// Built fresh each time. It hands gamepad navigation from the game-over panel to the upgrade
	/// helper, and the yes and no handlers reverse that.
	/// </summary>
	void ShowUpgradableIndicatePanel()
	{
		upgradableIndicatePanel = new KWPopupPanel();
		upgradableIndicatePanel.localPosition = new Vector2(Screen.width/2, Screen.height/2);
		upgradableIndicatePanel.localScaleX = scale;
		upgradableIndicatePanel.localScaleY = scale;
		playUI2D.AddWidget(upgradableIndicatePanel, 50);
		
		KWSprite backGround = new KWSprite(config.imgBlackCover);
		backGround.MakeCenterAsAnchor();
		backGround.localScaleX = 1.0f*Screen.width*2/config.imgBlackCover.width;
		backGround.localScaleY = 1.0f*Screen.height*2/config.imgBlackCover.height;
		backGround.alpha = 0.5f;
		upgradableIndicatePanel.AddWidget(backGround, 0);
		
		KWSprite bg = new KWSprite(config.imgMsgBox);
		bg.MakeCenterAsAnchor();
		bg.localScaleX = 1.2f;
		bg.localScaleY = 1.4f;
		upgradableIndicatePanel.AddWidget(bg, 1);
		
		KWLabel label = new KWLabel(600, 200, fontYellow);
		label.localScaleX = 0.8f;
		label.localScaleY = 0.8f;
		label.localPosition = new Vector2(-186, -120);
		label.text = "Great, you have earned \nenough coins to upgrade \nyour armaments. \nUpgrade them now?";
		upgradableIndicatePanel.AddWidget(label, 2);
		
		
		
		KWButton yes = new KWButton(config.imgMsgBoxYes1, config.imgMsgBoxYes2);
		yes.MakeCenterAsAnchor();
		yes.localPosition = new Vector2(-100, 90);
		yes.action = UpgradableIndicateYes;
		upgradableIndicatePanel.AddWidget(yes, 2);
		
		KWButton no = new KWButton(config.imgMsgBoxNo1, config.imgMsgBoxNo2);
		no.MakeCenterAsAnchor();
		no.localPosition = new Vector2(100, 90);
		no.action = UpgradableIndicateNo;
		upgradableIndicatePanel.AddWidget(no, 2);
		if(mogaGameOver != null)
		{
			mogaGameOver.isUpdate=false;
		}
		if(mogaUpgradable!=null){
			if(mogaRankup!=null){
				mogaRankup.isUpgradableUpdate = true;
			}
			mogaUpgradable.isUpdate=true;
		}
	}
	
	/// <summary>
	/// Yes leaves for the WarRoom with showEquipPanelAtStart set in Config.
	/// </summary>
	public void UpgradableIndicateYes(KWWidget widget)
	{
		if(mogaUpgradable!=null){
			if(mogaRankup!=null){
				mogaRankup.isUpgradableUpdate = false;
			}
			mogaUpgradable.isUpdate=false;
		}
		playUI2D.RemoveWidget(upgradableIndicatePanel);
		upgradableIndicatePanel = null;
		config.showEquipPanelAtStart = true;
		exitingScene = true;
		ShowLoadingPanel();
		Application.LoadLevelAsync("WarRoom");
	}
	
	/// <summary>
	/// No gives navigation back to the game-over panel only when the rank-up helper is not active.
	/// </summary>
	public void UpgradableIndicateNo(KWWidget widget)
	{
		if(mogaUpgradable!=null){
			if(mogaRankup!=null){
				mogaRankup.isUpgradableUpdate = false;
			}
			mogaUpgradable.isUpdate=false;
		}
		if(mogaGameOver != null && mogaRankup != null && mogaRankup.isUpdate == false)
		{
			mogaGameOver.isUpdate=true;
		}
		playUI2D.RemoveWidget(upgradableIndicatePanel);
		upgradableIndicatePanel = null;
	}
	
	
	//  Tutorial Panel
	void HideTutorialPanel()
	{
		// Removes the step's text box, and the arrow unless the step keeps it. It always sets the
		// time scale to 1, not to any earlier value.
		tutorialPanel.visible = false;
		if(tutorialBG != null)
		{
			tutorialPanel.RemoveWidget(tutorialBG);
			tutorialBG = null;
		}
		if(tutorialLabel != null)
		{
			tutorialPanel.RemoveWidget(tutorialLabel);
			tutorialLabel = null;
		}
		if(!showTutorialArrowAfterPause && tutorialArrowPanel.container != null)
		{
		    tutorialArrowPanel.container.RemoveWidget(tutorialArrowPanel);
		    tutorialArrowPanel.visible = false;
		}
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Each tutorial step follows this pattern: a fresh background and label on tutorialPanel, the
	/// text to reveal, the reveal clock reset, the panel shown and the time scale set to 0.
	/// HideTutorialPanel removes the background and label again.
	/// </summary>
	void ShowTutorialStep_Init()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "You are the turret commander \nof a B-17 Flying Fortress, \nresponsible for protecting \nyour bomber against enemy \naircraft.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_Find_First_BF109()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Your bomber is equipped with \nradar to detect enemy aircraft. \nThe red dot on the radar \nindicates enemy aircraft \nthat are attacking your \nbomber.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialArrowPanel.visible = true;
		// Points the arrow 50 units above the first radar dot. This needs at least one dot in the
		// pool, which the radar pass creates for the enemy that triggered the step.
		Vector2 pos = ((KWSprite)radarDots[0]).localPosition;
		tutorialArrowPanel.localPosition = new Vector2(pos.x, pos.y + 50);
		tutorialArrowPanel.localRotation = 0;
		radar.AddWidget(tutorialArrowPanel, 10);
		tutorialArrow.localPosition = Vector2.zero;
		lastTutorialMoveTime = Time.realtimeSinceStartup;
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_Aim_First_BF109()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Tilt your device to aim the \nturret guns at attacking \naircraft.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialArrowPanel.visible = true;
		Vector2 pos = ((KWSprite)radarDots[0]).localPosition;
		tutorialArrowPanel.localPosition = new Vector2(pos.x, pos.y + 50);
		tutorialArrowPanel.localRotation = 0;
		radar.AddWidget(tutorialArrowPanel, 10);
		tutorialArrow.localPosition = Vector2.zero;
		lastTutorialMoveTime = Time.realtimeSinceStartup;
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	/// <summary>
	/// Touch-control version of the aim step. It also dims the steering region with a labelled
	/// overlay that DoTouchPadControl removes once steering begins.
	/// </summary>
	void ShowTutorialStep_Aim_First_BF109_Touch()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Use the touch pad \nto aim the turret gun at \nattacking aircraft.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialArrowPanel.visible = true;
		Vector2 pos = ((KWSprite)radarDots[0]).localPosition;
		tutorialArrowPanel.localPosition = new Vector2(pos.x, pos.y + 50);
		tutorialArrowPanel.localRotation = 0;
		radar.AddWidget(tutorialArrowPanel, 10);
		tutorialArrow.localPosition = Vector2.zero;
		lastTutorialMoveTime = Time.realtimeSinceStartup;
		
		tutorialPanel2 = new KWPanel();
		// Centre of the rectangle from x 0 to the shooting-area x and from the shooting-area y to
		// the screen edge; the cover is scaled to exactly that size.
		tutorialPanel2.localPosition = new Vector2(0.5f*shootingAreaStartPos.x, 
			shootingAreaStartPos.y + (Screen.height - shootingAreaStartPos.y)/2);
		playUI2D.AddWidget(tutorialPanel2, 20);
		
		KWSprite cover = new KWSprite(config.imgBlackCover);
		cover.MakeCenterAsAnchor();
		cover.localScaleX = shootingAreaStartPos.x/config.imgBlackCover.width;
		cover.localScaleY = (Screen.height - shootingAreaStartPos.y)/config.imgBlackCover.height;
		cover.alpha = 0.5f;
		tutorialPanel2.AddWidget(cover, 1);
		
		KWLabel coverLabel = new KWLabel(360, 45, fontYellow);
		coverLabel.localPosition = new Vector2(-200*scaleX, -20*scaleY);
		coverLabel.localScaleX = scale;
		coverLabel.localScaleY = scale;
		coverLabel.text = "Touch Control Area";
		tutorialPanel2.AddWidget(coverLabel, 2);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_Shoot_First_BF109()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		// Half-height box, as this text has two lines.
		tutorialBG.localScaleY = 0.5f*trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Shoot down the enemy aircraft\nby tapping the shooting area.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		if(tutorialPanel2 != null) 
		{
			playUI2D.RemoveWidget(tutorialPanel2);
			tutorialPanel2 = null;
		}
		// Replaces any earlier hint with an overlay on the shooting area, right of and beyond
		// shootingAreaStartPos; the first shot removes it.
		tutorialPanel2 = new KWPanel();
		tutorialPanel2.localPosition = new Vector2(Screen.width - 0.5f*shootingAreaStartPos.x, 
				shootingAreaStartPos.y + (Screen.height - shootingAreaStartPos.y)/2);
		playUI2D.AddWidget(tutorialPanel2, 20);
		
		KWSprite cover = new KWSprite(config.imgBlackCover);
		cover.MakeCenterAsAnchor();
		cover.localScaleX = (Screen.width - shootingAreaStartPos.x)/config.imgBlackCover.width;
		cover.localScaleY = (Screen.height - shootingAreaStartPos.y)/config.imgBlackCover.height;
		cover.alpha = 0.5f;
		tutorialPanel2.AddWidget(cover, 1);
		
		KWLabel coverLabel = new KWLabel(280, 45, fontYellow);
		coverLabel.localPosition = new Vector2(-140*scaleX, -20*scaleY);
		coverLabel.localScaleX = scale;
		coverLabel.localScaleY = scale;
		coverLabel.text = "Shooting Area";
		tutorialPanel2.AddWidget(coverLabel, 2);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_First_BF109_ShootDown()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Upgrade your guns in the \nWar Room.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_Find_Second_BF109()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "The yellow dot indicates \npursuing enemy aircraft. \nThey will attack you once in \nrange, so shoot them down \nquickly.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialArrowPanel.visible = true;
		Vector2 pos = ((KWSprite)radarDots[0]).localPosition;
		tutorialArrowPanel.localPosition = new Vector2(pos.x, pos.y + 50);
		tutorialArrowPanel.localRotation = 0;
		radar.AddWidget(tutorialArrowPanel, 10);
		tutorialArrow.localPosition = Vector2.zero;
				
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_UseRepairTool()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Your plane is badly damaged. \nRepair it by tapping the Tool \nbutton.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialArrowPanel.visible = true;
		// Places the arrow beside the repair button, rotated to point at it.
		// showTutorialArrowAfterPause keeps it after the text closes, until a repair clears the
		// flag.
		Vector2 pos = btnRepair.localPosition;
		tutorialArrowPanel.localPosition = new Vector2(pos.x+140, pos.y+50);
		tutorialArrowPanel.localRotation = -90;
		repairPanel.AddWidget(tutorialArrowPanel, 10);
		tutorialArrow.localPosition = Vector2.zero;
		
		showTutorialArrowAfterPause = true;
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_Repaired()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Upgrade or buy more repair \ntools in the War Room.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_Missile()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Launch a missile to shoot down \nenemy aircraft. \nThe missile takes a short while \nto reload.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialArrowPanel.visible = true;
		Vector2 pos = btnMissile.localPosition;
		// In tilt layout the missile panel is on the left, so the arrow sits right of the button;
		// in touch layout it is on the right, so the arrow sits to the left, facing the other way.
		if(controlByTilt)
		{
			tutorialArrowPanel.localPosition = new Vector2(pos.x+140, pos.y+50);
			tutorialArrowPanel.localRotation = -90;
		}
		else
		{
			tutorialArrowPanel.localPosition = new Vector2(pos.x-40, pos.y+50);
			tutorialArrowPanel.localRotation = 90;
		}
		missilePanel.AddWidget(tutorialArrowPanel, 10);
		
		showTutorialArrowAfterPause = true;
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_MissileFired()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Upgrade the number of missiles \nand speed up reload times \nin the War Room.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_Boss()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Green dots indicate large enemy \naircraft nearby. \nYour bomber receives small \nrepairs by shooting them down.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialArrowPanel.visible = true;
		Vector2 pos = ((KWSprite)radarDots[0]).localPosition;
		tutorialArrowPanel.localPosition = new Vector2(pos.x, pos.y + 50);
		tutorialArrowPanel.localRotation = 0;
		radar.AddWidget(tutorialArrowPanel, 10);
		tutorialArrow.localPosition = Vector2.zero;
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_OverHeat()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Watch out the gun temperature \nindicator. Firing will stop \nif your guns overheat. \nGuns cool down quickly if \nyou hold fire.";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		
		tutorialArrowPanel.visible = true;
		// Points at the heat bar from its left side inside the top-right panel.
		Vector2 pos = heatBar.localPosition;
		tutorialArrowPanel.localPosition = new Vector2(pos.x-50, pos.y+20);
		tutorialArrowPanel.localRotation = 90;
		topRightPanel.AddWidget(tutorialArrowPanel, 10);
		tutorialArrow.localPosition = Vector2.zero;
		
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	void ShowTutorialStep_End()
	{
		tutorialBG = new KWSprite(imgTrainingBG);
		tutorialBG.localScaleX = trainingTextBGWidth/imgTrainingBG.width;
		tutorialBG.localScaleY = trainingTextBGHeight/imgTrainingBG.height;
		tutorialBG.localPosition = new Vector2(trainingTextStartX, trainingTextStartY);
		tutorialPanel.AddWidget(tutorialBG, 0);
		
		tutorialLabel = new KWLabel(trainingTextLblWidth, trainingTextLblHeight, fontBITSUMISWhite, false);
		tutorialLabel.localScaleX = 0.8f;
		tutorialLabel.localScaleY = 0.8f;
		tutorialLabel.localPosition = new Vector2(trainingTextStartX + trainingTextOffsetX, 
				trainingTextStartY + trainingTextOffsetY);
		tutorialLabel.alignment = TextAlignment.Left;
		tutorialText = "Great! \nYour training is complete. \nTake to the skies, and good luck!";
		tutorialLabel.text = string.Empty;
		tutorialTextDone = false;
		tutorialLabelStartTime = Time.realtimeSinceStartup;
		tutorialPanel.AddWidget(tutorialLabel, 1);
		
		tutorialPanel.visible = true;
		Time.timeScale = 0.0f;
	}
	
	
	/// <summary>
	/// Loads HUD textures from Resources by path. The training background loads only in training,
	/// and only the heat or the charger pair loads, matching the bar RestartLevel shows for the
	/// scene.
	/// </summary>
	void LoadImages()
	{
		if(config.isTrainingMission)
		{
			imgTrainingBG = (Texture2D)Resources.Load("Image960/Play/训练文字背景", typeof(Texture2D));
		}
		imgRedCover = (Texture2D)Resources.Load("Image960/Play/红", typeof(Texture2D));
		imgBtnPause1 = (Texture2D)Resources.Load("Image960/Play/暂停-1", typeof(Texture2D));
		imgBtnPause2 = (Texture2D)Resources.Load("Image960/Play/暂停-2", typeof(Texture2D));
		
		imgBtnMissile1 = (Texture2D)Resources.Load("Image960/Play/导弹-1", typeof(Texture2D));
		imgBtnMissile3 = (Texture2D)Resources.Load("Image960/Play/导弹-3", typeof(Texture2D));
		imgBtnMissile4 = (Texture2D)Resources.Load("Image960/Play/导弹发光", typeof(Texture2D));
		
		imgBtnRepair1 = (Texture2D)Resources.Load("Image960/Play/工具箱-1", typeof(Texture2D));
		imgBtnRepair2 = (Texture2D)Resources.Load("Image960/Play/工具箱-2", typeof(Texture2D));
		imgBtnRepair3 = (Texture2D)Resources.Load("Image960/Play/工具箱-3", typeof(Texture2D));
		
		imgJoystickPedestal = (Texture2D)Resources.Load("Image960/Play/摇杆底环", typeof(Texture2D));
		imgJoystickHandle = (Texture2D)Resources.Load("Image960/Play/摇杆", typeof(Texture2D));
		
		imgRadarPanel = (Texture2D)Resources.Load("Image960/Play/雷达盘", typeof(Texture2D));
		imgRadarScanner = (Texture2D)Resources.Load("Image960/Play/雷达-扫描仪", typeof(Texture2D));
		imgRadarPlane = (Texture2D)Resources.Load("Image960/Play/雷达-小飞机", typeof(Texture2D));
		imgRadarDotGreen = (Texture2D)Resources.Load("Image960/Play/雷达点-绿", typeof(Texture2D));
		imgRadarDotRed = (Texture2D)Resources.Load("Image960/Play/雷达点-红", typeof(Texture2D));
		imgRadarDotYellow = (Texture2D)Resources.Load("Image960/Play/雷达点-黄", typeof(Texture2D));
		
		imgTimeIcon = (Texture2D)Resources.Load("Image960/Play/钟", typeof(Texture2D));
		imgKilledIcon = (Texture2D)Resources.Load("Image960/Play/击落图标", typeof(Texture2D));
		
		imgHealthBG = (Texture2D)Resources.Load("Image960/Play/血条底", typeof(Texture2D));
		imgHealthBar = (Texture2D)Resources.Load("Image960/Play/血条", typeof(Texture2D));
		
		if(config.CurrentSceneUseSpaceSkybox())
		{
			imgChargerBG = (Texture2D)Resources.Load("Image960/Play/电量条底", typeof(Texture2D));
			imgChargerBar = (Texture2D)Resources.Load("Image960/Play/电量条", typeof(Texture2D));
		}
		else
		{
			imgHeatBG = (Texture2D)Resources.Load("Image960/Play/热量条底", typeof(Texture2D));
			imgHeatBar = (Texture2D)Resources.Load("Image960/Play/热量条", typeof(Texture2D));
		}
		
		
		imgRankupTitle = (Texture2D)Resources.Load("Image960/pause/rank up", typeof(Texture2D));
	}
	
	
	/// <summary>
	/// Loaded each time the pause panel is built; UnloadPauseResource drops them again.
	/// </summary>
	void LoadPauseImage()
	{
		imgPausePanel = (Texture2D)Resources.Load("Image960/pause/pause底板", typeof(Texture2D));
		imgBtnResume1 = (Texture2D)Resources.Load("Image960/pause/resume-1", typeof(Texture2D));
		imgBtnResume2 = (Texture2D)Resources.Load("Image960/pause/resume-2", typeof(Texture2D));
		imgBtnRestart1 = (Texture2D)Resources.Load("Image960/pause/restart-1", typeof(Texture2D));
		imgBtnRestart2 = (Texture2D)Resources.Load("Image960/pause/restart-2", typeof(Texture2D));
		imgBtnMenu1 = (Texture2D)Resources.Load("Image960/pause/war room-1", typeof(Texture2D));
		imgBtnMenu2 = (Texture2D)Resources.Load("Image960/pause/war room-2", typeof(Texture2D));
		imgBtnSettings1 = (Texture2D)Resources.Load("Image960/pause/settings-1", typeof(Texture2D));
		imgBtnSettings2 = (Texture2D)Resources.Load("Image960/pause/settings-2", typeof(Texture2D));
	}
	
	/// <summary>
	/// Drops the pause textures and widgets and asks Resources to free unreferenced assets. The
	/// menu-button texture fields are shared with the game-over panel, which loads them again
	/// itself.
	/// </summary>
	void UnloadPauseResource()
	{
		imgPausePanel = null;
		imgBtnResume1 = null;
		imgBtnResume2 = null;
		imgBtnRestart1 = null;
		imgBtnRestart2 = null;
		imgBtnMenu1 = null;
		imgBtnMenu2 = null;
		imgBtnSettings1 = null;
		imgBtnSettings2 = null;
		
		if(pausePanel != null)
		{
			playUI2D.RemoveWidget(pausePanel);
			
			pausePanel = null;
			pauseResume = null;
			pauseRestart = null;
			pauseMenu = null;
			pauseSettings = null;
		}
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Also reloads the shared menu-button textures, which the pause unload may have cleared.
	/// </summary>
	void LoadGameoverImage()
	{
		imgGameOverBG = (Texture2D)Resources.Load("Image960/pause/GameOverBG", typeof(Texture2D));
		imgTitleGameOver = (Texture2D)Resources.Load("Image960/pause/game over", typeof(Texture2D));
		imgTitleMissionCompleted =  (Texture2D)Resources.Load("Image960/pause/MissionCompleted", typeof(Texture2D));
		imgTitleMissionFailed = (Texture2D)Resources.Load("Image960/pause/MissionFailed", typeof(Texture2D));
		imgBtnRetry1 = (Texture2D)Resources.Load("Image960/pause/retry-1", typeof(Texture2D));
		imgBtnRetry2 = (Texture2D)Resources.Load("Image960/pause/retry-2", typeof(Texture2D));
		imgBtnMenu1 = (Texture2D)Resources.Load("Image960/pause/war room-1", typeof(Texture2D));
		imgBtnMenu2 = (Texture2D)Resources.Load("Image960/pause/war room-2", typeof(Texture2D));
		imgExpBar = (Texture2D)Resources.Load("Image960/pause/GameOver经验条", typeof(Texture2D));
		imgDoubleBounty = (Texture2D)Resources.Load("Image960/pause/doublebounty", typeof(Texture2D));
	}
	
	
	/// <summary>
	/// Drops the game-over textures and widgets and asks Resources to free unreferenced assets; the
	/// panel is rebuilt on the next game over.
	/// </summary>
	void UnloadGameoverResource()
	{
		imgGameOverBG = null;
		imgTitleGameOver = null;
		imgTitleMissionCompleted =  null;
		imgTitleMissionFailed = null;
		imgBtnRetry1 = null;
		imgBtnRetry2 = null;
		imgExpBar = null;
		imgDoubleBounty = null;
		
		if(goPanel != null)
		{
			playUI2D.RemoveWidget(goPanel);
			
			goPanel = null;
			goTitleGO = null;
			goTitleMC = null;
			goTitleMF = null;
			goKill = null;
			goTime = null;
			goScore = null;
			goExp = null;
			goCoins = null;
			goDoubleBounty = null;
			goRankIcon = null;
			goTotalExpBar = null;
			goTotalExp = null;
			goTotalCoins = null;
			goMenu = null;
			goRetry = null;
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	void LoadTutorialImage()
	{
		imgTutorialArrow = (Texture2D)Resources.Load("Image960/Other/TutorialArrow", typeof(Texture2D));
	}
	
	#region gamePad
	void GamePadAwake(){
		mogaGamePad = MOGAGamePad.Instance;
	}
	/// <summary>
	/// Adds the gamepad helper components only while a pad is connected and gives each one a
	/// back-reference. GamePadPlayUpdate calls this again while mogaPause is still null.
	/// </summary>
	void GamePadStart(){
		if(mogaGamePad.GetConnection()==false){
			return;
		}
		gameObject.AddComponent<MOGAPause>();
		mogaPause = gameObject.GetComponent<MOGAPause>();
		mogaPause.playUI=this;
		
		gameObject.AddComponent<MOGAGameOver>();
		mogaGameOver = gameObject.GetComponent<MOGAGameOver>();
		mogaGameOver.playUI=this;
		
		gameObject.AddComponent<MOGARankup>();
		mogaRankup = gameObject.GetComponent<MOGARankup>();
		mogaRankup.playUI=this;
		
		gameObject.AddComponent<MOGAUpgradable>();
		mogaUpgradable = gameObject.GetComponent<MOGAUpgradable>();
		mogaUpgradable.playUI=this;
	}
	
	
	/// <summary>
	/// Gain grows with deflection: 4 + 8|a|. Example: a stick value of 0.5 gives 0.5 * 8 = 4, and
	/// 1.0 gives 12.
	/// </summary>
	float NormValue(float a){
		float gain = 4.0f+8.0f*Mathf.Abs(a);
		return a * gain;
	}
	/// <summary>
	/// Gamepad play input: Start pauses, A, R1 or R2 fire, B, L1 or L2 launch a missile, X or Y
	/// repair, and the stick or d-pad steers through TouchPadControl as if it were a touch delta.
	/// </summary>
	void GamePadPlayUpdate(){
		mogaGamePad.Update();
		if(mogaPause==null){
			GamePadStart(); //a pad connected after Start
		}
		// Counts frames up to 60 for connected and disconnected states; a disconnected frame skips
		// the rest of the pad handling.
		if(mogaGamePad.GetConnection() && mogaGamePad!=null){
			if(playConnectionCount < 60){
				playConnectionCount ++;
			}
		}else{
			if(playUnconnectionCount < 60){
				playUnconnectionCount ++;
			}
			// After at least 12 connected frames and then 12 disconnected ones, the game pauses
			// through the pause button handler.
			if(playConnectionCount >= 12 && playUnconnectionCount >= 12){
				CallBack(btnPause);
				playConnectionCount = playUnconnectionCount = 0;	// pause once for a disconnect
			}
			return;
		}
		if(mogaGamePad.GetKey(MOGAKeyCode.Start)){
			CallBack(btnPause);
		}
		
		if(KWGui2D.touchCount == 0 || mogaGamePad.GetKeyUp(MOGAKeyCode.A) || mogaGamePad.GetKeyUp(MOGAKeyCode.R1) || mogaGamePad.GetKeyUp(MOGAKeyCode.R2)){
			gunFiring = false;	// else a finger on the shooting area may be firing
		}
		if(mogaGamePad.GetKeyDown(MOGAKeyCode.A) || mogaGamePad.GetKeyDown(MOGAKeyCode.R1) || mogaGamePad.GetKeyDown(MOGAKeyCode.R2) ){
			gunFiring = true;
		}
		if(mogaGamePad.GetKey(MOGAKeyCode.B) || mogaGamePad.GetKey(MOGAKeyCode.L1) || mogaGamePad.GetKey(MOGAKeyCode.L2)){
			// Pad buttons reach CallBack only when the matching HUD button is usable: the missile
			// once loaded, and the repair while tools remain.
			if(btnMissile.visible){
				CallBack(btnMissile);
			}
		}
		if(mogaGamePad.GetKey(MOGAKeyCode.X) || mogaGamePad.GetKey(MOGAKeyCode.Y)){
			if(btnRepair.enable){
				CallBack(btnRepair);
			}
		}
		
		// The d-pad adds 120 times the frame time on the press frame only. Example: at 0.016
		// seconds per frame that adds about 1.9 to the delta.
		Vector2 vec = new Vector2(NormValue(mogaGamePad.axisX),NormValue(mogaGamePad.axisY));
		if(mogaGamePad.GetKeyDown(MOGAKeyCode.Up)){
			vec.y -= 120.0f * Time.deltaTime;
		}
		if(mogaGamePad.GetKeyDown(MOGAKeyCode.Down)){
			vec.y += 120.0f * Time.deltaTime;
		}
		if(mogaGamePad.GetKeyDown(MOGAKeyCode.Left)){
			vec.x -= 120.0f * Time.deltaTime;
		}
		if(mogaGamePad.GetKeyDown(MOGAKeyCode.Right)){
			vec.x += 120.0f * Time.deltaTime;
		}
		
		TouchPadControl(vec);
		
	}
	/// <summary>
	/// Makes gamepad selection frames for the pause buttons, in the order resume, restart, settings
	/// and menu, each 180 by 90. It does nothing when no pause helper exists.
	/// </summary>
	void GeneratePauseFrame(){
		if(mogaPause==null){
			return;
		}
		mogaPauseUI = new MOGAPauseUI();
		mogaPauseUI.pausePanel = pausePanel;
		mogaPauseUI.framePositions[0] = pauseResume.localPosition;
		mogaPauseUI.framePositions[1] = pauseRestart.localPosition;
		mogaPauseUI.framePositions[2] = pauseSettings.localPosition;
		mogaPauseUI.framePositions[3] = pauseMenu.localPosition;
		for(int i=0;i<mogaPauseUI.frameSizes.Length;i++){
			mogaPauseUI.frameSizes[i] = new Vector2(180,90);
		}
		mogaPauseUI.GenerateFrame();
	}
	/// <summary>
	/// Entry points for the gamepad helpers, each forwarding the matching widget to PauseCallBack.
	/// </summary>
	public void PauseCallBackResume(){
		PauseCallBack(pauseResume);
	}
	public void PauseCallBackRestart(){
		PauseCallBack(pauseRestart);
	}
	public void PauseCallBackSettings(){
		PauseCallBack(pauseSettings);
	}
	public void PauseCallBackMenu(){
		PauseCallBack(pauseMenu);
	}
	
	
	/// <summary>
	/// Makes gamepad selection frames for the game-over menu and retry buttons, only while a pad is
	/// connected.
	/// </summary>
	void GenerateGameOverFrame(){
		if(mogaGamePad.GetConnection()==false){
			return;
		}
		mogaGameOverUI = new MOGAGameOverUI();
		mogaGameOverUI.goPanel =goPanel;
		mogaGameOverUI.framePositions[0] = goMenu.localPosition;
		mogaGameOverUI.framePositions[1] = goRetry.localPosition;
		for(int i=0;i<mogaGameOverUI.frameSizes.Length;i++){
			mogaGameOverUI.frameSizes[i] = new Vector2(180,90);
		}
		mogaGameOverUI.GenerateFrame();
	}
	public void GameOverCallBackMenu(){
		PauseCallBack(goMenu);
	}
	public void GameOverCallBackRetry(){
		PauseCallBack(goRetry);
	}
	public void RankupCallBackOk(){
		PauseCallBack(rankupOK);
	}
	#endregion
}
