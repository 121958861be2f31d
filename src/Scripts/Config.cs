using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Config
{
    /// <summary>
    /// These are persistent storage keys, grouped by hundreds. Receipts use 1000 onward, three keys
    /// per slot.
    /// </summary>
    private const int configFileVersionID = 1;
    private const int armorLevelID = 11;
    private const int boughtGunTypesID = 12;
    private const int bulletDamageLevelsID = 13;
    private const int bulletSpeedLevelsID = 14;
    private const int gunBarrelCoolerLevelsID = 15;
    private const int gunStabilityLevelsID = 16;
    private const int missileLoadLevelID = 17;
    private const int missileSlotLevelID = 18;
    private const int toolNumberID = 19;
    private const int toolSlotLevelID = 20;
    private const int topSecretUnlockedID = 21;
    private const int gunSelectPanelOpenedOnceID = 22;
    private const int trainingMissionCompletedID = 23;
    private const int lastEarthScenesUnlockedID = 24;
    private const int lastEarthMissionUnlockedID = 25;
    private const int rankID = 26;
    private const int experienceID = 27;
    private const int coinsID = 28;
    private const int unlockedGunTypeID = 29;
	private const int totalCompletedWarsID = 30;
	private const int lastRatingShowedWarsID = 31;
	private const int ratedID = 32;
	private const int achievementAchievedId = 33;
	private const int missionCompletedID = 34;
	private const int endlessHighestScoreID = 35;
	private const int topSecretHighestScoreID = 36;
	private const int totalKilledEnemiesID = 37;
	private const int useMissileTimesID = 38;
	private const int repairTimesID = 39;
	private const int upgradableIndicatedID = 40;
	private const int lastRatingShowedDateID = 41;
	private const int iPadTouchControlGiftID = 42;
	private const int doubleBountyStartTimeID = 43;
	
	private const int settingMusicStatusID = 100;
	private const int settingSoundStatusID = 101;
	private const int settingControlStatusID = 102;
	private const int settingAccelSensiHoriID = 103;
	private const int settingAccelSensiVertID = 104;
	private const int settingTouchSensiHoriID = 105;
	private const int settingTouchSensiVertID = 106;
	private const int settingEnemyHealthBarStatusID = 107;
	private const int settingUseUserPhotoID = 108;
	
	private const int selectedSceneID = 200;
	private const int selectedLevelID = 201;
	private const int selectedGunTypeID = 202;
	
	private const int iapFirstTimeID = 301;
	private const int totalMoneyCentsID = 302;
	
	private const int versionID = 401;
	
	private const int MaxSavedReceiptNumber = 10;
	
	private const int receiptID = 1000;
	
	// following is for debug
	public bool developmentTest = false;
	
	public int colorCorrection;
	
	private int configFileVersion;
	
	private bool _gamePlayedOnce;
	
	public bool enemyHealthBarOn;
	public bool musicOn;
	public bool soundOn;
	public bool controlByAcceleration;
	public int accelSensiHori;
	public int accelSensiVert;
	public int touchSensiHori;
	public int touchSensiVert;
	public bool useUserPhoto;
	
	public int m_armorLevel;
	public int m_missileLoadLevel;
	public int m_missileSlots;
	public int m_toolNumber;
	public int m_toolSlots;
	public bool m_topSecretUnlocked;
	public bool m_gunSelectPanelOpenedOnce;
	public int m_gunTypeUnlocked;
	public int[] m_gunTypesBought;
	public int[] m_bulletDamageLevels;
	public int[] m_bulletSpeedLevels;
	public int[] m_gunBarrelCoolerLevels;
	public int[] m_gunStabilityLevels;
	public int[] missionCompleted;
	public int m_lastEarthScenesUnlocked;
	public int m_lastEarthMissionUnlocked;
	public int m_rank;
	public int m_experience;
	public int m_coins;
	public int m_totalCompletedWars;
	public bool m_rated;
	public int m_lastRatingShowedWars;
	public int m_lastRatingShowedDate;
	public bool m_upgradableIndicated;
	public bool showEquipPanelAtStart;
	public DateTime m_doubleBountyStartTime;
	public bool doubleBountyStarted;
	public int m_endlessHighestScore;
	public int m_topSecretHighestScore;
	public int m_totalKilledEnemies;
	public int[] m_achievementAchieved;
	public int m_useMissileTimes;
	public int m_repairTimes;
	public int maxTimeKill;
	public int maxTimeKill_5Second;
	public int maxTimeKill_15Second;
	
	public int m_scene;
	public int m_level;
	public int m_gunType;
	
	private bool iapFirstTime;
	private int totalMoneyCents;
	
	private int myVersion;
	
	private MySocial social;
	private MOGASettingUI mogaSettingUI;
	private MOGAGamePad mogaGamePad;
	
	#region Singleton
	private static Config singleton;
    private Config()
    {
		// The screen never sleeps, and the frame rate is capped at 30.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 30;
		Input.compensateSensors = false;
		
		configFileAlreadyExist = KWConfig.ConfigFileExist("AirShooter.store");
		configGroup = KWConfig.LoadConfigGroup("AirShooter.store");
		
		// This must run before the version check above, since it is what fills myVersion. It must
		// also run before the images load, because LoadTurretPhoto reads useUserPhoto.
		LoadConfig();
		
		// if no version id exists, this is an old save
		if(configFileAlreadyExist && myVersion < 120)
			isOldUser = true;
		
		// LoadConfig reads versionID with a default of 110. A save written before the key existed
		// therefore reads below 120 and marks the user as old. A new install never does, because
		// configFileAlreadyExist is false.
		myVersion = 120;		// Loading string may come back to 0, so put this line after loading
		
		_gamePlayedOnce = false;
		
		Debug.Log("Config set played once to false!!!!");
		
		// network process
        if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(Application.systemLanguage==SystemLanguage.Chinese)
			{
				KWAdwo.Init(adwoAppId, true);
				KWAdwo.SetFullScreenDispInterval(1.0f);
			}
		}
        
        // must load images son call this function after we load configuration
        LoadImages();
		
		if(Application.platform == RuntimePlatform.Android)
		{
			KWFlurry.StartSession(flurryApiKey);
			Prime31.GoogleIAB.init( "GOOGLE_PLAY_LICENSE_KEY" );

			Prime31.GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			Prime31.GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			Prime31.GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			Prime31.GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			Prime31.GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			Prime31.GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			Prime31.GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			Prime31.GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		
			string[] skus = new string[] {"cn.solneno.aerialduel.coinpackage3", "cn.solneno.aerialduel.coinpackage4", "cn.solneno.aerialduel.coinpackage5", "cn.solneno.aerialduel.coinpackage6", "cn.solneno.aerialduel.coinpackage7"};
			// The five SKUs are the Android IDs of coinPriceAndroid[2..6]. Either inventory result
			// ends in CheckUnConfirmedReceipt, so stored receipts are retried at every start.
			Prime31.GoogleIAB.queryInventory(skus);
						
			Debug.Log("Config started!!!!");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			KWAppleIAP.Init();
			// On iOS, coins are credited straight from the transaction callback, with no server
			// round trip.
			KWAppleIAP.purchaseProductDelegate = BuyCoinPackageCallback;
		}
		
		GamePadSettingAwake();
    }
	
    /// <summary>
    /// The first call does all setup: it loads the save, builds the textures and starts the
    /// platform store.
    /// </summary>
    public static Config GetInstance()
    {
        if(singleton == null)
            singleton = new Config();
        return singleton;
    }
	#endregion
	
    public bool gamePlayedOnce{
		get{
			return _gamePlayedOnce;
		}
		set{
			_gamePlayedOnce = value;
		}
	}
	
    public bool trainingMissionCompleted
    {
        get { 
			return missionCompleted[0] == 1;
		}
    }
	
    public bool earthMissionCompleted
    {
        get
        {
			// The earth missions are indices 0..16, including training. Only the value 1 counts,
			// so a mission marked 2 (current) is not completed.
			for(int i = 0; i < spaceMissionStartIndex; i++)
			{
				if(missionCompleted[i] != 1)
					return false;
			}
            return true;
        }
    }
	
    public bool spaceMissionCompleted
    {
        get
        {
			for(int i = spaceMissionStartIndex; i < missionCompleted.Length; i++)
			{
				if(missionCompleted[i] != 1)
					return false;
			}
            return true;
        }
    }
	
	private bool m_endlessMode = false;
	
	public bool endlessMode
	{
		get
		{
			return m_endlessMode;
		}
		set
		{
			m_endlessMode = value;
		}
	}
	
	public bool isTrainingMission
	{
		get
		{
			// Level 0 is the training mission only outside endless mode.
			return !endlessMode && m_level == 0;
		}
	}
    
	public bool configFileAlreadyExist = false;
	private int configGroup = 0;
	
    public void InitSocialSystem()
    {
        social = MySocial.GetInstance();
    }
	
    public void LoadConfig()
    {
        // The receipt array is allocated only once. Later reloads overwrite its entries in place.
        if(receiptToBeConfirmed == null)
            receiptToBeConfirmed = new ReceiptItem[MaxSavedReceiptNumber];

        configFileVersion = KWConfig.GetInteger(configGroup, configFileVersionID, 0);
		
        m_armorLevel = KWConfig.GetInteger(configGroup, armorLevelID, 0);
        m_gunTypeUnlocked = KWConfig.GetInteger(configGroup, unlockedGunTypeID, 0);
        m_gunTypesBought = KWConfig.GetIntArray(configGroup, boughtGunTypesID, maxGunTypes);
		// The first gun and the space gun are forced to bought on every load, whatever the save
		// holds. A reset that clears them in memory is undone by the next LoadConfig.
		m_gunTypesBought[0] = 1;
		m_gunTypesBought[spaceGunType] = 1;
        m_bulletDamageLevels = KWConfig.GetIntArray(configGroup, bulletDamageLevelsID, maxGunTypes);
        m_bulletSpeedLevels = KWConfig.GetIntArray(configGroup, bulletSpeedLevelsID, maxGunTypes);
        m_gunBarrelCoolerLevels = KWConfig.GetIntArray(configGroup, gunBarrelCoolerLevelsID, maxGunTypes);
        
        m_missileLoadLevel = KWConfig.GetInteger(configGroup, missileLoadLevelID, 0);
        m_missileSlots = KWConfig.GetInteger(configGroup, missileSlotLevelID, 0);
        m_toolNumber = KWConfig.GetInteger(configGroup, toolNumberID, 5);
        m_toolSlots = KWConfig.GetInteger(configGroup, toolSlotLevelID, 0);
        
        m_topSecretUnlocked = KWConfig.GetBoolean(configGroup, topSecretUnlockedID, false);
        m_gunSelectPanelOpenedOnce = KWConfig.GetBoolean(configGroup, gunSelectPanelOpenedOnceID, false);
        
        m_lastEarthScenesUnlocked = KWConfig.GetInteger(configGroup, lastEarthScenesUnlockedID, 0);
        m_lastEarthMissionUnlocked = KWConfig.GetInteger(configGroup, lastEarthMissionUnlockedID, 0);
		
		m_rank = KWConfig.GetInteger(configGroup, rankID, 0);
		m_experience = KWConfig.GetInteger(configGroup, experienceID, 0);
		
		m_coins = KWConfig.GetInteger(configGroup, coinsID, 0);
		
		m_totalCompletedWars = KWConfig.GetInteger(configGroup, totalCompletedWarsID, 0);
		m_lastRatingShowedWars = KWConfig.GetInteger(configGroup, lastRatingShowedWarsID, -5);
		m_rated = KWConfig.GetBoolean(configGroup, ratedID, false);
		
		m_achievementAchieved = KWConfig.GetIntArray(configGroup, achievementAchievedId, useMissileTimesID);
		
		// The array is sized to missionInfo, so adding missions grows the saved array.
		missionCompleted = KWConfig.GetIntArray(configGroup, missionCompletedID, missionInfo.Length);
		
		m_endlessHighestScore = KWConfig.GetInteger(configGroup, endlessHighestScoreID, 0);
		
		m_topSecretHighestScore = KWConfig.GetInteger(configGroup, topSecretHighestScoreID, 0);
		
		m_totalKilledEnemies = KWConfig.GetInteger(configGroup, totalKilledEnemiesID, 0);
		
		m_useMissileTimes = KWConfig.GetInteger(configGroup, useMissileTimesID, 0);
		
		m_repairTimes = KWConfig.GetInteger(configGroup, repairTimesID, 0);
		
		m_upgradableIndicated = KWConfig.GetBoolean(configGroup, upgradableIndicatedID, false);
		
		m_lastRatingShowedDate = KWConfig.GetInteger(configGroup, lastRatingShowedDateID, 0);
		
        // A missing key gives 0 ticks, which is DateTime.MinValue. That never falls inside the
        // window, so a fresh save starts with no bounty.
        long dblBnTime = KWConfig.GetInt64(configGroup, doubleBountyStartTimeID, 0);
		m_doubleBountyStartTime = DateTime.FromBinary(dblBnTime);
		DateTime expireTime = m_doubleBountyStartTime.AddSeconds(doubleBountyTime);
		DateTime now = DateTime.Now;
		// The bounty is active only while start < now < start + doubleBountyTime seconds. For
		// example, if it was bought at 10:00, a load at 11:30 keeps it running and a load at 12:01
		// clears it.
		if(now.CompareTo(m_doubleBountyStartTime) > 0 && now.CompareTo(expireTime) < 0)
		{
			doubleBountyStarted = true;
		}
		else
		{
			doubleBountyStarted = false;
			// An expired start time is reset to MinValue, and the next SaveConfig writes that
			// back. The stale time is not kept.
			m_doubleBountyStartTime = DateTime.MinValue;
		}
        
        enemyHealthBarOn = KWConfig.GetBoolean(configGroup, settingEnemyHealthBarStatusID, true);
        musicOn = KWConfig.GetBoolean(configGroup, settingMusicStatusID, true);
        soundOn = KWConfig.GetBoolean(configGroup, settingSoundStatusID, true);
        controlByAcceleration = KWConfig.GetBoolean(configGroup, settingControlStatusID, false);
        // Sensitivities default to -5, which lies inside the -10..10 range of the setting sliders.
        accelSensiHori = KWConfig.GetInteger(configGroup, settingAccelSensiHoriID, -5);
        accelSensiVert = KWConfig.GetInteger(configGroup, settingAccelSensiVertID, -5);
        touchSensiHori = KWConfig.GetInteger(configGroup, settingTouchSensiHoriID, -5);
        touchSensiVert = KWConfig.GetInteger(configGroup, settingTouchSensiVertID, -5);
        useUserPhoto = KWConfig.GetBoolean(configGroup, settingUseUserPhotoID, false);
        
        m_scene = KWConfig.GetInteger(configGroup, selectedSceneID, 0);
        m_level = KWConfig.GetInteger(configGroup, selectedLevelID, 0);
        m_gunType = KWConfig.GetInteger(configGroup, selectedGunTypeID, 0);
        
        iapFirstTime = KWConfig.GetBoolean(configGroup, iapFirstTimeID, true);
        totalMoneyCents = KWConfig.GetInteger(configGroup, totalMoneyCentsID, 0);
  
		//退回到1.1之前的版本
		myVersion = KWConfig.GetInteger(configGroup, versionID, 110);

        // Receipt slot i is stored under three consecutive keys starting at receiptID + 3*i, for
        // example 1000..1002 for slot 0 and 1027..1029 for slot 9. SaveConfig must use the same
        // layout.
        for(int i = 0; i < MaxSavedReceiptNumber; i++)
        {
            receiptToBeConfirmed[i].productID = KWConfig.GetString(configGroup, receiptID + i * 3, string.Empty);
            receiptToBeConfirmed[i].jsonData = KWConfig.GetString(configGroup, receiptID + i * 3 + 1, string.Empty);
            receiptToBeConfirmed[i].signature = KWConfig.GetString(configGroup, receiptID + i * 3 + 2, string.Empty);
            Debug.Log("Load unconfirmed product["+i+"]:"+receiptToBeConfirmed[i].productID);
        }
    }
	
    /// <summary>
    /// Settings, scores and receipts are left untouched, and nothing is saved here, so the caller
    /// must call SaveConfig.
    /// </summary>
    public void ResetGameStatus()
    {
        m_topSecretUnlocked = false;
        m_lastEarthScenesUnlocked = 0;
        m_lastEarthMissionUnlocked = 0;
		m_rank = 0;
		m_experience = 0;
		m_coins = 0;
		
		m_toolNumber = 5;
        m_armorLevel = 0;
        m_missileLoadLevel = 0;
        m_missileSlots = 0;
        m_toolSlots = 0;
		
		m_gunTypeUnlocked = 0;
        for(int i = 0; i < missionCompleted.Length; i++)
            missionCompleted[i] = 0;
        for(int i = 0; i < maxGunTypes; i++)
        {
            m_gunTypesBought[i] = 0;
            m_bulletDamageLevels[i] = 0;
            m_bulletSpeedLevels[i] = 0;
            m_gunBarrelCoolerLevels[i] = 0;
        }
        m_gunTypesBought[0] = 1;
    }
    
    /// <summary>
    /// This sets a fixed preset of progress rather than a blank one. Mission 0 stays completed.
    /// </summary>
    public void ResetGameStatus2()
    {
        m_topSecretUnlocked = false;
        missionCompleted[0] = 1;
        m_lastEarthScenesUnlocked = 1;
        m_lastEarthMissionUnlocked = 2;
        m_rank = 1;
        m_experience = 0;
        m_coins = 24000;
        
        m_toolNumber = 5;
        m_armorLevel = 0;
        m_missileLoadLevel = 0;
        m_missileSlots = 0;
        m_toolSlots = 0;
        
        m_gunTypeUnlocked = 2;
        for(int i = 0; i < maxGunTypes; i++)
        {
            m_gunTypesBought[i] = 0;
            m_bulletDamageLevels[i] = 0;
            m_bulletSpeedLevels[i] = 0;
            m_gunBarrelCoolerLevels[i] = 0;
        }
        m_gunTypesBought[0] = 1;

        for(int i = 1; i < missionCompleted.Length; i++)
            missionCompleted[i] = 0;
    }
    
    /// <summary>
    /// Every key ID is written, then the group is flushed once at the end. Changing an ID constant
    /// orphans the value saved under the old one.
    /// </summary>
    public void SaveConfig()
    {
        KWConfig.SetInteger(configGroup, configFileVersionID, configFileVersion);
        KWConfig.SetInteger(configGroup, armorLevelID, m_armorLevel);
        KWConfig.SetInteger(configGroup, unlockedGunTypeID, m_gunTypeUnlocked);
        KWConfig.SetIntArray(configGroup, boughtGunTypesID, m_gunTypesBought, maxGunTypes);
        KWConfig.SetIntArray(configGroup, bulletDamageLevelsID, m_bulletDamageLevels, maxGunTypes);
        KWConfig.SetIntArray(configGroup, bulletSpeedLevelsID, m_bulletSpeedLevels, maxGunTypes);
        KWConfig.SetIntArray(configGroup, gunBarrelCoolerLevelsID, m_gunBarrelCoolerLevels, maxGunTypes);
        
        KWConfig.SetInteger(configGroup, missileLoadLevelID, m_missileLoadLevel);
        KWConfig.SetInteger(configGroup, missileSlotLevelID, m_missileSlots);
        KWConfig.SetInteger(configGroup, toolNumberID, m_toolNumber);
        KWConfig.SetInteger(configGroup, toolSlotLevelID, m_toolSlots);
        
        KWConfig.SetBoolean(configGroup, topSecretUnlockedID, m_topSecretUnlocked);
        KWConfig.SetBoolean(configGroup, gunSelectPanelOpenedOnceID, m_gunSelectPanelOpenedOnce);
        
        KWConfig.SetInteger(configGroup, lastEarthScenesUnlockedID, m_lastEarthScenesUnlocked);
        KWConfig.SetInteger(configGroup, lastEarthMissionUnlockedID, m_lastEarthMissionUnlocked);
        
        KWConfig.SetInteger(configGroup, rankID, m_rank);
        KWConfig.SetInteger(configGroup, experienceID, m_experience);
		
        KWConfig.SetInteger(configGroup, coinsID, m_coins);
		
        KWConfig.SetInteger(configGroup, totalCompletedWarsID, m_totalCompletedWars);
        KWConfig.SetInteger(configGroup, lastRatingShowedWarsID, m_lastRatingShowedWars);
        KWConfig.SetBoolean(configGroup, ratedID, m_rated);
		
		KWConfig.SetIntArray(configGroup, achievementAchievedId, m_achievementAchieved, useMissileTimesID);
		
		KWConfig.SetIntArray(configGroup, missionCompletedID, missionCompleted, missionInfo.Length);
		
		KWConfig.SetInteger(configGroup, endlessHighestScoreID, m_endlessHighestScore);
		
		KWConfig.SetInteger(configGroup, topSecretHighestScoreID, m_topSecretHighestScore);
		
		KWConfig.SetInteger(configGroup, totalKilledEnemiesID, m_totalKilledEnemies);
		
		KWConfig.SetInteger(configGroup, useMissileTimesID, m_useMissileTimes);
		
		KWConfig.SetInteger(configGroup, repairTimesID, m_repairTimes);
		
		KWConfig.SetBoolean(configGroup, upgradableIndicatedID, m_upgradableIndicated);
		
		KWConfig.SetInteger(configGroup, lastRatingShowedDateID, m_lastRatingShowedDate);
		
		long dblBnTime = m_doubleBountyStartTime.ToBinary();
		KWConfig.SetInt64(configGroup, doubleBountyStartTimeID, dblBnTime);
		
        KWConfig.SetBoolean(configGroup, settingEnemyHealthBarStatusID, enemyHealthBarOn);
        KWConfig.SetBoolean(configGroup, settingMusicStatusID, musicOn);
        KWConfig.SetBoolean(configGroup, settingSoundStatusID, soundOn);
        KWConfig.SetBoolean(configGroup, settingControlStatusID, controlByAcceleration);
        KWConfig.SetInteger(configGroup, settingAccelSensiHoriID, accelSensiHori);
        KWConfig.SetInteger(configGroup, settingAccelSensiVertID, accelSensiVert);
        KWConfig.SetInteger(configGroup, settingTouchSensiHoriID, touchSensiHori);
        KWConfig.SetInteger(configGroup, settingTouchSensiVertID, touchSensiVert);
        KWConfig.SetBoolean(configGroup, settingUseUserPhotoID, useUserPhoto);
        
        KWConfig.SetInteger(configGroup, selectedSceneID, m_scene);
        KWConfig.SetInteger(configGroup, selectedLevelID, m_level);
        KWConfig.SetInteger(configGroup, selectedGunTypeID, m_gunType);
        
        KWConfig.SetBoolean(configGroup, iapFirstTimeID, iapFirstTime);
        KWConfig.SetInteger(configGroup, totalMoneyCentsID, totalMoneyCents);

        KWConfig.SetInteger(configGroup, versionID, myVersion);

        for(int i = 0; i < MaxSavedReceiptNumber; i++)
        {
            Debug.Log("Saved unconfirmed product:["+i+"]:"+receiptToBeConfirmed[i].productID);
            KWConfig.SetString(configGroup, receiptID + i * 3, receiptToBeConfirmed[i].productID);
            KWConfig.SetString(configGroup, receiptID + i * 3 + 1, receiptToBeConfirmed[i].jsonData);
            KWConfig.SetString(configGroup, receiptID + i * 3 + 2, receiptToBeConfirmed[i].signature);
        }
        
        KWConfig.SaveConfigGroup(configGroup);
    }
    
	/// <summary>
	/// The space gun is excluded from the count. The first gun always counts after a load, so the
	/// result is at least 1.
	/// </summary>
	public int BoughtGuns()
	{
		int count = 0;
		for(int i = 0; i < maxGunTypes; i++)
		{
			if(i != spaceGunType && m_gunTypesBought[i] == 1)
				count++;
		}
		return count;
	}
	
	private readonly SkyboxType[] darkSkyboxes = {SkyboxType.DarkLightning};
	private readonly SkyboxType[] spaceSkyboxes = {SkyboxType.Moon, SkyboxType.Mars};
	
    public SkyboxType GetCurrentSkybox()
    {
		if(endlessMode)
			return endlessSceneInfo[m_scene].skyboxType;
		else
        	return missionInfo[m_level].skyboxType;
    }
    
    public bool IsDarkSkybox(SkyboxType skyboxType)
    {
        for(int i = 0; i < darkSkyboxes.Length; i++)
        {
            if(skyboxType == darkSkyboxes[i])
                return true;
        }
        return false;
    }
	
	public bool EndlessSceneUseSpaceSkybox(int scene)
	{
		if(scene < 0 || scene >= endlessSceneInfo.Length)
			return false;
		
		for(int i = 0; i < spaceSkyboxes.Length; i++)
		{
			if(endlessSceneInfo[scene].skyboxType == spaceSkyboxes[i])
				return true;
		}
		return false;
	}
    
    /// <summary>
    /// Unlike the endless version, there is no bounds check here, so level must be a valid
    /// missionInfo index.
    /// </summary>
    public bool MissionUseSpaceSkybox(int level)
    {
		for(int i = 0; i < spaceSkyboxes.Length; i++)
		{
			if(missionInfo[level].skyboxType == spaceSkyboxes[i])
				return true;
		}
		return false;
    }
	
	public bool CurrentSceneUseSpaceSkybox()
	{
		if(endlessMode)
			return EndlessSceneUseSpaceSkybox(m_scene);
		else
			return MissionUseSpaceSkybox(m_level);
	}
	
	public readonly MissionInfo[] endlessSceneInfo =
	{
		new MissionInfo(SkyboxType.Daylight, "Daylight", string.Empty),
		new MissionInfo(SkyboxType.DawnDust, "Dawndust", string.Empty),
		new MissionInfo(SkyboxType.Raining, "Raining", string.Empty),
		new MissionInfo(SkyboxType.MoonNight, "Moon night", string.Empty),
		new MissionInfo(SkyboxType.Morning, "Morning", string.Empty),
		new MissionInfo(SkyboxType.Moon, "Space: Moon", string.Empty),
		new MissionInfo(SkyboxType.Mars, "Space: Mars", string.Empty),
	};
	
	/// <summary>
	/// Scenes 5 and 6 are the Moon and Mars entries, matching spaceSkyboxes.
	/// </summary>
	public readonly int spaceSceneStartIndex = 5;
	
	// Mission completed state:   0: uncompleted  1: compmeted  2: current mission
	public readonly MissionInfo[] missionInfo = 
	{
		new MissionInfo(SkyboxType.Daylight, "Training", "Learn how to play \nTurret Commander."),		//0
		new MissionInfo(SkyboxType.DawnDust, "Mission 1", "Shoot down 40 BF-109s"),						//1
		new MissionInfo(SkyboxType.Daylight, "Mission 2", "You are surrounded by \nenemy aircrafts. \nShoot down 50 in 5 minutes"),//2
		new MissionInfo(SkyboxType.Raining, "Mission 3", "You are under attack by \n40 ME-110 planes. \nShoot down all of them."),		//3
		new MissionInfo(SkyboxType.Fogging, "Mission 4", "Shoot down 60 enemy \naircraft while flying \nthrough the clouds"),//4
		new MissionInfo(SkyboxType.DawnDust, "Mission 5", "You are under attack \nby a squadron of 50 \nP-10031s. \nShoot them all down."),//5
		new MissionInfo(SkyboxType.DarkLightning, "Mission 6", "Shoot down 80 enemy \naircraft during a \nnighttime rainstorm."),//6
		new MissionInfo(SkyboxType.Daylight, "Mission 7", "Shoot down 60 enemy \naircraft while in high \nwinds."),//7
		new MissionInfo(SkyboxType.MoonNight, "Mission 8", "Shoot down the HE-111"),//8
		new MissionInfo(SkyboxType.Daylight, "Mission 9", "You are under attack \nby 60 HE-162s. \nShoot them all down."),//9
		new MissionInfo(SkyboxType.DawnDust, "Mission 10", "All enemy aircraft will \nfly away after their \nfirst attack. \nShoot them all down \nbefore they escape."),//10
		new MissionInfo(SkyboxType.MoonNight, "Mission 11", "Your turret is damaged \nand can't rotate left. \nShoot down 80 enemy \naircraft."),//11
		new MissionInfo(SkyboxType.Daylight, "Mission 12", "Shoot down 60 enemy \naircraft with reinforced \ndefensive plating."),//12
		new MissionInfo(SkyboxType.DawnDust, "Mission 13", "Your radar is damaged. \nShoot down 100 enemy \naircraft."),//13
		new MissionInfo(SkyboxType.MoonNight, "Mission 14", "The guns' cooling system \nis damaged. \nShoot down 100 enemy \naircraft."),//14
		new MissionInfo(SkyboxType.Morning, "Mission 15", "Enemy aircraft speed is \ndoubled. \nShoot down 100 enemy \naircraft."),//15
		new MissionInfo(SkyboxType.Raining, "Mission 16", "Shoot down the GO-229"),  //16
		
		new MissionInfo(SkyboxType.Moon, "Space Mission 1", "Survive as you try to \navoid all these floating \nmines!"),//17
		new MissionInfo(SkyboxType.Mars, "Space Mission 2", "Don't let the UFOs escape. \nTake down at least 40 of \nthem."),//18
		new MissionInfo(SkyboxType.Moon, "Space Mission 3", "Enemy UFO transfer \nconstantly. Shoot down \n40 of them"),//19
		new MissionInfo(SkyboxType.Mars, "Space Mission 4", "Shoot down 60 cloaked \nUFOs"),//20
	};
	
	/// <summary>
	/// 17 is the index of the first "Space Mission" entry in missionInfo.
	/// </summary>
	public readonly int spaceMissionStartIndex = 17;
	
	public readonly int maxGunTypes = 4;
	/// <summary>
	/// The space gun is the last row of every per-gun table, all of which have four rows.
	/// </summary>
	public readonly int spaceGunType = 3;
	
	public readonly string[] gunName = {"Light Machine Gun", "Middle Machine Gun", "Heavy Machine Gun", "Space Gun"};
	
	public readonly int[] playerHealth = {4000, 5300, 6600, 8000};
	/// <summary>
	/// Rows are gun types and columns are upgrade levels 0..3. The price tables hold the three
	/// steps between those levels.
	/// </summary>
	public readonly int[,] bulletDamage = {{100, 170, 220, 280}, {300, 380, 480, 600}, {650, 750, 860, 1000}, {1200, 1600, 2050, 2600}};
	public readonly int[,] bulletSpeed = {{1500, 1700, 1850, 2100}, {2200, 2400, 2700, 3100}, {3200, 3400, 3650, 4000}, {4000, 4500, 5200, 6000}};
	public readonly int[,] bulletHeatRate = {{30, 45}, {30, 48}, {30, 52}, {30, 52}};
	public readonly int[,] gunBarrelCoolingSpeed = {{80, 105, 130, 170}, {70, 110, 140, 180}, {70, 110, 145, 190}, {80, 120, 160, 200}};
	public readonly int gunHeatLimitation = 1000;
	public readonly float gunHeatWaveLimit = 600.0f;
	public readonly int[] missileLoadTime = {40, 35, 30, 25};
	public readonly int missileDamage = 10000;
	
	public readonly int[] enemyHealth = {200, 800, 1500, 35000, 1500, 2000, 2800, 65000, 3000, 15000, 170000, 5000, 350000, 1};
	public readonly int[] enemyDamageRate = {20, 30, 45, 60, 35, 35, 35, 90, 30, 30, 0, 40, 0, 1000};
	public readonly float enemyDamageRiseRatio = 0.30f;
	public readonly int[] enemyEmergeDistance = {2100, 2100, 2100, 2100, 2200, 2200, 2200, 2200, 2200, 2500, 3000, 2500, 3000, 0};

	/// <summary>
	/// rankUpExp[r] is the experience needed to leave rank r. The unlock tables are indexed by the
	/// new rank 0..11 and so need 12 entries. maxRanks sizes the image caches for ranks 1..11.
	/// </summary>
	public readonly int[] rankUpExp = {100, 500, 2200, 5500, 12000, 20000, 34000, 55000, 80000, 99000, 128000};
	public readonly int maxRanks = 11;
	public readonly int[] unlockedMissionOfRank = {0, 2, 4, 6, 8, 10, 12, 13, 14, 15, 16, 16};
	public readonly int[] unlockedSceneOfRank = {0, 1, 2, 2, 3, 3, 3, 3, 3, 4, 4, 4};
	public readonly int[] unlockedGunOfRank = {0, 0, 0, 1, 0, 0, 2, 0, 0, 0, 0, 0};
	public readonly int rankForReleasingTopSecret = 7;
	public readonly string[] rankupText = 
	{
		"XX",
		"Congratulations! You unlocked: \nMission 1 and Mission 2 \nEndless mode",
		"Congratulations! You unlocked: \nMission 3 and Mission 4 \nNew scene of endless mode",
		"Congratulations! You unlocked: \nMission 5 and Mission 6 \nMiddle machine gun", 
		"Congratulations! You unlocked: \nMission 7 and Mission 8 \nNew scene of endless mode",
		"Congratulations! You unlocked: \nMission 9 and Mission 10",
		"Congratulations! You unlocked: \nMission 11 and 12 \nHeavy machine gun",  
		"Congratulations! You unlocked: \nMission 13 \nTop Secret",
		"Congratulations! You unlocked: \nMission 14",
		"Congratulations! You unlocked: \nMission 15 \nNew scene of endless mode", 
		"Congratulations! You unlocked: \nMission 16",
		"Congratulations! \nYou've reached the highest rank!",
	};

	public readonly float repairHealthPoint = 1600;
	public readonly float boss1RepairHealthPoint = 800;
	public readonly float boss2RepairHealthPoint = 1500;
	
	/// <summary>
	/// Entry n is the price to go from level n to n+1. Three steps cap armor at level 3, the last
	/// index of playerHealth.
	/// </summary>
	public readonly int[] armorPrice = {2000, 20000, 60000};
	public readonly int toolPrice = 500;
	public readonly int[] toolStationPrice = {1000, 10000, 30000};
	public readonly int[] missileStationPrice = {2000, 18000, 50000};
	public readonly int[] missileLoadTimePrice = {1000, 8000, 20000};
	public readonly int topSecretPrice = 10000;
	public readonly int doubleBountyPrice = 2500;
	public readonly int doubleBountyTime = 7200;
	
	public readonly int[] gunPrice = {0, 4000, 50000, 0};
	public readonly int[,] bulletDamagePrice = {{50, 100, 200}, {1000, 1800, 4000}, {10000, 18000, 40000}, {4000, 10000, 20000}};
	public readonly int[,] bulletSpeedPrice = {{50, 100, 200}, {1000, 1800, 4000}, {10000, 18000, 40000}, {4000, 10000, 20000}};
	public readonly int[,] gunCoolerPrice = {{50, 100, 200}, {1000, 1800, 4000}, {10000, 18000, 40000}, {4000, 10000, 20000}};

	/// <summary>
	/// The index is the package number passed to BuyCoinPackage. coinPriceAndroid is parallel to
	/// it, with the same quantities.
	/// </summary>
	public readonly CoinPackageInfo[] coinPrice = 
	{
		new CoinPackageInfo("1,200 Coins", 1200, "0.99", "com.brivaren.airshooter.IAPCoinPackage1"),
        new CoinPackageInfo("4,000 Coins", 4000, "2.99", "com.brivaren.airshooter.IAPCoinPackage2"),
        new CoinPackageInfo("8,000 Coins", 8000, "4.99", "com.brivaren.airshooter.IAPCoinPackage3"),
        new CoinPackageInfo("24,000 Coins", 24000, "9.99", "com.brivaren.airshooter.IAPCoinPackage4"),
        new CoinPackageInfo("50,000 Coins", 50000, "19.99", "com.brivaren.airshooter.IAPCoinPackage5"),
        new CoinPackageInfo("140,000 Coins", 140000, "49.99", "com.brivaren.airshooter.IAPCoinPackage6"),
        new CoinPackageInfo("300,000 Coins", 300000, "99.99", "com.brivaren.airshooter.IAPCoinPackage7"),
	};
	public readonly CoinPackageInfo[] coinPriceAndroid = 
	{
		new CoinPackageInfo("1,200 Coins", 1200, "0.99", "com.brivaren.airshooter.IAPCoinPackage1"),
        new CoinPackageInfo("4,000 Coins", 4000, "2.99", "com.brivaren.airshooter.IAPCoinPackage2"),
        new CoinPackageInfo("8,000 Coins", 8000, "4.99", "cn.solneno.aerialduel.coinpackage3"),
        new CoinPackageInfo("24,000 Coins", 24000, "9.99", "cn.solneno.aerialduel.coinpackage4"),
        new CoinPackageInfo("50,000 Coins", 50000, "19.99", "cn.solneno.aerialduel.coinpackage5"),
        new CoinPackageInfo("140,000 Coins", 140000, "49.99", "cn.solneno.aerialduel.coinpackage6"),
        new CoinPackageInfo("300,000 Coins", 300000, "99.99", "cn.solneno.aerialduel.coinpackage7")
	};

    #region store
    private readonly string samsungItemGroupId = "SAMSUNG_ITEM_GROUP_ID";
    private readonly string[] samsungItemId = {
        "1", 
        "2", 
        "000001010866",
        "000001010867",
        "000001010868",
        "000001010869",
        "000001010870"
    };
    #endregion
    
    #region Social
    public readonly string iosRatingURL = "https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=APP_STORE_ID&type=Purple+Software";
    #endregion
    
    #region Adwo
    public readonly string adwoAppId = "ADWO_APP_ID";
    #endregion
    
    #region Flurry
    public readonly string flurryApiKey = "FLURRY_API_KEY";
    #endregion
    
    #region image management
    public Texture2D imgBlackCover;
    public Texture2D imgWhiteCover;
    private Texture[] imgRankIcon;
    private Texture[] imgRankTitle;
    
    public Texture imgMsgBox;
    public Texture imgMsgBoxYes1;
    public Texture imgMsgBoxYes2;
    public Texture imgMsgBoxNo1;
    public Texture imgMsgBoxNo2;
    public Texture imgMsgBoxOK1;
    public Texture imgMsgBoxOK2;
    
    private Texture imgLoading;
    
    private Texture imgSetPanel;
    private Texture imgSetSliderBar;
    private Texture imgSetSliderButton;
    private Texture imgSetBtnClose1;
    private Texture imgSetBtnClose2;
    private Texture imgSetTilt1;
    private Texture imgSetTilt2;
    private Texture imgSetTouch1;
    private Texture imgSetTouch2;
    private Texture imgSetControlTilt;
    private Texture imgSetControlTouch;
    private Texture imgSetCheckboxOn;
    
    private Texture imgChange1;
    private Texture imgChange2;
    public Texture2D imgUserPhoto;
    public bool turretPhotoChanged = false;
    
    private KWPopupPanel settingPanel = null;
    private KWRadioButton controlTouch;
    private KWRadioButton controlAccel;
    private KWSprite controlTitleTilt;
    private KWSprite controlTitleTouch;
    private KWSlider horiSensSlider;
    private KWSlider vertSensSlider;
    private KWCheckbox enemyHealthSwitch;
    private KWCheckbox musicSwitch;
    private KWCheckbox soundSwitch;
    private KWButton changePhoto;
    private KWSprite turretPhoto;
    
    private Texture imgAchievementBG;
	private KWPanel achievementPanel = null;
	private int achievementPanelMoveDir;
	private bool achievementPanelStatic;
	private float achievementPanelStaticTime;
	
    private AudioSource buttonAudioSource;
	private float timeScale;

    private void LoadImages()
    {
        // Solid 8x8 textures are stretched by the sprites. The black one is 0.8 alpha for dimming.
        imgBlackCover = new Texture2D(8, 8);
        Color color = new Color(0, 0, 0, 0.8f);
        for(int i = 0; i < imgBlackCover.width; i++)
        {
            for(int j = 0; j < imgBlackCover.height; j++)
                imgBlackCover.SetPixel(i, j, color);
        }
        imgBlackCover.Apply();
        imgWhiteCover = new Texture2D(8, 8);
        color = new Color(1f, 1f, 1f, 1f);
        for(int i = 0; i < imgWhiteCover.width; i++)
        {
            for(int j = 0; j < imgWhiteCover.height; j++)
                imgWhiteCover.SetPixel(i, j, color);
        }
        imgWhiteCover.Apply();
        
        imgRankIcon = new Texture[maxRanks];
        imgRankTitle = new Texture[maxRanks];
        
        imgSetPanel = (Texture2D)Resources.Load("Image960/setting/设定面板", typeof(Texture2D));
        imgSetBtnClose1 = (Texture2D)Resources.Load("Image960/setting/x-1", typeof(Texture2D));
        imgSetBtnClose2 = (Texture2D)Resources.Load("Image960/setting/x-2", typeof(Texture2D));
        imgSetSliderBar = (Texture2D)Resources.Load("Image960/setting/滑条", typeof(Texture2D));
        imgSetSliderButton = (Texture2D)Resources.Load("Image960/setting/滑条按钮", typeof(Texture2D));
        imgSetTilt1 = (Texture2D)Resources.Load("Image960/setting/Tilt-1", typeof(Texture2D));
        imgSetTilt2 = (Texture2D)Resources.Load("Image960/setting/Tilt-2", typeof(Texture2D));
        imgSetTouch1 = (Texture2D)Resources.Load("Image960/setting/touch-1", typeof(Texture2D));
        imgSetTouch2 = (Texture2D)Resources.Load("Image960/setting/touch-2", typeof(Texture2D));
        imgSetControlTilt = (Texture2D)Resources.Load("Image960/setting/Tilt Sensitivity", typeof(Texture2D));
        imgSetControlTouch = (Texture2D)Resources.Load("Image960/setting/Touch Sensitivity", typeof(Texture2D));
        imgSetCheckboxOn = (Texture2D)Resources.Load("Image960/setting/红灯", typeof(Texture2D));
        
        imgChange1 = (Texture2D)Resources.Load("Image960/setting/change-1", typeof(Texture2D));
        imgChange2 = (Texture2D)Resources.Load("Image960/setting/change-2", typeof(Texture2D));

        imgMsgBox = (Texture2D)Resources.Load("Image960/MessageBox/弹框", typeof(Texture2D));
        imgMsgBoxYes1 = (Texture2D)Resources.Load("Image960/MessageBox/yes-1", typeof(Texture2D));
        imgMsgBoxYes2 = (Texture2D)Resources.Load("Image960/MessageBox/yes-2", typeof(Texture2D));
        imgMsgBoxNo1 = (Texture2D)Resources.Load("Image960/MessageBox/no-1", typeof(Texture2D));
        imgMsgBoxNo2 = (Texture2D)Resources.Load("Image960/MessageBox/no-2", typeof(Texture2D));
        imgMsgBoxOK1 = (Texture2D)Resources.Load("Image960/MessageBox/OK-1", typeof(Texture2D));
        imgMsgBoxOK2 = (Texture2D)Resources.Load("Image960/MessageBox/OK-2", typeof(Texture2D));
        
        imgLoading = (Texture2D)Resources.Load("Image960/Other/Loading", typeof(Texture2D));
        
        imgAchievementBG = (Texture2D)Resources.Load("Image960/Achievement/成就", typeof(Texture2D));
        
        LoadTurretPhoto();
    }

	#endregion
	
	#region Setting
    public KWPopupPanel ShowSettingPanel(KWGui2D gui2D, AudioSource buttonSound)
    {
        if(settingPanel == null)
        {
            // The layout is designed for 960x640 and scaled by the smaller ratio to keep its
            // aspect. For example, 1136x640 gives min(1.18, 1.0) = 1.0.
            float scaleFactor = Mathf.Min((float)Screen.width / 960, (float)Screen.height / 640);
            settingPanel = new KWPopupPanel();
            settingPanel.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
            settingPanel.localScaleX = scaleFactor;
            settingPanel.localScaleY = scaleFactor;
            
            KWSprite cover = new KWSprite(imgBlackCover);
            cover.MakeCenterAsAnchor();
            // The 8-pixel cover is stretched to twice the screen size so it still reaches every
            // screen edge around the centred panel.
            cover.localScaleX = (float)Screen.width * 2 / imgBlackCover.width;
            cover.localScaleY = (float)Screen.height * 2 / imgBlackCover.height;
            settingPanel.AddWidget(cover, -1);
            
            KWSprite backSprite = new KWSprite(imgSetPanel);
            backSprite.MakeCenterAsAnchor();
            backSprite.localScaleX = 1.36f;
            backSprite.localScaleY = 1.36f;
            settingPanel.AddWidget(backSprite, 0);
            
            KWRadioButtonGroup radioButtonGroup = new KWRadioButtonGroup();
            settingPanel.AddWidget(radioButtonGroup, 1);
            
            controlAccel = new KWRadioButton(imgSetTilt1, imgSetTilt2);
            controlAccel.localPosition = new Vector2(-80, -230);
            controlAccel.action = SettingCallbackControlByAccel;
            radioButtonGroup.AddWidget(controlAccel, 1);
            
            controlTouch = new KWRadioButton(imgSetTouch1, imgSetTouch2);
            controlTouch.localPosition = new Vector2(80, -230);
            controlTouch.action = SettingCallbackControlByTouch;
            radioButtonGroup.AddWidget(controlTouch, 1);
            
            controlTitleTilt = new KWSprite(imgSetControlTilt);
            controlTitleTilt.localScaleX = 1.00f;
            controlTitleTilt.localScaleY = 1.00f;
            controlTitleTilt.localPosition = new Vector2(-240, -140);
            settingPanel.AddWidget(controlTitleTilt, 1);
            
            controlTitleTouch = new KWSprite(imgSetControlTouch);
            controlTitleTouch.localScaleX = 1.00f;
            controlTitleTouch.localScaleY = 1.00f;
            controlTitleTouch.localPosition = new Vector2(-240, -140);
            settingPanel.AddWidget(controlTitleTouch, 1);

            // The -10..10 range bounds the stored sensitivity values.
            horiSensSlider = new KWSlider(-10, 10, 0.92f * imgSetSliderBar.width, imgSetSliderButton, new Vector2(imgSetSliderButton.width + 10, imgSetSliderButton.height + 10), imgSetSliderBar);
            horiSensSlider.localPosition = new Vector2(114, -78);
            horiSensSlider.action = SensitivityChanged;
            settingPanel.AddWidget(horiSensSlider, 1);
            
            vertSensSlider = new KWSlider(-10, 10, 0.92f * imgSetSliderBar.width, imgSetSliderButton, new Vector2(imgSetSliderButton.width + 10, imgSetSliderButton.height + 10), imgSetSliderBar);
            vertSensSlider.localPosition = new Vector2(114, -12);
            vertSensSlider.action = SensitivityChanged;
            settingPanel.AddWidget(vertSensSlider, 1);
            
            soundSwitch = new KWCheckbox(new Vector2(imgSetCheckboxOn.width + 20, imgSetCheckboxOn.height + 20), null, imgSetCheckboxOn);
            soundSwitch.localPosition = new Vector2(-194, 26);
            soundSwitch.action = SettingCallbackSound;
            settingPanel.AddWidget(soundSwitch, 1);

            musicSwitch = new KWCheckbox(new Vector2(imgSetCheckboxOn.width + 20, imgSetCheckboxOn.height + 20), null, imgSetCheckboxOn);
            musicSwitch.localPosition = new Vector2(33, 26);
            musicSwitch.action = SettingCallbackMusic;
            settingPanel.AddWidget(musicSwitch, 1);
            
            enemyHealthSwitch = new KWCheckbox(new Vector2(imgSetCheckboxOn.width + 20, imgSetCheckboxOn.height + 20), null, imgSetCheckboxOn);
            enemyHealthSwitch.localPosition = new Vector2(-194, 96);
            enemyHealthSwitch.action = SettingCallbackEnemyHealth;
            settingPanel.AddWidget(enemyHealthSwitch, 1);

            
            changePhoto = new KWButton(imgChange1, imgChange2);
            changePhoto.MakeCenterAsAnchor();
            changePhoto.localPosition = new Vector2(136, 184);
            changePhoto.action = SettingCallbackSelectUserPhoto;
            if(Application.platform == RuntimePlatform.IPhonePlayer) //KWImagePicker picks only on iPhone
                settingPanel.AddWidget(changePhoto, 1);

            
            KWButton closeButton = new KWButton(new Vector2(80, 80), imgSetBtnClose1, imgSetBtnClose2);
            closeButton.localPosition = new Vector2(280, -238);
            closeButton.action = SettingCallbackClose;
            settingPanel.AddWidget(closeButton, 1);
            
            GenerateFrame();
        }
        // This must come after the panel is built, because RefreshTurretPhoto adds its sprite to
        // settingPanel.
        RefreshTurretPhoto();
        // The panel is built once and reused. The widget states below are refreshed from the
        // fields on every open.
        gui2D.AddWidget(settingPanel, 10);
        buttonAudioSource = buttonSound;

        musicSwitch.isChecked = this.musicOn;
        soundSwitch.isChecked = this.soundOn;
        enemyHealthSwitch.isChecked = this.enemyHealthBarOn;
        if(controlByAcceleration)
        {
            controlAccel.Check();
            controlTitleTouch.visible = false;
            horiSensSlider.curValue = accelSensiHori;
            vertSensSlider.curValue = accelSensiVert;
        }
        else
        {
            controlTouch.Check();
            controlTitleTilt.visible = false;
            horiSensSlider.curValue = touchSensiHori;
            vertSensSlider.curValue = touchSensiVert;
        }
		// The game is paused while settings are open. SettingCallbackClose restores the saved
		// timeScale.
		timeScale = Time.timeScale;
        Time.timeScale = 0;
        return settingPanel;
    }
	
	private void GenerateFrame()
	{
		// The gamepad frame is built at most once, and only while a pad is connected.
		// GamePadSettingUpdate calls this every update, so a pad connected later still gets the
		// frame.
		if(mogaSettingUI != null || !mogaGamePad.GetConnection())
			return;
		
		mogaSettingUI = new MOGASettingUI();
		mogaSettingUI.settingPanel = settingPanel;
		
		// sound and music on one row, the enemy health bar under them
		Vector2 size = new Vector2(imgSetCheckboxOn.width + 20, imgSetCheckboxOn.height + 20);
		// Adding half the box size centres each frame on its checkbox. Indices 0, 1 and 2 must
		// match the frameIndex mapping in GamePadSettingUpdate.
		mogaSettingUI.framePositions[0] = soundSwitch.localPosition + size / 2;
		mogaSettingUI.framePositions[1] = musicSwitch.localPosition + size / 2;
		mogaSettingUI.framePositions[2] = enemyHealthSwitch.localPosition + size / 2;
		for(int i = 0; i < mogaSettingUI.frameSizes.Length; i++)
			mogaSettingUI.frameSizes[i] = size;
		
		mogaSettingUI.GenerateFrame();
	}
    
    private void GamePadSettingAwake()
    {
        mogaGamePad = MOGAGamePad.Instance;
    }

    public void GamePadSettingUpdate()
    {
        mogaGamePad.Update();
        GenerateFrame();
        if(mogaSettingUI == null)
            return;
        
        if(mogaGamePad.GetKey(MOGAKeyCode.A))
        {
            // frameIndex 0 is sound, 1 is music, and any other value is the enemy health bar.
            KWCheckbox checkbox = mogaSettingUI.frameIndex == 0 ? soundSwitch : (mogaSettingUI.frameIndex == 1 ? musicSwitch : enemyHealthSwitch);
            checkbox.isChecked = !checkbox.isChecked;
            // The callbacks read isChecked, so the value is flipped before the action is invoked.
            checkbox.action(checkbox);
        }
        if(mogaGamePad.GetKey(MOGAKeyCode.B))
            SettingCallbackClose(null);
        if(mogaGamePad.GetKey(MOGAKeyCode.Left))
            mogaSettingUI.MoveFrame(MOGAMove.Left);
        if(mogaGamePad.GetKey(MOGAKeyCode.Right))
            mogaSettingUI.MoveFrame(MOGAMove.Right);
        if(mogaGamePad.GetKey(MOGAKeyCode.Up))
            mogaSettingUI.MoveFrame(MOGAMove.Up);
        if(mogaGamePad.GetKey(MOGAKeyCode.Down))
            mogaSettingUI.MoveFrame(MOGAMove.Down);
    }
    #endregion
	
	#region Gui controls
    public KWPopupPanel GetLoadingPanel()
    {
        float scaleFactor = Mathf.Min((float)Screen.width / 960, (float)Screen.height / 640);
                
        KWPopupPanel panel = new KWPopupPanel();

        KWSprite cover = new KWSprite(imgBlackCover);
        cover.MakeCenterAsAnchor();
        cover.localScaleX = (float)Screen.width * 2 / imgBlackCover.width;
        cover.localScaleY = (float)Screen.height * 2 / imgBlackCover.height;
        cover.alpha = 0.5f;
        panel.AddWidget(cover, 0);
        
        KWSprite loading = new KWSprite(imgLoading);
        loading.MakeCenterAsAnchor();
        loading.localScaleX = scaleFactor;
        loading.localScaleY = scaleFactor;
        
        panel.AddWidget(loading, 0);
        
        return panel;
    }

    public Texture GetRankIconImage(int rank)
    {
        // Ranks 1..maxRanks map to slot rank-1. Images are loaded on first request and then
        // cached, and any other rank returns null.
        if(rank <= 0 || rank > imgRankIcon.Length)
            return null;
        if(imgRankIcon[rank - 1] == null)
        {
            string path = "Image960/军衔/军衔-" + rank.ToString();
            imgRankIcon[rank - 1] = (Texture2D)Resources.Load(path, typeof(Texture2D));
        }
        return imgRankIcon[rank - 1];
    }
    
    public Texture GetRankTitleImage(int rank)
    {
        if(rank <= 0 || rank > imgRankTitle.Length)
            return null;
        if(imgRankTitle[rank - 1] == null)
        {
            string path = "Image960/军衔/军衔名-" + rank.ToString();
            imgRankTitle[rank - 1] = (Texture2D)Resources.Load(path, typeof(Texture2D));
        }
        return imgRankTitle[rank - 1];
    }
    
    #region setting
    private void SettingCallbackEnemyHealth(KWWidget widget)
    {
        // A click plays only when the value actually changes and sound is on.
        if(enemyHealthBarOn != enemyHealthSwitch.isChecked && soundOn)
            buttonAudioSource.Play();
        enemyHealthBarOn = enemyHealthSwitch.isChecked;
        SaveConfig();
    }
    
    private void SettingCallbackMusic(KWWidget widget)
    {
        if(musicOn != musicSwitch.isChecked && soundOn)
            buttonAudioSource.Play();
        musicOn = musicSwitch.isChecked;
        SaveConfig();
    }
    
    private void SettingCallbackSound(KWWidget widget)
    {
        // A click plays only when sound is being switched on. Switching it off stays silent.
        if(soundOn != soundSwitch.isChecked && !soundOn)
            buttonAudioSource.Play();
        soundOn = soundSwitch.isChecked;
        SaveConfig();
    }
    
    private void SettingCallbackSelectUserPhoto(KWWidget widget)
    {
        Rect cropRect = new Rect(580, 550, 150, 80);
        // The size 128 matches the 128x128 texture that LoadTurretPhoto creates.
        KWImagePicker.PickImage(128, UserPhotoPickerCallback, cropRect);
    }
    
    private void UserPhotoPickerCallback(KWImagePickResultData resultData)
    {
        if(resultData.result == KWImagePickResult.OK)
        {
            useUserPhoto = true;
            LoadTurretPhoto();
            RefreshTurretPhoto();
            turretPhotoChanged = true;
            SaveConfig();
        }
        else if(resultData.result == KWImagePickResult.UseDefault)
        {
            useUserPhoto = false;
            LoadTurretPhoto();
            RefreshTurretPhoto();
            turretPhotoChanged = true;
            SaveConfig();
        }
    }
    
    private void LoadTurretPhoto()
    {
        if(useUserPhoto)
        {
            string photoPath = Application.temporaryCachePath + "/kwimagepicker.png";
			// If the picked file is missing, the built-in photo is shown while useUserPhoto stays
			// true.
			if(System.IO.File.Exists(photoPath))
			{
				FileStream fileStream = System.IO.File.Open(photoPath, FileMode.Open);
           		BinaryReader binaryReader = new BinaryReader(fileStream);
           		byte[] buffer = binaryReader.ReadBytes((int)fileStream.Length);
           		imgUserPhoto = new Texture2D(128, 128);
                imgUserPhoto.filterMode = FilterMode.Bilinear; // prevent jaggies
                imgUserPhoto.wrapMode = TextureWrapMode.Clamp;         // should only reach the edges with bilinear filtering
           		// LoadImage replaces the contents and resizes the texture to the decoded image.
           		imgUserPhoto.LoadImage(buffer);
           		binaryReader.Close();
           		fileStream.Close();
			}
			else
			{
                imgUserPhoto = (Texture2D)Resources.Load("Image960/setting/TurretPhoto", typeof(Texture2D));
			}
        }
        else
        {
            imgUserPhoto = (Texture2D)Resources.Load("Image960/setting/TurretPhoto", typeof(Texture2D));
        }
    }
    
    private void RefreshTurretPhoto()
    {
        // The old sprite is removed first, so the panel never holds more than one photo.
        if(turretPhoto != null)
            settingPanel.RemoveWidget(turretPhoto);
        turretPhoto = new KWSprite(imgUserPhoto);
        turretPhoto.MakeCenterAsAnchor();
        turretPhoto.localScaleX = 0.6f;
        turretPhoto.localScaleY = 0.6f;
        turretPhoto.localPosition = new Vector2(20, 184);
        settingPanel.AddWidget(turretPhoto, 5);
    }

    private void SettingCallbackControlByTouch(KWWidget widget)
    {
        // This acts only on a real mode change, so re-selecting the current mode neither plays a
        // sound nor saves.
        if(controlByAcceleration != false)
        {
            if(soundOn)
	            buttonAudioSource.Play();
            controlByAcceleration = false;
            controlTitleTilt.visible = false;
            controlTitleTouch.visible = true;
            horiSensSlider.curValue = touchSensiHori;
            vertSensSlider.curValue = touchSensiVert;
            SaveConfig();
        }
    }
    
    private void SettingCallbackControlByAccel(KWWidget widget)
    {
        if(controlByAcceleration != true)
        {
            if(soundOn)
	            buttonAudioSource.Play();
            controlByAcceleration = true;
            controlTitleTilt.visible = true;
            controlTitleTouch.visible = false;
            horiSensSlider.curValue = accelSensiHori;
            vertSensSlider.curValue = accelSensiVert;
            SaveConfig();
        }
    }
    
    /// <summary>
    /// Each control mode keeps its own horizontal and vertical pair. The slider writes to the pair
    /// of the current mode.
    /// </summary>
    private void SensitivityChanged(KWWidget widget)
    {
        if(horiSensSlider == widget)
        {
            if(controlByAcceleration)
                accelSensiHori = horiSensSlider.curValue;
            else
                touchSensiHori = horiSensSlider.curValue;
        }
        else if(vertSensSlider == widget)
        {
            if(controlByAcceleration)
                accelSensiVert = vertSensSlider.curValue;
            else
                touchSensiVert = vertSensSlider.curValue;
        }
        SaveConfig();
    }

    private void SettingCallbackClose(KWWidget widget)
    {
        if(soundOn)
	        buttonAudioSource.Play();
        settingPanel.container.RemoveWidget(settingPanel);
		
        Time.timeScale = timeScale;
		if (GuiMainMenu.instance != null) GuiMainMenu.instance.OnSettingPanelClosed();
		PlayUI.isGamePadSettingUpdate = false;
    }
    #endregion
	
	#endregion
	
	#region Game battle properties access
	public int GetInitPlayerHP()
	{
		// m_armorLevel 0..3 indexes the four playerHealth entries.
		return playerHealth[m_armorLevel];
	}
	
	public int GetCurrentBulletDamage()
	{
		// Space scenes always use the space gun, whatever m_gunType is. A gun type beyond the
		// table yields 0.
		if(CurrentSceneUseSpaceSkybox())
			return bulletDamage[spaceGunType, m_bulletDamageLevels[spaceGunType]];
		else if(m_gunType < bulletDamage.GetLength(0))
			return bulletDamage[m_gunType, m_bulletDamageLevels[m_gunType]];
		else
			return 0;
	}
	
	public int GetTrainingMissionBulletDamage()
	{
		return bulletDamage[0, 3];
	}
	
	public int GetCurrentBulletSpeed()
	{
		if(CurrentSceneUseSpaceSkybox())
			return bulletSpeed[spaceGunType, m_bulletSpeedLevels[spaceGunType]];
		else if(m_gunType < bulletSpeed.GetLength(0))
			return bulletSpeed[m_gunType, m_bulletSpeedLevels[m_gunType]];
		else
			return 0;
	}
	
	public int GetBulletSpeed(int gunType, int speedLevel)
	{
		if(gunType < bulletSpeed.GetLength(0))
			return bulletSpeed[gunType, speedLevel];
		else
			return 0;
	}
	
	public int GetCurrentGunBarrelCoolingSpeed()
	{
		if(CurrentSceneUseSpaceSkybox())
			return gunBarrelCoolingSpeed[spaceGunType, m_gunBarrelCoolerLevels[spaceGunType]];
		else if(m_gunType < gunBarrelCoolingSpeed.GetLength(0))
			return gunBarrelCoolingSpeed[m_gunType, m_gunBarrelCoolerLevels[m_gunType]];
		else
			return 0;
	}
	
	public int GetGunBarrelCoolingSpeed(int gunType, int coolerLevel)
	{
		if(gunType < gunBarrelCoolingSpeed.GetLength(0))
			return gunBarrelCoolingSpeed[gunType, coolerLevel];
		else
			return 0;
	}
	
	public float GetCurrentGunHeatRate()
	{
		int gunType = m_gunType;
		if(CurrentSceneUseSpaceSkybox())
			gunType = spaceGunType;
		if(gunType < bulletHeatRate.GetLength(0))
		{
			float minStat = bulletDamage[gunType, 0] * 10 + bulletSpeed[gunType, 0];
			float maxStat = bulletDamage[gunType, 3] * 10 + bulletSpeed[gunType, 3];
			float curStat = bulletDamage[gunType, m_bulletDamageLevels[gunType]] * 10 + bulletSpeed[gunType, m_bulletSpeedLevels[gunType]];
			
			// This interpolates linearly between the two heat rates, weighting damage ten times
			// speed. For gun 0 at damage level 1 and speed level 0: min 2500, max 4900, current
			// 3200, giving 30 + 15*700/2400 = 34.375. Levels all 0 give 30, and levels all 3 give
			// 45.
			return bulletHeatRate[gunType, 0] + (bulletHeatRate[gunType, 1] - bulletHeatRate[gunType, 0]) * (curStat - minStat) / (maxStat - minStat);
		}
		else
			return 0.0f;
	}
	
	public float GetTrainingMissionGunHeatRate()
	{
		return bulletHeatRate[0, 0];
	}
	#endregion
	
	#region store
	/// <summary>
	/// Each track tops out at level 3, because the price tables have three steps (n to n+1) while
	/// the stat tables have four levels. Guns are scanned only up to m_gunTypeUnlocked, and the
	/// space gun is handled separately through m_topSecretUnlocked.
	/// </summary>
	public int GetUpgradeableItems()
	{
		int upgradableCount = 0;
		if(m_armorLevel < 3 && armorPrice[m_armorLevel] <= m_coins)
			upgradableCount++;
		if(m_toolSlots < 3 && toolStationPrice[m_toolSlots] <= m_coins)
			upgradableCount++;
		if(m_missileSlots < 3 && missileStationPrice[m_missileSlots] <= m_coins)
			upgradableCount++;
		if(m_missileLoadLevel < 3 && missileLoadTimePrice[m_missileLoadLevel] <= m_coins)
			upgradableCount++;
		for(int i = 0; i <= m_gunTypeUnlocked; i++)
		{
			if(m_gunTypesBought[i] == 1)
			{
				if(m_bulletDamageLevels[i] < 3 && bulletDamagePrice[i, m_bulletDamageLevels[i]] <= m_coins)
					upgradableCount++;
				if(m_bulletSpeedLevels[i] < 3 && bulletSpeedPrice[i, m_bulletSpeedLevels[i]] <= m_coins)
					upgradableCount++;
				if(m_gunBarrelCoolerLevels[i] < 3 && gunCoolerPrice[i, m_gunBarrelCoolerLevels[i]] <= m_coins)
					upgradableCount++;
			}
			else if(gunPrice[i] <= m_coins)
				upgradableCount++;
		}
		if(m_topSecretUnlocked)
		{
			if(m_bulletDamageLevels[spaceGunType] < 3 && bulletDamagePrice[spaceGunType, m_bulletDamageLevels[spaceGunType]] <= m_coins)
				upgradableCount++;
			if(m_bulletSpeedLevels[spaceGunType] < 3 && bulletSpeedPrice[spaceGunType, m_bulletSpeedLevels[spaceGunType]] <= m_coins)
				upgradableCount++;
			if(m_gunBarrelCoolerLevels[spaceGunType] < 3 && gunCoolerPrice[spaceGunType, m_gunBarrelCoolerLevels[spaceGunType]] <= m_coins)
				upgradableCount++;
		}
		else if(topSecretPrice <= m_coins)
			upgradableCount++;
		return upgradableCount;
	}
	
	/// <summary>
	/// The caller must keep m_armorLevel below 3, because at 3 the price lookup runs past
	/// armorPrice. The other upgrade methods need the same bound on their level.
	/// </summary>
	public bool UpgradeArmorLevel()
	{
		if(m_coins < armorPrice[m_armorLevel])
			return false;
		m_coins -= armorPrice[m_armorLevel];
		m_armorLevel++;
		
		FlurryParameter[] fp = new FlurryParameter[1];
		fp[0].name = "ArmorLevel";
		fp[0].value = m_armorLevel.ToString();
		KWFlurry.LogEvent("UpgradeArmorLevel", fp);
		
		MyUmeng.LogEvent("UpgradeArmorLevel", m_armorLevel);
		return true;
	}
	public bool UpgradeMissileLoadLevel()
	{
		if(m_coins < missileLoadTimePrice[m_missileLoadLevel])
			return false;
		m_coins -= missileLoadTimePrice[m_missileLoadLevel];
		m_missileLoadLevel++;
		
		FlurryParameter[] fp = new FlurryParameter[1];
		fp[0].name = "MissileLoadLevel";
		fp[0].value = m_missileLoadLevel.ToString();
		KWFlurry.LogEvent("UpgradeMissileLoadLevel", fp);
		
		MyUmeng.LogEvent("UpgradeMissileLoadLevel", m_missileLoadLevel);
		return true;
	}
	public bool UpgradeMissileSlots()
	{
		if(m_coins < missileStationPrice[m_missileSlots])
			return false;
		m_coins -= missileStationPrice[m_missileSlots];
		m_missileSlots++;
		
		FlurryParameter[] fp = new FlurryParameter[1];
		fp[0].name = "MissileSlots";
		fp[0].value = m_missileSlots.ToString();
		KWFlurry.LogEvent("UpgradeMissileSlots", fp);
		
		MyUmeng.LogEvent("UpgradeMissileSlots", m_missileSlots);
		return true;
	}
	public bool BuyOneToolBox()
	{
		if(m_coins < toolPrice)
			return false;
		m_coins -= toolPrice;
		m_toolNumber++;
		
		FlurryParameter[] fp = new FlurryParameter[1];
		fp[0].name = "CurTotal";
		fp[0].value = m_toolNumber.ToString();
		KWFlurry.LogEvent("BuyOneRepairTool", fp);
		
		MyUmeng.LogEvent("BuyOneRepairTool");
		return true;
	}
	
	public bool UpgradeToolSlots()
	{
		if(m_coins < toolStationPrice[m_toolSlots])
			return false;
		m_coins -= toolStationPrice[m_toolSlots];
		m_toolSlots++;
		
		FlurryParameter[] fp = new FlurryParameter[1];
		fp[0].name = "ToolSlots";
		fp[0].value = m_toolSlots.ToString();
		KWFlurry.LogEvent("UpgradeToolSlots", fp);
		
		MyUmeng.LogEvent("UpgradeToolSlots", m_toolSlots);
		return true;
	}
	
	public bool ReleaseTopSecret()
	{
		if(m_coins < topSecretPrice)
			return false;
		m_coins -= topSecretPrice;
		m_topSecretUnlocked = true;
		// This marks the space gun as bought, so the store and BoughtGuns treat it like the rank-7
		// unlock.
		m_gunTypesBought[spaceGunType] = 1;
		return true;
	}

	public bool BuyDoubleBounty()
	{
		if(m_coins < doubleBountyPrice)
			return false;
		m_coins -= doubleBountyPrice;
		// Buying again while a bounty is active restarts the full window from now. The window
		// lasts doubleBountyTime seconds, 7200 here, which is two hours.
		m_doubleBountyStartTime = DateTime.Now;
		doubleBountyStarted = true;
		return true;
	}

	public bool BuyGun(int gunType)
	{
		if(m_coins < gunPrice[gunType])
			return false;
		m_coins -= gunPrice[gunType];
		m_gunTypesBought[gunType] = 1;
		
		FlurryParameter[] fp = new FlurryParameter[1];
		fp[0].name = "GunType";
		fp[0].value = gunType.ToString();
		KWFlurry.LogEvent("BuyGun", fp);
		
		MyUmeng.LogEvent("BuyGun", gunType);
		return true;
	}
	
	public bool UpgradeBulletDamageLevel(int gunType)
	{
		if(m_coins < bulletDamagePrice[gunType, m_bulletDamageLevels[gunType]])
			return false;
		m_coins -= bulletDamagePrice[gunType, m_bulletDamageLevels[gunType]];
		m_bulletDamageLevels[gunType]++;
		
		FlurryParameter[] fp = new FlurryParameter[2];
		fp[0].name = "GunType";
		fp[0].value = gunType.ToString();
		fp[1].name = "BulletDamageLevel";
		fp[1].value = m_bulletDamageLevels[gunType].ToString();
		KWFlurry.LogEvent("UpgradeBulletDamageLevel", fp);
		
		MyUmeng.LogEvent("Gun", gunType, "UpgradeBulletDamageLevel", m_bulletDamageLevels[gunType]);
		return true;
	}
	
	public bool UpgradeGunCoolerLevel(int gunType)
	{
		if(m_coins < gunCoolerPrice[gunType, m_gunBarrelCoolerLevels[gunType]])
			return false;
		m_coins -= gunCoolerPrice[gunType, m_gunBarrelCoolerLevels[gunType]];
		m_gunBarrelCoolerLevels[gunType]++;
		
		FlurryParameter[] fp = new FlurryParameter[2];
		fp[0].name = "GunType";
		fp[0].value = gunType.ToString();
		fp[1].name = "GunCoolerLevel";
		fp[1].value = m_gunBarrelCoolerLevels[gunType].ToString();
		KWFlurry.LogEvent("UpgradeGunCoolerLevel", fp);
		
		MyUmeng.LogEvent("Gun", gunType, "UpgradeGunCoolerLevel", m_gunBarrelCoolerLevels[gunType]);
		return true;
	}
	
	public bool UpgradeBulletSpeedLevel(int gunType)
	{
		if(m_coins < bulletSpeedPrice[gunType, m_bulletSpeedLevels[gunType]])
			return false;
		m_coins -= bulletSpeedPrice[gunType, m_bulletSpeedLevels[gunType]];
		m_bulletSpeedLevels[gunType]++;
		
		FlurryParameter[] fp = new FlurryParameter[2];
		fp[0].name = "GunType";
		fp[0].value = gunType.ToString();
		fp[1].name = "BulletSpeedLevel";
		fp[1].value = m_bulletSpeedLevels[gunType].ToString();
		KWFlurry.LogEvent("UpgradeBulletSpeedLevel", fp);
		
		MyUmeng.LogEvent("Gun", gunType, "UpgradeBulletSpeedLevel", m_bulletSpeedLevels[gunType]);
		return true;
	}

	public void BuyCoinPackage(int package)
	{
		Debug.Log("BuyCoinPackage---" + package);
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{		
			Debug.Log("iOS:BuyCoinPackage---" + package);
			// The result flag is cleared here, and every purchase callback sets it back to true. A
			// caller can poll it.
			iapBuyResultReceived = false;
    		KWAppleIAP.PurchaseProduct(coinPrice[package].m_appStoreProductId, 1);
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("Android:BuyCoinPackage---" + package);
			Debug.Log("Google:BuyCoinPackage---" + coinPriceAndroid[package].m_appStoreProductId);
			Prime31.GoogleIAB.purchaseProduct(coinPriceAndroid[package].m_appStoreProductId);
			iapBuyResultReceived = false;
		}
	}
	
    public void ConsumeAllConsumableProducts()
    {
    }
    
	public void purchasedItemSuccessEvent(string ProductID)
	{
		// The Samsung item IDs are parallel to coinPrice by position. The fixed 7 equals both
		// array lengths. An unknown ID adds nothing but still reports a result.
		for(int i = 0; i < 7; i++)
		{
			if(ProductID.Equals(samsungItemId[i]))
			{
				m_coins += coinPrice[i].m_quantity;
				break;
			}
		}
		iapBuyResultReceived = true;
		SaveConfig();
	}

	public void purchasedItemFailureEvent(string ProductID)
	{
		iapBuyResultReceived = true;
	}
	
	private void BuyCoinPackageCallback(KWAppleIAPPaymentTransaction paymentTransaction)
    {
        if(paymentTransaction.transactionState == KWAppleIAPPaymentTransactionState.Purchased)
        {
			iapBuyResultReceived = true;
			// If the product ID matches no package, the index stays 0 and no coins are added.
			int findCoinIndex = 0;
			for(int i = 0; i < coinPrice.Length; i++)
			{
				if(paymentTransaction.productId.Equals(coinPrice[i].m_appStoreProductId))
				{
					m_coins += coinPrice[i].m_quantity;
					findCoinIndex = i;
					break;
				}
			}
			float f_cents = 0;
			float.TryParse(coinPrice[findCoinIndex].m_priceUSD, out f_cents);
			// Prices are parsed from text and rounded to whole cents. For example, "4.99" becomes
			// 4.99f*100 ≈ 498.99997, which rounds to 499.
			totalMoneyCents += Mathf.RoundToInt(f_cents * 100);
			if(iapFirstTime)
			{
				KWFlurry.LogEvent("BuyCoinFirstTime");
				MyUmeng.LogEvent("BuyCoinFirstTime");
				iapFirstTime = false;
			}
            // The coins are saved before the analytics calls, so a failure there cannot lose the
            // credit.
            SaveConfig();
			
			FlurryParameter[] fp = new FlurryParameter[2];
			fp[0].name = "Price";
			fp[0].value = coinPrice[findCoinIndex].m_priceUSD;
			fp[1].name = "TotalMoneyCents";
			fp[1].value = totalMoneyCents.ToString();
			KWFlurry.LogEvent("BuyCoins", fp);
			
			MyUmeng.LogEvent("BuyCoins", findCoinIndex);
        }
        else if(paymentTransaction.transactionState == KWAppleIAPPaymentTransactionState.Failed)
        {
			iapBuyResultReceived = true;
        }
    }
    #endregion

    #region others
    public bool CheckRankUp()
    {
        // Only one rank is gained per call. The experience resets to 0, so any surplus is dropped:
        // rank 0 with 150 experience becomes rank 1 with 0.
        if(m_rank < rankUpExp.Length && m_experience >= rankUpExp[m_rank])
        {
            m_experience = 0;
            m_rank++;
            m_lastEarthMissionUnlocked = unlockedMissionOfRank[m_rank];
            m_lastEarthScenesUnlocked = unlockedSceneOfRank[m_rank];
			// A 0 in unlockedGunOfRank means no change, so the unlocked gun type never drops back.
			if(unlockedGunOfRank[m_rank] > 0)
			{
				m_gunTypeUnlocked = unlockedGunOfRank[m_rank];
			}
			// Reaching rank 7 grants Top Secret for free and marks the space gun as bought, the
			// same as ReleaseTopSecret without the cost.
			if(rankForReleasingTopSecret == m_rank)
			{
				m_topSecretUnlocked = true;
				m_gunTypesBought[spaceGunType] = 1;
			}
			
			FlurryParameter[] fp = new FlurryParameter[1];
			fp[0].name = "Rank";
			fp[0].value = m_rank.ToString();
			KWFlurry.LogEvent("RankUp", fp);
			
			MyUmeng.LogEvent("RankUp", m_rank);
            return true;
        }
        return false;
    }
	
	public KWPanel GetAchievementPanel(MyAchievement achieve, KWFont descFont)
	{
		// Only one achievement banner exists at a time. While one is showing, this returns null
		// and the caller gets nothing to display.
		if(achievementPanel != null)
			return null;
		
		Texture image = null;
		achievementPanel = new KWPanel();
		// The panel is scaled non-uniformly to the 960x640 design. It starts 70 design units below
		// y = 0, slides in and out at 100 design units per second, and holds for 1 s at the top.
		// On a 640-high screen that is 0.7 s in, 1 s held and 0.7 s out.
		achievementPanel.localScaleX = Screen.width / 960.0f;
		achievementPanel.localScaleY = Screen.height / 640.0f;
		achievementPanel.localPosition = new Vector2(Screen.width / 2, -70 * Screen.height / 640.0f);
		switch(achieve)
		{
        case MyAchievement.AllTaskCompleted:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-将官任务完成", typeof(Texture2D));
			break;
        case MyAchievement.TopSecretTaskCompleted:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-TOP任务完成", typeof(Texture2D));
			break;
        case MyAchievement.RankUp1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-少尉", typeof(Texture2D));
			break;
        case MyAchievement.RankUp2:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-少校", typeof(Texture2D));
			break;
        case MyAchievement.RankUp3:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-准将", typeof(Texture2D));
			break;
        case MyAchievement.RankUp4:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-五星上将", typeof(Texture2D));
			break;
        case MyAchievement.EndlessKill1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-endless击落架数", typeof(Texture2D));
			break;
        case MyAchievement.EndlessKill2:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-endless击落架数", typeof(Texture2D));
			break;
        case MyAchievement.EndlessKill3:
        case MyAchievement.EndlessKill4:
        case MyAchievement.EndlessKill5:
        case MyAchievement.EndlessKill6:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-endless击落架数", typeof(Texture2D));
			break;
        case MyAchievement.EndlessSurvive1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-存活时间", typeof(Texture2D));
			break;
        case MyAchievement.EndlessSurvive2:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-存活时间", typeof(Texture2D));
			break;
        case MyAchievement.EndlessSurvive3:
        case MyAchievement.EndlessSurvive4:
        case MyAchievement.EndlessSurvive5:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-存活时间", typeof(Texture2D));
			break;
        case MyAchievement.TotalKill1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-总击落架数", typeof(Texture2D));
			break;
        case MyAchievement.TotalKill2:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-总击落架数", typeof(Texture2D));
			break;
        case MyAchievement.TotalKill3:
        case MyAchievement.TotalKill4:
        case MyAchievement.TotalKill5:
        case MyAchievement.TotalKill6:
        case MyAchievement.TotalKill7:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-总击落架数", typeof(Texture2D));
			break;
        case MyAchievement.TimeKill1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-XX时间击落架数", typeof(Texture2D));
			break;
        case MyAchievement.TimeKill2:
        case MyAchievement.TimeKill3:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-XX时间击落架数", typeof(Texture2D));
			break;
        case MyAchievement.UseMissileTimes1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-使用导弹次数", typeof(Texture2D));
			break;
        case MyAchievement.UseMissileTimes2:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-使用导弹次数", typeof(Texture2D));
			break;
        case MyAchievement.UseMissileTimes3:
        case MyAchievement.UseMissileTimes4:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-使用导弹次数", typeof(Texture2D));
			break;
        case MyAchievement.RepairTimes1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-补血次数", typeof(Texture2D));
			break;
        case MyAchievement.RepairTimes2:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-补血次数", typeof(Texture2D));
			break;
        case MyAchievement.RepairTimes3:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-补血次数", typeof(Texture2D));
			break;
        case MyAchievement.FullUpgradeGun1:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-轻机枪升级", typeof(Texture2D));
			break;
        case MyAchievement.FullUpgradeGun2:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-重机枪升级", typeof(Texture2D));
			break;
        case MyAchievement.FullUpgradeGun3:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-加特林升级", typeof(Texture2D));
			break;
        case MyAchievement.FullUpgradeGun4:
			image = (Texture2D)Resources.Load("Image960/Achievement/成就-太空枪升级", typeof(Texture2D));
			break;

		}
		
		KWSprite background = new KWSprite(imgAchievementBG);
		background.SetAnchorInRatio(new Vector2(0.5f, 0.0f));
		background.localPosition = new Vector2(0.0f, 5.0f);
		achievementPanel.AddWidget(background, 1);
		
		KWSprite achieveSprite = new KWSprite(image);
		achieveSprite.MakeCenterAsAnchor();
		achieveSprite.localPosition = new Vector2(-225, 37);
		achievementPanel.AddWidget(achieveSprite, 2);
		
		KWLabel achieveDesc = new KWLabel(700, 45, descFont);
		achieveDesc.localPosition = new Vector2(-189, 20);
		achieveDesc.localScaleX = 0.6f;
		achieveDesc.localScaleY = 0.6f;
		// This needs InitSocialSystem to have run first, so that social is set.
		achieveDesc.text = social.achieveInfo[(int)achieve].achieveDesc;
		achievementPanel.AddWidget(achieveDesc, 2);
		
		achievementPanelMoveDir = 1;
		achievementPanelStatic = false;
		achievementPanelStaticTime = 0;
		
		return achievementPanel;
	}
	
	public void UpdateAchievementPanel(float deltaTime)
	{
		if(achievementPanel == null)
			return;
		
		if(achievementPanelStatic)
		{
			achievementPanelStaticTime += deltaTime;
			if(achievementPanelStaticTime > 1.0f)
			{
				achievementPanelStatic = false;
			}
		}
		else
		{
			float y = achievementPanel.localPosition.y + deltaTime * 100 * achievementPanelMoveDir * Screen.height / 640.0f;
			if(y > 0)
			{
				achievementPanel.localPosition = new Vector2(Screen.width / 2, 0);
				achievementPanelMoveDir = -1;
				achievementPanelStatic = true;
			}
			else if(y < -70 * Screen.height / 640.0f)
			{
				if(achievementPanel.container != null)
				{
					achievementPanel.container.RemoveWidget(achievementPanel);
					// Clearing the field lets the next GetAchievementPanel build a new banner.
					// UnloadUnusedAssets then frees the image loaded for this one.
					achievementPanel = null;
                    Resources.UnloadUnusedAssets();
				}
			}
			else
			{
				achievementPanel.localPosition = new Vector2(Screen.width / 2, y);
			}
		}
	}
	
	/// <summary>
	/// Levels 17 to 20 change the space gun levels and leave m_gunType alone, because space scenes
	/// always fire the space gun.
	/// </summary>
	public void InternalTestMissionConfig()
	{
		switch(m_level)
		{
		case 1:
			m_armorLevel = 0;
			m_toolSlots = 0;
			m_missileSlots = 0;
			m_missileLoadLevel = 0;
			m_gunType = 0;
			m_bulletDamageLevels[m_gunType] = 0;
            m_bulletSpeedLevels[m_gunType] = 0;
            m_gunBarrelCoolerLevels[m_gunType] = 0; break;
		case 2:
			m_armorLevel = 0;
			m_toolSlots = 0;
			m_missileSlots = 0;
			m_missileLoadLevel = 0;
			m_gunType = 0;
			m_bulletDamageLevels[m_gunType] = 1;
            m_bulletSpeedLevels[m_gunType] = 1;
            m_gunBarrelCoolerLevels[m_gunType] = 1; break;
		case 3:
			m_armorLevel = 0;
			m_toolSlots = 0;
			m_missileSlots = 1;
			m_missileLoadLevel = 1;
			m_gunType = 0;
			m_bulletDamageLevels[m_gunType] = 2;
            m_bulletSpeedLevels[m_gunType] = 2;
            m_gunBarrelCoolerLevels[m_gunType] = 2; break;
		case 4:
			m_armorLevel = 0;
			m_toolSlots = 0;
			m_missileSlots = 1;
			m_missileLoadLevel = 1;
			m_gunType = 0;
			m_bulletDamageLevels[m_gunType] = 2;
            m_bulletSpeedLevels[m_gunType] = 2;
            m_gunBarrelCoolerLevels[m_gunType] = 2; break;
		case 5:
			m_armorLevel = 1;
			m_toolSlots = 1;
			m_missileSlots = 1;
			m_missileLoadLevel = 1;
			m_gunType = 0;
			m_bulletDamageLevels[m_gunType] = 3;
            m_bulletSpeedLevels[m_gunType] = 3;
            m_gunBarrelCoolerLevels[m_gunType] = 3; break;
		case 6:
			m_armorLevel = 1;
			m_toolSlots = 1;
			m_missileSlots = 1;
			m_missileLoadLevel = 1;
			m_gunType = 0;
			m_bulletDamageLevels[m_gunType] = 3;
            m_bulletSpeedLevels[m_gunType] = 3;
            m_gunBarrelCoolerLevels[m_gunType] = 3; break;
		case 7:
			m_armorLevel = 1;
			m_toolSlots = 1;
			m_missileSlots = 1;
			m_missileLoadLevel = 1;
			m_gunType = 1;
			m_bulletDamageLevels[m_gunType] = 1;
            m_bulletSpeedLevels[m_gunType] = 1;
            m_gunBarrelCoolerLevels[m_gunType] = 1; break; 
		case 8:
			m_armorLevel = 1;
			m_toolSlots = 1;
			m_missileSlots = 1;
			m_missileLoadLevel = 1;
			m_gunType = 1;
			m_bulletDamageLevels[m_gunType] = 1;
            m_bulletSpeedLevels[m_gunType] = 1;
            m_gunBarrelCoolerLevels[m_gunType] = 1; break;
		case 9:
			m_armorLevel = 2;
			m_toolSlots = 2;
			m_missileSlots = 2;
			m_missileLoadLevel = 2;
			m_gunType = 1;
			m_bulletDamageLevels[m_gunType] = 2;
            m_bulletSpeedLevels[m_gunType] = 2;
            m_gunBarrelCoolerLevels[m_gunType] = 2; break;
		case 10:
			m_armorLevel = 2;
			m_toolSlots = 2;
			m_missileSlots = 2;
			m_missileLoadLevel = 2;
			m_gunType = 1;
			m_bulletDamageLevels[m_gunType] = 1;
            m_bulletSpeedLevels[m_gunType] = 1;
            m_gunBarrelCoolerLevels[m_gunType] = 1; break;
		case 11:
			m_armorLevel = 2;
			m_toolSlots = 2;
			m_missileSlots = 2;
			m_missileLoadLevel = 2;
			m_gunType = 1;
			m_bulletDamageLevels[m_gunType] = 3;
            m_bulletSpeedLevels[m_gunType] = 3;
            m_gunBarrelCoolerLevels[m_gunType] = 3; break;
		case 12:
			m_armorLevel = 2;
			m_toolSlots = 2;
			m_missileSlots = 2;
			m_missileLoadLevel = 2;
			m_gunType = 1;
			m_bulletDamageLevels[m_gunType] = 3;
            m_bulletSpeedLevels[m_gunType] = 3;
            m_gunBarrelCoolerLevels[m_gunType] = 3; break;
		case 13:
			m_armorLevel = 2;
			m_toolSlots = 2;
			m_missileSlots = 2;
			m_missileLoadLevel = 2;
			m_gunType = 2;
			m_bulletDamageLevels[m_gunType] = 0;
            m_bulletSpeedLevels[m_gunType] = 0;
            m_gunBarrelCoolerLevels[m_gunType] = 0; break;
		case 14:
			m_armorLevel = 2;
			m_toolSlots = 2;
			m_missileSlots = 3;
			m_missileLoadLevel = 3;
			m_gunType = 2;
			m_bulletDamageLevels[m_gunType] = 1;
            m_bulletSpeedLevels[m_gunType] = 1;
            m_gunBarrelCoolerLevels[m_gunType] = 1; break; 
		case 15:
			m_armorLevel = 3;
			m_toolSlots = 3;
			m_missileSlots = 3;
			m_missileLoadLevel = 3;
			m_gunType = 2;
			m_bulletDamageLevels[m_gunType] = 2;
            m_bulletSpeedLevels[m_gunType] = 2;
            m_gunBarrelCoolerLevels[m_gunType] = 2; break;
		case 16:
			m_armorLevel = 3;
			m_toolSlots = 3;
			m_missileSlots = 3;
			m_missileLoadLevel = 3;
			m_gunType = 2;
			m_bulletDamageLevels[m_gunType] = 3;
            m_bulletSpeedLevels[m_gunType] = 3;
            m_gunBarrelCoolerLevels[m_gunType] = 3; break;
		case 17:
			m_armorLevel = 0;
			m_toolSlots = 1;
			m_missileSlots = 1;
			m_missileLoadLevel = 0;
			m_bulletDamageLevels[spaceGunType] = 0;
            m_bulletSpeedLevels[spaceGunType] = 0;
            m_gunBarrelCoolerLevels[spaceGunType] = 0; break;
		case 18:
			m_armorLevel = 2;
			m_toolSlots = 2;
			m_missileSlots = 2;
			m_missileLoadLevel = 2;
			m_bulletDamageLevels[spaceGunType] = 0;
            m_bulletSpeedLevels[spaceGunType] = 0;
            m_gunBarrelCoolerLevels[spaceGunType] = 0; break; 
		case 19:
			m_armorLevel = 3;
			m_toolSlots = 3;
			m_missileSlots = 3;
			m_missileLoadLevel = 3;
			m_bulletDamageLevels[spaceGunType] = 2;
            m_bulletSpeedLevels[spaceGunType] = 2;
            m_gunBarrelCoolerLevels[spaceGunType] = 2; break;
		case 20:
			m_armorLevel = 3;
			m_toolSlots = 3;
			m_missileSlots = 3;
			m_missileLoadLevel = 3;
			m_bulletDamageLevels[spaceGunType] = 3;
            m_bulletSpeedLevels[spaceGunType] = 3;
            m_gunBarrelCoolerLevels[spaceGunType] = 3; break;
		default: break;
		}
	}
	
	// following is for debug
	public void LogTestEvent(string logEvent)
	{
		// Writes happen only in development test mode, and only to a file that already exists.
		// This method never creates it.
		if(!developmentTest)
			return;

		FileStream fileStream;
		TextWriter textWriter;
		string outLine;
		
		string statFilePath = Application.temporaryCachePath;
		statFilePath += "/InternalTestStat.csv";
        if(System.IO.File.Exists(statFilePath))
        {
            fileStream = System.IO.File.Open(statFilePath, FileMode.Append);
		    textWriter = new StreamWriter(fileStream);
        }
        else
            return;
		DateTime now = DateTime.Now;
		// For example, day 5 at 9:03:07 gives "5.09:03:07," followed by the event.
		outLine = now.Day.ToString()+"."+now.Hour.ToString("D2") + ":" + now.Minute.ToString("D2") + ":" + now.Second.ToString("D2") + ",";
		outLine += logEvent;
		textWriter.WriteLine(outLine);
		
		textWriter.Close();
	}
	
	#endregion
	
	void OnDisable()
	{
		Prime31.GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		Prime31.GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		Prime31.GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		Prime31.GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		Prime31.GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		Prime31.GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error);
	}
	
	void queryInventorySucceededEvent( List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ));
		foreach(var skuinfo in skus)
		{
			Debug.Log("Product:" + skuinfo.productId + " is avaliable:" + skuinfo.title);
			Debug.Log("Title:" + skuinfo.title + " Desc:" + skuinfo.description + " Price:" + skuinfo.price + " " + skuinfo.priceCurrencyCode);
		}

		Debug.Log( "Start Consume Product:" + purchases.Count );			
		foreach(var prod in purchases)
		{
			Debug.Log( "Consume Product:" + prod.productId);
			// Every owned purchase found at startup is consumed so the coin package can be bought
			// again. Coins for it are granted only after server verification in WWWRequest.
			Prime31.GoogleIAB.consumeProduct(prod.productId);
		}
		
		CheckUnConfirmedReceipt();
	}
	
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
		CheckUnConfirmedReceipt();
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent" );
	}
	
	
	void purchaseSucceededEvent( Prime31.GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase );
		// No coins are added here. On Android the credit waits until consumption succeeds and the
		// server confirms the receipt.
		Prime31.GoogleIAB.consumeProduct(purchase.productId);
	}
	
	
	void purchaseFailedEvent( string error, int data )
	{
		Debug.Log( "purchaseFailedEvent: " + error + " data:" + data );
		iapBuyResultReceived = true;
	}
	
	public bool iapBuyResultReceived = false;
	public bool isOldUser = false;
	
	private ReceiptItem[] receiptToBeConfirmed;
	void consumePurchaseSucceededEvent( Prime31.GooglePurchase purchase)
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase);
		
		ReceiptItem item = new ReceiptItem();
		item.productID = purchase.productId;
		item.jsonData = purchase.originalJson;
		item.signature = purchase.signature;
		// A slot whose productID is empty is free. If all ten slots are taken, the item is not
		// stored, but it is still sent for verification below.
		for(int i = 0; i < MaxSavedReceiptNumber; i++)
		{
			if(receiptToBeConfirmed[i].productID == string.Empty)
			{
				receiptToBeConfirmed[i] = item;
				break;
			}
		}
		// The receipt is written to disk before the server is asked. A verification cut short by
		// exit can then be resent from CheckUnConfirmedReceipt on the next start. LoadConfig then
		// reloads every field from the stored group.
		SaveConfig();
		LoadConfig();
		VerifyPurchaseReceipt(item);
	}
	
	void VerifyPurchaseReceipt(ReceiptItem item)
	{
		Debug.Log("VerifyPurchaseReceipt-----" + item.productID);
		WWWForm form = new WWWForm();
		form.AddField("signature", item.signature);
		form.AddField("data", item.jsonData);
		form.AddField("product", item.productID);
		WWW www = new WWW("https://receipts.example/AndroidIABVerification.php", form);
		Debug.Log("WWW object:" + www);
		if(GlobalObject.instance != null)
			GlobalObject.instance.StartCoroutine(WWWRequest(www));
		else
		{
			Debug.Log("GlobalObject is null!!!!");
			iapBuyResultReceived = true;
		}
	}
	
	void CheckUnConfirmedReceipt()
	{
		Debug.Log("Check unconfirmed receipt!");
		// Only the first pending receipt is sent. The rest follow one by one as WWWRequest calls
		// back into this method after each answer.
		for(int i = 0; i < MaxSavedReceiptNumber; i++)
		{
			if(receiptToBeConfirmed[i].productID != string.Empty)
			{
				Debug.Log("Unconfirmed product:" + receiptToBeConfirmed[i].productID);
				VerifyPurchaseReceipt(receiptToBeConfirmed[i]);
				break;
			}
		}
	}
	
	IEnumerator WWWRequest(WWW www)
	{
		Debug.Log("WWWRequest:" + www);
		yield return www;
		if (www.error == null)
		{
			Debug.Log("WWW Data:" + www.text);
			int i;
			// The reply is read as a product ID that starts at the first "cn." and runs up to the
			// last four characters, which hold the result code. For example, a reply ending in
			// "cn.….coinpackage5++++" gives that product ID and the result "++++".
			int index = www.text.IndexOf("cn.");
			string productID = www.text.Substring(index, www.text.Length - 4 - index);
			string result = www.text.Substring(www.text.Length-4, 4);
			Debug.Log("Product:" + productID + "    Result:" + result);
			// Only the result "++++" counts as success. Any other four characters leave the coins
			// unchanged, but the stored receipt is still cleared below.
			if(string.Equals(result, "++++"))
			{
				Debug.Log("    Result is success!");
				// The search starts at 2 because only coinPriceAndroid entries 2 to 6 carry "cn."
				// IDs. The first two entries could never match a product ID cut out at "cn.".
				for(i = 2; i < 7; i++)
				{
					Debug.Log("Product[" + i + "]=" + coinPriceAndroid[i].m_appStoreProductId);
					if(productID.Equals(coinPriceAndroid[i].m_appStoreProductId))
					{
						Debug.Log("Product Matched!!!!");
						m_coins += coinPriceAndroid[i].m_quantity;
						break;
					}
				}
			}
			else
			{
				Debug.Log("Receiption verify failed!");
			}

			//Remove from recepts;
			for(i = 0; i < MaxSavedReceiptNumber; i++)
			{
				if(receiptToBeConfirmed[i].productID.Equals(productID))
				{
					Debug.Log("Confirmed purchased product[" + i + "]:" + receiptToBeConfirmed[i].productID);
					receiptToBeConfirmed[i].productID = string.Empty;
					break;
				}
			}
			
			SaveConfig();
			// This chains to the next stored receipt, so pending receipts are verified one at a
			// time rather than in parallel.
			CheckUnConfirmedReceipt();
		}
		else
		{
			Debug.Log("WWW error: " + www.error);
		}		
		// This is set after every reply, including a network error, so a caller polling
		// iapBuyResultReceived always gets released.
		iapBuyResultReceived = true;
	}
		
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
		iapBuyResultReceived = true;
	}
}
