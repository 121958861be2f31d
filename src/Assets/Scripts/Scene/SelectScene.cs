/*
 * Builds a settings screen that edits the Config singleton directly: level, scene, gun type,
 * per-gun bullet speed, damage and cooler levels, armor and colour correction. Layout is given in
 * 960x640 reference units and scaled by fgScale. Level and scene arrows are KWButton widgets in a
 * KWGui2D that route presses to CallBack. All other controls are immediate-mode GUI buttons
 * handled inside OnGUI. Start saves the config and loads the Play scene, Back saves and loads the
 * Start scene asynchronously, and two reset buttons call Config's reset methods.
 */
using UnityEngine;
using System.Collections;

public class SelectScene : MonoBehaviour {

	private float bgScaleX;
	private float bgScaleY;
	/// <summary>
	/// Using the smaller scale keeps the whole 960x640 layout on screen without stretching images.
	/// </summary>
	private float fgScale;		// 前景缩放系数，以bgScaleX、bgScaleY中较小的为准（保持前景及前景图案不变形）

	private float btnWidth;
	private float btnHeight;

	private Texture imgBtnStart1;
	private Texture imgBtnStart2;
	private Texture imgBtnBack;
	private Texture imgBtnLeftArrow;
	private Texture imgBtnLeftArrow2;
	private Texture imgBtnRightArrow;
	Rect rectBtnLevelDown;
	Rect rectBtnLevelUp;
	Rect rectBtnSceneDown;
	Rect rectBtnSceneUp;

	int curLevel;
	int curScene;
	int curGun;
	int bulletDamageLevel;
	int bulletSpeedLevel;
	int gunStabilityLevel;
	int gunCoolerLevel;

	Config config;
	KWGui2D selectUI2D;
	KWButton btnStart;
	KWButton btnLvlDown;
	KWButton btnLvlUp;

	KWButton btnSceneDown;
	KWButton btnSceneUp;
	// Use this for initialization

	void Start () {
		config = Config.GetInstance();
		LoadImages();
		
		// Local copies of the Config values; RefreshGunParams then loads the upgrade levels of the
		// chosen gun.
		curLevel = config.m_level;
		curScene = config.m_scene;
		curGun = config.m_gunType;
		RefreshGunParams();
		
		selectUI2D = new KWGui2D();
		btnStart = new KWButton(imgBtnStart1, imgBtnStart2, null);
		// Centred horizontally and resting on the bottom edge, using the scaled button size.
		btnStart.localPosition = new Vector2(Screen.width * 0.5f - btnWidth * fgScale / 2, 
		                                     Screen.height * 1 - btnHeight * fgScale);
		btnStart.localScaleX = fgScale;
		btnStart.localScaleY = fgScale;
		btnStart.action = CallBack;
		selectUI2D.AddWidget(btnStart, 1);

		// Same reference layout as the labels in OnGUI: label at x, left arrow at x + w, right
		// arrow at x + w + 100, rows 80 units apart, so these widget arrows sit beside the Level
		// and Scene labels.
		int x = 0;
		int y = 0;
		int w = 260;
		btnLvlDown = new KWButton(imgBtnLeftArrow, imgBtnLeftArrow2, null);
		btnLvlDown.localPosition = new Vector2((x + w) * fgScale, y * fgScale);
		btnLvlDown.localScaleX = fgScale;
		btnLvlDown.localScaleY = fgScale;
		btnLvlDown.action = CallBack;
		selectUI2D.AddWidget(btnLvlDown, 1);

		btnLvlUp = new KWButton(imgBtnRightArrow, imgBtnLeftArrow2, null);
		btnLvlUp.localPosition = new Vector2((x + w + 100) * fgScale, y * fgScale);
		btnLvlUp.localScaleX = fgScale;
		btnLvlUp.localScaleY = fgScale;
		btnLvlUp.action = CallBack;
		selectUI2D.AddWidget(btnLvlUp, 1);

		y += 80;
		btnSceneDown = new KWButton(imgBtnLeftArrow, imgBtnLeftArrow2, null);
		btnSceneDown.localPosition = new Vector2((x + w) * fgScale, y * fgScale);
		btnSceneDown.localScaleX = fgScale;
		btnSceneDown.localScaleY = fgScale;
		btnSceneDown.action = CallBack;
		selectUI2D.AddWidget(btnSceneDown, 1);
		
		btnSceneUp = new KWButton(imgBtnRightArrow, imgBtnLeftArrow2, null);
		btnSceneUp.localPosition = new Vector2((x + w + 100) * fgScale, y * fgScale);
		btnSceneUp.localScaleX = fgScale;
		btnSceneUp.localScaleY = fgScale;
		btnSceneUp.action = CallBack;
		selectUI2D.AddWidget(btnSceneUp, 1);



	}

