using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ToolsTests
{
	static string TempDir()
	{
		string d = Path.Combine(Path.GetTempPath(), "aerialduel-test-" + Guid.NewGuid().ToString("N"));
		// The directory is created here because files are written into it before any Run starts.
		Directory.CreateDirectory(d);
		return d;
	}

	[Fact]
	public void SelectSceneSetsLevelSceneGunAndSaveThenStartsPlay()
	{
		var run = new Run("Select").Frames(2);
		Config c = Config.GetInstance();
		// KW arrows for level and scene at the top left; GUI arrows (50x50) in rows 80 apart:
		// gun, speed, damage on the left, cooler, armor, colour correction on the right
		run.Frames(36, "1 tap 380 20", "4 tap 380 100", "7 tap 370 170", "10 tap 370 170", "13 tap 370 170", "16 tap 370 170",
			"19 tap 370 250", "22 tap 370 330", "25 tap 790 20", "28 tap 790 100", "31 tap 790 170");
		Assert.Empty(StandIn.Exceptions);
		Assert.Equal(1, c.m_level);
		Assert.False(c.endlessMode);
		Assert.Equal(1, c.m_scene);
		// the arrow stops at the last earth gun, 2 (gun 3 is the space gun)
		Assert.Equal(2, c.m_gunType);
		Assert.True(run.Drawn("\"Gun Type(0~2): 2\""));
		Assert.Equal(1, c.m_bulletSpeedLevels[2]);
		Assert.Equal(1, c.m_bulletDamageLevels[2]);
		Assert.Equal(1, c.m_gunBarrelCoolerLevels[2]);
		Assert.Equal(1, c.m_armorLevel);
		Assert.Equal(1, c.colorCorrection);

		// Reset2 makes a save in mid-game, Reset a new one
		run.Frames(3, "1 tap 860 590");
		// Reset2 gives the mid-game save: 24000 coins and every level back to 0.
		Assert.Equal(24000, c.m_coins);
		Assert.Equal(0, c.m_bulletSpeedLevels[2] + c.m_armorLevel);
		Assert.True(run.Drawn("\"Bullet Speed(0~3): 0\"") && run.Drawn("\"Bullet Damage(0~3): 0\"") && run.Drawn("\"Cooler Level(0~3): 0\""));
		run.Frames(3, "1 tap 860 490");
		// Reset gives an empty save.
		Assert.Equal(0, c.m_coins);
		Assert.Equal(0, c.m_rank);

		run.Frames(3, "1 tap 400 560");
		Assert.True(run.Logged("LoadLevel Play"));
		// Reopening the same data folder shows that the gun choice was saved.
		run = new Run("Select", RuntimePlatform.Android, run.Data).Frames(16, "2 tap 100 590");
		Assert.Equal(2, Config.GetInstance().m_gunType);
		Assert.True(run.Logged("level Start loaded"));
	}

	[Fact]
	public void SelectSceneTopSceneInEndlessAndTopGunOnMission1PlayAndFire()
	{
		// endless (level 0): the scene arrow stops at Config.endlessSceneInfo's last scene
		var run = new Run("Select").Frames(26, Enumerable.Range(0, 8).Select(i => (2 + 3 * i) + " tap 380 100").ToArray());
		Assert.Equal(6, Config.GetInstance().m_scene);
		Assert.True(run.Drawn("\"Scene(0~6): 6\""));
		StartAndFire(run);
		// mission 1: the gun arrow stops at the last earth gun
		run = new Run("Select").Frames(17, "2 tap 380 20", "5 tap 370 170", "8 tap 370 170", "11 tap 370 170", "14 tap 370 170");
		Assert.Equal(2, Config.GetInstance().m_gunType);
		StartAndFire(run);
	}
	static void StartAndFire(Run run)
	{
		// Start is tapped on frame 1; the touch on frame 70 falls after Play has loaded.
		run.Frames(80, "1 tap 400 560", "70 touch 1 began 800 500");
		Assert.True(run.Logged("level Play loaded"));
		Assert.True(Run.Find<Player>().gunHeat > 0);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void FontToolWritesTheGlyphTextureAndItsTable()
	{
		string dir = TempDir(), cwd = Directory.GetCurrentDirectory();
		// The font tool writes into the current directory. The finally block restores it so other
		// tests are unaffected.
		Directory.SetCurrentDirectory(dir);
		try { new Run("CreateKWFont").Frames(4); }
		finally { Directory.SetCurrentDirectory(cwd); }
		var tex = new Texture2D(1, 1);
		Assert.True(tex.LoadImage(File.ReadAllBytes(Path.Combine(dir, "KWFontArialbd.png"))));
		string cs = File.ReadAllText(Path.Combine(dir, "KWFontArialbd.cs"));
		Assert.Contains("public class KWFontArialbd : KWFont", cs);
		Assert.Contains("base(fontTexture, 44)", cs);
		// The table has 128 entries; only 94 of them carry a drawn glyph.
		Assert.Equal(128, Regex.Matches(cs, @"new CharLocation\(").Count);
		var glyphs = Regex.Matches(cs, @"new CharLocation\( (\d+), (\d+), (\d+)\),\t// (.)");
		Assert.Equal(94, glyphs.Count);
		var style = new GUIStyle { font = Run.Find<CreateKWFont>().font };
		foreach (Match g in glyphs)
		{
			int x = int.Parse(g.Groups[1].Value), y = int.Parse(g.Groups[2].Value), w = int.Parse(g.Groups[3].Value);
			// Each table width matches the font's own measured width, rounded.
			Assert.Equal(Mathf.RoundToInt(style.CalcSize(new GUIContent(g.Groups[4].Value)).x), w);
			// the glyph sits where the table says: its middle is drawn, the gap before it is not
			int row = tex.height - 1 - (y + 22);
			Assert.Equal(1f, tex.GetPixel(x + w / 2, row).a);
			Assert.Equal(0f, tex.GetPixel(x, row).a);
		}
	}

	[Fact]
	public void ControlTurnsRoomAimAndRadarByTouchAndMouse()
	{
		foreach (RuntimePlatform p in new[] { RuntimePlatform.Android, RuntimePlatform.WindowsPlayer })
		{
			var run = new Run(null, p);	// the default fixed step is not a frame's
			var control = new GameObject("Control").AddComponent<Control>();
			control.room = new GameObject("room").transform;
			control.aim = new GameObject("aim").transform;
			control.radar = new GameObject("radar").transform;
			// A 60 px drag right turns the room 60 degrees; a 120 px drag up reaches the pitch
			// limit.
			if (p == RuntimePlatform.Android) run.Frames(20, "1 drag 400 300 460 300 5", "10 drag 400 300 400 180 5");
			else run.Frames(4, "1 axis Mouse X 60", "2 axis Mouse Y 120");
			Assert.Equal(60f, control.room.localEulerAngles.y, 3);
			Assert.Equal(360f - 89f, control.aim.localEulerAngles.z, 3);	// pitch stops at its limit
			// The radar lies flat and turns opposite to the room's 60-degree yaw.
			Assert.True(Quaternion.Angle(Quaternion.AngleAxis(90f, Vector3.right) * Quaternion.AngleAxis(-60f, Vector3.up), control.radar.rotation) < 0.01f);
		}
	}

	[Fact]
	public void TimeManagerSlowsTimeAndEasesItBack()
	{
		var run = new Run(null).Frames(1);
		var tm = new GameObject("TimeManager").AddComponent<TimeManager>();
		tm.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		run.Frames(1);
		TimeManager.Instance().Slow(0.2f, 1f);
		Assert.Equal(0.2f, Time.timeScale);
		// fixedDeltaTime is scaled with time: 0.02 times 0.2 gives 0.004.
		Assert.Equal(0.004f, Time.fixedDeltaTime, 5);
		run.Frames(15);
		// With a linear curve, 15 frames are half of the one second here, so the scale is 0.2 plus
		// half of 0.8, which is 0.6.
		Assert.Equal(0.6f, Time.timeScale, 3);
		run.Frames(16);
		Assert.Equal(1f, Time.timeScale);
		// Once eased back, fixedDeltaTime returns to 0.02.
		Assert.Equal(0.02f, Time.fixedDeltaTime);
		// two seconds: three quarters of the way back after a second and a half
		TimeManager.Instance().Slow(0.2f, 2f);
		run.Frames(45);
		// 45 frames are 1.5 of the 2 seconds: 0.2 plus 0.75 times 0.8 gives 0.8.
		Assert.Equal(0.8f, Time.timeScale, 3);
	}

	[Fact]
	public void BloomFillsAFineLookupTableSurvivesAReEnableAndPassesThePictureOnWhenIdle()
	{
		var run = new Run(null);
		var bloom = new GameObject("cam").AddComponent<Camera>().gameObject.AddComponent<BloomEffect>();
		bloom.bloomEffectEnabled = true;
		bloom.curveResolution = 512;
		bloom.redChannel = bloom.greenChannel = bloom.blueChannel = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		run.Frames(2);
		// With a linear curve in a 512-wide table, entry 400 holds about 400/512.
		Assert.Equal(400f / 512f, ((Texture2D)Run.Get(bloom, "_rgbChannelTex")).GetPixel(400, 0).r, 2);
		// switched off and on again: its material was released and is made again
		bloom.enabled = false;
		run.Frames(1);
		bloom.enabled = true;
		run.Frames(2);
		Assert.Empty(StandIn.Exceptions);
		// with no effect on, the picture is copied through
		bloom.bloomEffectEnabled = false;
		run.Frames(1);
		// Pass -1 copies the source through unchanged.
		Assert.True(run.Logged("Graphics.Blit copy pass -1"));
	}

	[Fact]
	public void GlassRainScrollsItsBumpMap()
	{
		var run = new Run(null);
		var shared = new Material((Shader)null);
		var r = new GameObject("glass").AddComponent<MeshRenderer>();
		r.sharedMaterial = shared;
		r.gameObject.AddComponent<GlassRain>().speed = new Vector2(0.5f, -1f);
		run.Frames(30);
		// Reading r.material gives the renderer its own copy. After 30 frames, one second here,
		// the offset equals speed.
		Vector2 offset = r.material.GetTextureOffset("_BumpMap");
		Assert.Equal(0.5f, offset.x, 3);
		Assert.Equal(-1f, offset.y, 3);
		Assert.Equal(Vector2.zero, shared.GetTextureOffset("_BumpMap"));	// its own copy of the material
	}

	[Fact]
	public void FanSpinsAroundItsXAxis()
	{
		var run = new Run(null);
		var fan = new GameObject("propeller").AddComponent<Fan>();
		run.Frames(7);
		// The fan turns 2100 degrees per second of fixed time about its x axis.
		Assert.True(Quaternion.Angle(Quaternion.AngleAxis(2100f * Time.fixedTime, Vector3.right), fan.transform.localRotation) < 0.1f);
		Assert.True(Time.fixedTime > 0.1f);
	}

	[Fact]
	public void BurstParticleJittersTheSharedMainTexture()
	{
		var run = new Run(null);
		var mat = new Material((Shader)null);
		var r = new GameObject("burst").AddComponent<MeshRenderer>();
		r.sharedMaterial = mat;
		var other = new GameObject("burst2").AddComponent<MeshRenderer>();
		other.sharedMaterial = mat;
		r.gameObject.AddComponent<BurstParticle>().rndSpeed = 0.25f;
		run.Frames(30);
		// scrolled down by speed times the fixed time, jittered by at most rndSpeed, on every user of the material
		Assert.True((other.sharedMaterial.GetTextureOffset("_MainTex") - new Vector2(0f, -Time.fixedTime)).magnitude <= 0.25f + 1e-4f);
		Assert.True(Time.fixedTime > 0.9f);
	}

	[Fact]
	public void NativeMessagesReachConfigOnIPhone()
	{
		var run = new Run("Start", RuntimePlatform.IPhonePlayer).Frames(2);
		// the iOS side is not linked into this program
		Assert.True(run.Logged("entry point named 'KWAppleIAP_Init'"));
		Config c = Config.GetInstance();
		int coins = c.m_coins;
		// Buying calls the native side, which throws here, so no result is flagged.
		Assert.Throws<EntryPointNotFoundException>(() => c.BuyCoinPackage(2));
		Assert.False(c.iapBuyResultReceived);
		// what the native side sends with UnitySendMessage("KWAppleIAPObject", "IAPMessageReceiver", msg)
		GameObject iap = Run.Find<KWAppleIAPWrapper>().gameObject;
		Assert.Equal("KWAppleIAPObject", iap.name);
		// Transaction state 1 is a completed purchase, and this package pays 8000 coins.
		iap.SendMessage("IAPMessageReceiver", "IPPurchaseProductResponse##TransactionState##1##ProductId##com.brivaren.airshooter.IAPCoinPackage3##TransactionId##T#_1##");
		Assert.True(c.iapBuyResultReceived);
		Assert.Equal(coins + 8000, c.m_coins);
		// a failed purchase ends the wait and pays nothing
		c.iapBuyResultReceived = false;
		// State 2 ends the wait without paying.
		iap.SendMessage("IAPMessageReceiver", "IPPurchaseProductResponse##TransactionState##2##ProductId##com.brivaren.airshooter.IAPCoinPackage7##");
		Assert.True(c.iapBuyResultReceived);
		Assert.Equal(coins + 8000, c.m_coins);

		// the settings panel's photo button opens the picker; the picked photo comes back as a file
		run.Frames(6, "1 click btnSetting2", "3 tap 616 504");
		Assert.True(run.Logged("entry point named 'KWShowImagePicker'"));
		var photo = new Texture2D(2, 2);
		var red = new Color(1f, 0f, 0f, 1f);
		photo.SetPixel(1, 0, red);
		// The picker's result is read back from this file in the temporary cache path.
		File.WriteAllBytes(Path.Combine(Application.temporaryCachePath, "kwimagepicker.png"), photo.EncodeToPNG());
		GameObject picker = Run.Find<KWImagePickerWrapper>().gameObject;
		Assert.Equal("KWImagePickerObject", picker.name);
		picker.SendMessage("ImagePickerMessageReceiver", "IPImagePickResult##Result##OK##");
		Assert.True(c.turretPhotoChanged);
		Assert.Equal(2, c.imgUserPhoto.width);
		Assert.Equal(red, c.imgUserPhoto.GetPixel(1, 0));
		run.Frames(1);
		Assert.False(run.Drawn("Image960/setting/TurretPhoto"));
	}

	[Fact]
	public void AReturningPlayersOldSaveIsReportedToUmeng()
	{
		// a save from before version 1.2 has no version entry
		string data = TempDir();
		// A store with no version entry marks the player as a returning user.
		File.WriteAllText(Path.Combine(data, "AirShooter.store"), "1\tI\t0\n");
		var run = new Run("Start", RuntimePlatform.Android, data);
		Assert.True(Config.GetInstance().isOldUser);
		run.Frames(10);
		Assert.True(run.Logged("umengEvent(OldUser)"));

		run = new Run("Start").Frames(10);
		// A fresh data folder has no old save, so no OldUser event is sent.
		Assert.False(run.Logged("OldUser"));
	}

	[Fact]
	public void AnOldSaveIsReportedOnceALaunch()
	{
		string data = TempDir();
		File.WriteAllText(Path.Combine(data, "AirShooter.store"), "1\tI\t0\n");
		// to the war room and back: the main menu is built again
		var run = new Run("Start", RuntimePlatform.Android, data).Frames(100, "10 click btnMission2", "60 tap 241 576");
		Assert.Equal(2, run.Log.Count(l => l.Contains("level Start loaded")));
		// The menu is built twice, but the event is sent only once per launch.
		Assert.Single(run.Log, l => l.Contains("umengEvent(OldUser)"));
	}
}