	/// <summary>
	/// Upgrade levels are stored per gun in Config arrays indexed by curGun; a gun index at or
	/// above maxGunTypes shows all zeros.
	/// </summary>
	void RefreshGunParams() {
		if (curGun < config.maxGunTypes) {
			bulletSpeedLevel = config.m_bulletSpeedLevels[curGun];
			bulletDamageLevel = config.m_bulletDamageLevels[curGun];
			gunCoolerLevel = config.m_gunBarrelCoolerLevels[curGun];
		}
		else {
			bulletSpeedLevel = 0;
			bulletDamageLevel = 0;
			gunCoolerLevel = 0;
		}
	}

	void OnGUI() {

		// 2D UI (前景按钮)
		selectUI2D.Draw();

		int x = 0;
		int y = 0;
		int w = 260;
		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale), 
		          "Level(0~2): " + curLevel);
		y += 80;
		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale), 
		          "Scene(0~6): " + curScene);
		y += 80;
		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale),
		          "Gun Type(0~2): " + curGun);
		if (GUI.Button(new Rect((x + w) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnLeftArrow)) {
			curGun = Mathf.Max(0, curGun - 1);
			config.m_gunType = curGun;
			RefreshGunParams();
		}
		if (GUI.Button(new Rect((x + w + 100) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnRightArrow)) {
			// Capped at spaceGunType - 1, so the space gun type cannot be picked here, e.g.
			// spaceGunType 3 allows at most 2.
			curGun = Mathf.Min(config.spaceGunType - 1, curGun + 1);
			config.m_gunType = curGun;
			RefreshGunParams();
		}

		y += 80;
		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale), 
		          "Bullet Speed(0~3): " + bulletSpeedLevel);
		if (GUI.Button(new Rect((x + w) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnLeftArrow)) {
			bulletSpeedLevel = Mathf.Max(0, bulletSpeedLevel - 1);
			// Writes into the selected gun's slot only, so each gun keeps its own levels.
			config.m_bulletSpeedLevels[curGun] = bulletSpeedLevel;
		}
		if (GUI.Button(new Rect((x + w + 100) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnRightArrow)) {
			bulletSpeedLevel = Mathf.Min(3, bulletSpeedLevel + 1);
			config.m_bulletSpeedLevels[curGun] = bulletSpeedLevel;
		}

		y += 80;
		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale), 
		          "Bullet Damage(0~3): " + bulletDamageLevel);
		if (GUI.Button(new Rect((x + w) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnLeftArrow)) {
			bulletDamageLevel = Mathf.Max(0, bulletDamageLevel - 1);
			config.m_bulletDamageLevels[curGun] = bulletDamageLevel;
		}
		if (GUI.Button(new Rect((x + w + 100) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnRightArrow)) {
			bulletDamageLevel = Mathf.Min(3, bulletDamageLevel + 1);
			config.m_bulletDamageLevels[curGun] = bulletDamageLevel;
		}

		// Second column starts at x = 420 and restarts at the top row.
		x = 420;
		y = 0;

		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale), 
		          "Cooler Level(0~3): " + gunCoolerLevel);
		if (GUI.Button(new Rect((x + w) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnLeftArrow)) {
			gunCoolerLevel = Mathf.Max(0, gunCoolerLevel - 1);
			config.m_gunBarrelCoolerLevels[curGun] = gunCoolerLevel;
		}
		if (GUI.Button(new Rect((x + w + 100) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnRightArrow)) {
			gunCoolerLevel = Mathf.Min(3, gunCoolerLevel + 1);
			config.m_gunBarrelCoolerLevels[curGun] = gunCoolerLevel;
		}

		y += 80;
		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale), 
		          "Armor(0~3): " + config.m_armorLevel);
		if (GUI.Button(new Rect((x + w) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnLeftArrow)) {
			config.m_armorLevel = Mathf.Max(0, config.m_armorLevel - 1);
		}
		if (GUI.Button(new Rect((x + w + 100) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnRightArrow)) {
			config.m_armorLevel = Mathf.Min(3, config.m_armorLevel + 1);
		}

		y += 80;
		GUI.Label(new Rect(x * fgScale, y * fgScale, w * fgScale, 100 * fgScale), 
		          "Color Corr (0/1): " + config.colorCorrection);
		if (GUI.Button(new Rect((x + w) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnLeftArrow)) {
			// Colour correction is clamped to 0 or 1.
			config.colorCorrection = Mathf.Max(0, config.colorCorrection - 1);
		}
		if (GUI.Button(new Rect((x + w + 100) * fgScale, y * fgScale, 50 * fgScale, 50 * fgScale), imgBtnRightArrow)) {
			config.colorCorrection = Mathf.Min(1, config.colorCorrection + 1);
		}

		if (GUI.Button(
			new Rect(0, Screen.height - btnHeight * fgScale, btnWidth * fgScale, btnHeight * fgScale), 
			imgBtnBack)) {
			BackButtonClicked();
		}
		if (GUI.Button(new Rect(Screen.width - btnWidth * fgScale, 
		                        Screen.height - 2 *btnHeight*fgScale, 
		                        btnWidth * fgScale, 
		                        btnHeight * fgScale), "Reset")) {
			// After a reset only the gun levels are re-read; curLevel, curScene and curGun keep
			// their current values.
			config.ResetGameStatus();
			RefreshGunParams();
		}
		if (GUI.Button(new Rect(Screen.width - btnWidth * fgScale, 
		                        Screen.height - btnHeight*fgScale, 
		                        btnWidth * fgScale, 
		                        btnHeight * fgScale), "Reset2")) {
			config.ResetGameStatus2();
			RefreshGunParams();
		}
	}

	void Update() {
		selectUI2D.Update();
	}

	/// <summary>
	/// Compares the pressed widget by identity against each button; the checks are independent.
	/// </summary>
	void CallBack(KWWidget widget) {
		if (btnStart == widget) {
			StartButtonClicked();
		}
		if (btnLvlDown == widget) {
			curLevel = Mathf.Max(0, curLevel - 1);
			config.m_level = curLevel;
			// Level 0 turns on endless mode and any other level turns it off.
			if (curLevel == 0) {
				config.endlessMode = true;
			}
			else {
				config.endlessMode = false;
			}
		}
		if (btnLvlUp == widget) {
			curLevel = Mathf.Min(2, curLevel + 1);
			config.m_level = curLevel;
			if (curLevel == 0) {
				config.endlessMode = true;
			}
			else {
				config.endlessMode = false;
			}
		}

		if (btnSceneDown == widget) {
			curScene = Mathf.Max(0, curScene - 1);
			config.m_scene = curScene;
		}
		if (btnSceneUp == widget) {
			// Upper bound is the last index of config.endlessSceneInfo.
			curScene = Mathf.Min(config.endlessSceneInfo.Length - 1, curScene + 1);
			config.m_scene = curScene;
		}
	}

	/// <summary>
	/// Saves first, then sets endlessMode from curLevel and loads Play synchronously.
	/// </summary>
	void StartButtonClicked() {
		config.SaveConfig();
		config.endlessMode = curLevel == 0;
		Application.LoadLevel("Play");
	}

	void BackButtonClicked() {
		config.SaveConfig();
		// Loads the Start scene asynchronously through a coroutine.
		StartCoroutine(LoadStartPage());
	}

	IEnumerator LoadPlayPage() {
		AsyncOperation async = Application.LoadLevelAsync("Play");
		// Yields once per frame until the async load finishes.
		while (!async.isDone) {
			yield return null;
		}
	}

	IEnumerator LoadStartPage() {
		AsyncOperation async = Application.LoadLevelAsync("Start");
		while (!async.isDone) {
			yield return null;
		}
	}
	
	private void LoadImages() {
		// Example at 1920x1080: bgScaleX = 2, bgScaleY = 1.6875, so fgScale = 1.6875.
		bgScaleX = Screen.width / 960.0f;
		bgScaleY = Screen.height / 640.0f;
		fgScale = bgScaleX < bgScaleY ? bgScaleX : bgScaleY;

		imgBtnStart1 = Resources.Load("Image960/MainBtnStart1", typeof(Texture2D)) as Texture2D;
		imgBtnStart2 = Resources.Load("Image960/MainBtnStart2", typeof(Texture2D)) as Texture2D;
		imgBtnLeftArrow = Resources.Load("Image960/LeftArrow", typeof(Texture2D)) as Texture2D;
		imgBtnLeftArrow2 = Resources.Load("Image960/LeftArrowClicked", typeof(Texture2D)) as Texture2D;
		imgBtnRightArrow = Resources.Load("Image960/RightArrow", typeof(Texture2D)) as Texture2D;
		imgBtnBack = Resources.Load("Image960/SelectBtnBack1", typeof(Texture2D)) as Texture2D;
		
		
		// Button size in reference units, scaled by fgScale wherever it is used.
		btnWidth = 200 * 1;
		btnHeight = 100 * 1;
	}	
}
