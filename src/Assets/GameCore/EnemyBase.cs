/*
 * Runs the enemy waves for one mission or an endless run. Start picks a level definition, which
 * fills a list of EnemyRoundDef entries and sets limits and flags for the level, then RestartLevel
 * resets the shared counters. Each Update removes dead enemies and credits score, experience and
 * coins for them. It then checks the win and loss rules, starts more enemies attacking, pushes
 * overlapping enemies apart, and spawns the next round once its delay has passed. GenerateEnemies
 * and GenerateFeiLei2 advance the round counter and the index into the round list, and set the
 * delay that later Update calls wait on.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Unity calls Start once before the first Update, and Update depends on the levelDef list and
/// config that Start fills. RestartLevel resets only counters and timers, not the level definition
/// or its flags, so a restart replays the same level.
/// </summary>
public class EnemyBase : MonoBehaviour {

	/// <summary>
	/// Prefab arrays indexed by (int)EnemyType. GenerateEnemies takes from darkEnemys when the
	/// current skybox is dark and from enemys otherwise. GenerateFeiLei2 always uses enemys, so the
	/// FeiLei slot must be filled there.
	/// </summary>
	public GameObject[] enemys;
	public GameObject[] darkEnemys;
	/// <summary>
	/// Spawn heights. Enemies outside a group-2 wave appear anywhere in enemyEmergeHeight ±
	/// variation, for example 200 to 600 with the defaults. A group-2 wave starts between
	/// enemyEmergeHeight minus the variation and enemyEmergeHeight (200 to 400), then climbs by
	/// variation/8 (25) on each follow-up wave.
	/// </summary>
	public float enemyEmergeHeight = 400.0f;
	public float enemyEmergeHeightVariation = 200.0f;
	/// <summary>
	/// Tuning for Update's collision avoidance. Two enemies count as too close when they are within
	/// the distance factor times the sum of their radii. The speed factor scales how far each one
	/// is pushed per second, relative to its own speed.
	/// </summary>
	public float enemyCollisionAvoidDistanceFactor = 3.0f;
	public float enemyCollisionAvoidSpeedFactor = 8.0f;
	/// <summary>
	/// The level definitions overwrite these defaults. Update stops spawning once the live count
	/// reaches maxEnemiesAllowed + 1 - m_maxEnemies/2 for the current round definition, using
	/// integer division.
	/// </summary>
	private int maxEnemiesAllowed = 12;
	/// <summary>
	/// Cap on enemies with attackStarted set. Update fills up to it each frame, and GenerateEnemies
	/// gives a 15–40 second attack delay to new enemies beyond it. A value of 0 means Update never
	/// starts an attack, and every enemy spawned by GenerateEnemies gets a delayed start.
	/// </summary>
	private int maxAttackingEnemies = 5;
	private int minAttackingEnemies;
	/// <summary>
	/// Compared with bossNumber, the count of live bosses that Update rebuilds each frame. Only
	/// endless mode applies this limit when spawning.
	/// </summary>
	private int maxBossEnemies = 1;
	/// <summary>
	/// EnemyRoundDef entries in the order the level definition adds them. The index only moves
	/// forward, one step per round, so the entries must be ordered by m_round.
	/// </summary>
	private ArrayList levelDef;
	/// <summary>
	/// curEnemyRound counts rounds started, including the first call of a group-2 sequence but not
	/// its follow-up waves. curEnemyRoundDefIndex points at the levelDef entry that the next spawn
	/// uses.
	/// </summary>
	private int curEnemyRound;
	private int curEnemyRoundDefIndex;
	private ArrayList enemyList;
	/// <summary>
	/// Sliding windows of kill timestamps, kept oldest first. Each list's length is the number of
	/// kills within its window, and the peak length is written back to config as a record.
	/// </summary>
	public ArrayList timeKillList;
	public ArrayList timeKillList_5Second;
	public ArrayList timeKillList_15Second;
	/// <summary>
	/// Must be assigned before Start runs. Start calls player.RestartLevel, and every spawned enemy
	/// receives this reference through Init.
	/// </summary>
	public Player player;
	public SkyboxType levelSkyboxType;

	public float feiLeiHoveringShiftSpeedMin = 40.0f;
	public float feiLeiHoveringShiftSpeedMax = 100.0f;

	/// <summary>
	/// Multiplies the next spawn delay after a group-3 round. With 0.5, a delay drawn as 10 seconds
	/// becomes 5.
	/// </summary>
	private float enemyEmergeTimeRatioAfterGroup3 = 0.5f;

	/// <summary>
	/// Set per level: 1 in endless, 4 in endless space and 2 in level 12. This class only assigns
	/// it.
	/// </summary>
	public float missileDamageFactor = 1.0f;

	/// <summary>
	/// Per-type multipliers, all 1 by default. Some level definitions replace the whole array with
	/// one of their own; this class never reads it.
	/// </summary>
	public float[] enemyHealthMultiple = new float[] {1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f};
	public float[] enemySpeedMultiple = new float[] {1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f,1.0f};

	//designer input

	public readonly int[] enemyScorePrize = new int[] {71,147,317,2500,551,873,1271,4500,330,400,1287,999,1471,101};
	/// <summary>
	/// The score table above and these two reward tables are indexed by (int)enemy.type, so type
	/// values must stay within their 14 entries. Update adds score unscaled on every kill. Endless
	/// mode adds experience and coins unscaled; missions multiply them by the factor for the
	/// mission.
	/// </summary>
	public readonly int[] enemyExperiencePrize = new int[] {2,4,7,35,12,18,28,70,10,16,70,18,140,5};
	public readonly float[] enemyCoinsPrize = new float[] {3,5,8,40,14,20,32,80,12,16,80,18,150,6};

	/// <summary>
	/// Indexed by config.m_level, from 0 to 20. Update multiplies each kill's experience and coin
	/// prize by the factor, so mission 0 earns nothing per kill. For example, in mission 1 an enemy
	/// of type 0 gives 2 × 0.69 = 1.38 experience and 3 × 0.33 = 0.99 coins.
	/// </summary>
	public readonly float[] missionEnemyExpFactor = new float[] {0.0f,0.69f,0.43f,0.59f,0.66f,0.46f,1.06f,0.82f,5.71f,0.23f,0.35f,0.44f,0.69f,0.36f,0.56f,0.51f,6.07f,0.42f,0.69f,0.68f,0.78f};
	public readonly int[] missionCompleteFirstTimeExpPrize = new int[] {100,165,190,285,315,490,510,600,600,750,825,900,975,1050,1200,1275,1275,600,750,975,1125};
	public readonly int[] missionCompleteExpPrize = new int[] {0,55,65,95,105,165,170,200,200,250,275,300,325,350,400,425,425,200,250,325,375};
	public readonly float[] missionEnemyCoinFactor = new float[] {0.0f,0.33f,0.23f,0.35f,0.36f,0.3f,0.54f,0.53f,3.5f,0.16f,0.22f,0.27f,0.42f,0.21f,0.32f,0.31f,3.75f,0.28f,0.43f,0.41f,0.42f};
	public readonly int[] missionCompleteFirstTimeCoinPrize = new int[] {0,160,176,280,320,480,520,640,560,760,800,880,920,960,1080,1200,1200,800,920,1040,1200};
	public readonly int[] missionCompleteCoinPrize = new int[] {0,40,44,70,80,120,130,160,140,190,200,220,230,240,270,300,300,200,230,260,300};

	/// <summary>
	/// Kill tally per enemy type, indexed by (int)enemy.type. Update adds to it on each shoot-down,
	/// and RestartLevel zeroes it.
	/// </summary>
	public int[] killedEnemiesByType = new int[14];

	/// <summary>
	/// killAllEnemies makes any single pass-through fail the mission. wantedEnemyNumber, when above
	/// 0 and paired with maxGeneratedEnemies, sets the kill count that wins and the pass-through
	/// budget that loses.
	/// </summary>
	private bool killAllEnemies = false;
	private int wantedEnemyNumber = 0;

	/// <summary>
	/// When true, the mission completes once every enemy allowed by maxGeneratedEnemies has been
	/// spawned and the live list is empty, whether those enemies were killed or passed through.
	/// </summary>
	private bool surviveWhenAllEnemiesDead = false;

	public bool hideEnemyHealthBar = false;

	/// <summary>
	/// Force the mode of each enemy spawned by GenerateEnemies. Pass-through is checked first, so
	/// it wins if both flags are set.
	/// </summary>
	private bool allEnemyPassThrough = false;
	public bool allEnemyHide = false;
	private bool allEnemyNormal = false;
	public bool allEnemy1AttackOneRound = false;
	public bool ufo02AlwaysTransfer = false;

	public bool repairToolDisabled = false;
	public bool missileDisabled = false;

	public bool turretAutoRotate = false;
	public bool turretOneDirRotate = false;

	public bool radarDamaged = false;

	public bool gunCoolerDamaged = false;

	/// <summary>
	/// Only level 14 sets these and gunCoolerDamaged; this class never reads them.
	/// </summary>
	public int coolerDamagedCoolingSpeed = 0;
	public int coolerDamagedHeatRate = 0;

	/// <summary>
	/// Seconds measured from levelStartTime; 0 means no limit. With maxKilledEnemies also set,
	/// running out of time fails the mission. On its own, surviving until the time is up completes
	/// it.
	/// </summary>
	public int maxLevelTime = 0;
	
	public int playerInitHealth = 0;

	/// <summary>
	/// Kill count that completes a mission as soon as a kill reaches it; 0 disables the check. It
	/// applies in endless mode too, but no endless definition sets it.
	/// </summary>
	public int maxKilledEnemies = 0;

	/// <summary>
	/// Total spawns allowed; 0 means unlimited. GenerateEnemies stops partway through a round when
	/// the total is reached, and Update spawns nothing after that.
	/// </summary>
	private int maxGeneratedEnemies = 0;

	/// <summary>
	/// Round limit, checked against curEnemyRound before each spawn; 0 means unlimited. Only the
	/// hovering mission sets it.
	/// </summary>
	private int maxEnemyRounds = 0;

	/// <summary>
	/// Skips the pairwise collision pass. The hovering mission sets it because its enemies are
	/// placed in fixed lines.
	/// </summary>
	private bool disableCollisionDetect = false;

	/// <summary>
	/// Routes spawning to GenerateFeiLei2 and turns on Update's periodic attack, which picks random
	/// enemies once more than 8 are alive.
	/// </summary>
	private bool isFeiLeiHoveringMission = false;
	private float lastFeiLeiAttackTime = 0.0f;

	public bool showGeneratedEnemies = false;
	
	/// <summary>
	/// Returns the live list itself, not a copy, so callers see removals and additions as they
	/// happen.
	/// </summary>
	public ArrayList EnemyList{
		get {return enemyList;}
	}

	private GameObject lastEnemyObj;
	private float lastEnemyEmergeAngle;
	/// <summary>
	/// lastEnemyEmergeTime is when Update last called a generator, and nextEnemyEmergeTime is the
	/// wait after it. activeEnemyClearedTime records when the live list last became empty; it stays
	/// 0 until the first clear, so the all-clear spawn path cannot fire before that.
	/// </summary>
	private float lastEnemyEmergeTime;
	private float activeEnemyClearedTime;
	private float nextEnemyEmergeTime;

	/// <summary>
	/// State carried between calls of a group-2 sequence: the follow-up waves still to come, the
	/// enemies per wave (1 or 2) and the angle offset around the shared direction.
	/// </summary>
	private int groupType2_EnemyRound = 0;
	private int groupType2_EnemyNumber;
	private float groupType2_AngleOffset;
	/// <summary>
	/// Kept between calls, so group-2 follow-up waves reuse the type chosen when the sequence
	/// began.
	/// </summary>
	private EnemyType generateEnemyType;
	
	/// <summary>
	/// generateEmergeAngle is the running spawn bearing in degrees. It is re-rolled at each new
	/// round and advanced 20–45 degrees per enemy outside group 2. generateEmergeHeight holds a
	/// group-2 sequence's height, which rises on each wave.
	/// </summary>
	private float generateEmergeAngle;
	private float generateEmergeHeight;

	/// <summary>
	/// The setter is public. Update returns at its very top whenever the flag is true, so setting
	/// it freezes spawning and all checks until RestartLevel clears it.
	/// </summary>
	public bool gameOver{
		get{return m_gameOver;}
		set{m_gameOver = value;}
	}
	
	public bool levelCompleted{
		get{return m_levelCompleted;}
	}

	public int generatedEnemies{
		get{return m_generatedEnemies;}
	}
	
	/// <summary>
	/// Read once in Start from the current skybox. It decides between the dark and normal prefab
	/// arrays for every spawn in GenerateEnemies.
	/// </summary>
	private bool darkSkyboxType;

	/// <summary>
	/// levelStartTime is the base for maxLevelTime. killedEnemies and passThroughEnemies are
	/// counted as Update removes dead enemies, and m_generatedEnemies as enemies are instantiated.
	/// </summary>
	public float levelStartTime;
	private bool m_gameOver;
	private bool m_levelCompleted;
	private int m_generatedEnemies;
	public int killedEnemies;
	public int passThroughEnemies;
	/// <summary>
	/// Running rewards for the level, reset by RestartLevel. Experience and coins are floats
	/// because mission kills are scaled by fractional factors.
	/// </summary>
	public int levelScore = 0;
	public float levelExp = 0.0f;
	public float levelCoins = 0.0f;

	/// <summary>
	/// bossNumber is rebuilt each frame from the live bosses. lastBossGeneratedTime spaces endless
	/// bosses at least 40 seconds apart.
	/// </summary>
	private int bossNumber = 0;
	private float lastBossGeneratedTime = 0.0f;

	private Config config;
	
	/// <summary>
	/// Chooses and loads a level definition into levelDef, then resets state. The definition must
	/// run before the two RestartLevel calls, because some definitions write fields on player
	/// directly (level 7) and RestartLevel leaves level settings untouched.
	/// </summary>
	void Start () {
		
		// Seeds Unity's shared random generator from the game clock plus the wall-clock
		// millisecond and second. Round sizes, group types, bearings and delays therefore differ
		// between runs.
		UnityEngine.Random.seed = (int)(Time.time*1000+DateTime.Now.Millisecond+DateTime.Now.Second);
		config = Config.GetInstance();

		darkSkyboxType = config.IsDarkSkybox(config.GetCurrentSkybox());

		enemyList = new ArrayList();
		levelDef = new ArrayList();
		
		timeKillList = new ArrayList();
		timeKillList_5Second = new ArrayList();
		timeKillList_15Second = new ArrayList();

		// Endless mode ignores m_level and picks the space or the standard endless definition from
		// the scene's skybox.
		if(config.endlessMode)
		{
			if(config.CurrentSceneUseSpaceSkybox())
			{
				levelDef_EndlessSpace();
			}
			else
			{
				levelDef_Endless();
			}
		}
		else
		{
			// Missions 0 to 20 each have their own definition. Any other level value falls back to
			// the standard endless definition.
			switch(config.m_level)
			{
			case 0:
				levelDef_Training();
				break;
			case 1:
				levelDef_1();
				break;
			case 2:
				levelDef_2();
				break;
			case 3:
				levelDef_3();
				break;
			case 4:
			levelDef_4();
				break;
			case 5:
				levelDef_5();
				break;
			case 6:
			levelDef_6();
				break;
			case 7:
				levelDef_7();
				break;
			case 8:
				levelDef_8();
				break;
			case 9:
				levelDef_9();
				break;
			case 10:
				levelDef_10();
				break;
			case 11:
				levelDef_11();
				break;
			case 12:
				levelDef_12();
				break;
			case 13:
				levelDef_13();
				break;
			case 14:
				levelDef_14();
				break;
			case 15:
				levelDef_15();
				break;
			case 16:
				levelDef_16();
				break;
			case 17:
				levelDef_17();
				break;
			case 18:
				levelDef_18();
				break;
			case 19:
				levelDef_19();
				break;
			case 20:
				levelDef_20();
				break;
			default:
				levelDef_Endless();
				break;
			}
		}
		
		// This class resets first, then the player.
		RestartLevel();
		player.RestartLevel();
	}
	
	/// <summary>
	/// Destroys every live enemy at once, then zeroes the round position, timers, counters and
	/// rewards. The definition and flags from Start are kept, so the same waves replay from round
	/// 1.
	/// </summary>
	public void RestartLevel()
	{
		// Iterates from the end; the list is cleared as a whole afterwards.
		for(int i=enemyList.Count-1; i>=0; i--)
		{
			Enemy enemy = (Enemy)enemyList[i];
			Destroy(enemy.gameObject);
		}
		enemyList.Clear();
		
		timeKillList.Clear();
		timeKillList_5Second.Clear();
		timeKillList_15Second.Clear();

		curEnemyRound = 0;
		curEnemyRoundDefIndex = 0;
		
		groupType2_EnemyRound = 0;
		
		activeEnemyClearedTime = 0.0f;
		// The first spawn comes 2 seconds after a restart, because Update compares the time since
		// lastEnemyEmergeTime against nextEnemyEmergeTime.
		lastEnemyEmergeTime = Time.time;
		nextEnemyEmergeTime = 2.0f;
		
		levelStartTime = Time.time;
		gameOver = false;
		m_levelCompleted = false;
		
		// Starts the hovering mission's 10-second attack timer from now, so no forced attack comes
		// in the first 10 seconds.
		lastFeiLeiAttackTime = Time.time;
		
		m_generatedEnemies = 0;
		killedEnemies = 0;
		passThroughEnemies = 0;

		levelScore = 0;
		levelExp = 0.0f;
		levelCoins = 0.0f;

		// Backdates the last boss spawn by 200 seconds so the 40-second spacing rule does not
		// block the first endless boss.
		lastBossGeneratedTime = Time.time - 200;

		for(int i=0; i<killedEnemiesByType.Length; i++)
			killedEnemiesByType[i] = 0;
	}
	
	/// <summary>
	/// Loss path. It destroys every live enemy immediately and sets gameOver, which stops Update.
	/// Callers set m_levelCompleted to false themselves.
	/// </summary>
	public void GameOver()
	{
		for(int i=enemyList.Count-1; i>=0; i--)
		{
			Enemy enemy = (Enemy)enemyList[i];
			Destroy(enemy.gameObject);
		}
		enemyList.Clear();
		gameOver = true;
	}
	
	/// <summary>
	/// Win path. Each enemy is forced to die and destroyed 3 seconds later instead of at once, the
	/// list is emptied and gameOver stops Update. Callers set m_levelCompleted to true afterwards.
	/// </summary>
	public void MissionCompleted()
	{
		for(int i=enemyList.Count-1; i>=0; i--)
		{
			Enemy enemy = (Enemy)enemyList[i];
			enemy.ForceDie(); //if missionComplete, the enemy will general shootdown.
			Destroy(enemy.gameObject, 3);
		}
		enemyList.Clear();
		gameOver = true;
	}
	
	/// <summary>
	/// Per-frame order: clean up dead enemies and reward kills, check mission end rules, start
	/// attacks, run the hovering mission's forced attacks, separate enemies, then maybe spawn. Any
	/// win or loss returns at once, so no later step runs on that frame.
	/// </summary>
	void Update ()
	{
		// A time scale of 0 or less counts as paused, and nothing updates.
		if(Time.timeScale <= 0.0f || gameOver)
			return;

		// Rebuilt in the loop below from live bosses only, so GenerateEnemies sees this frame's
		// count.
		bossNumber = 0;

		if(enemyList.Count > 0)
		{
			// Walks backwards so RemoveAt(i) only shifts entries already visited.
			for(int i=enemyList.Count-1; i>=0; i--)
			{
				Enemy enemy = (Enemy)enemyList[i];
				if(enemy.dead) //remove dead/dying enemy
				{
					// A dead enemy is either shot down, which counts as a kill, or passed through.
					// Both are destroyed 3 seconds later, and the kill branch may end the mission
					// first.
					if(enemy.shootdown)
					{
						killedEnemies ++;
						config.m_totalKilledEnemies ++;
						killedEnemiesByType[(int)enemy.type] ++;

						// Drops timestamps older than the window length set in MySocial, adds this
						// kill and raises the record if the window now holds more. Because the
						// list is oldest first, trimming from the front is enough.
						while(timeKillList.Count > 0 && (Time.time - (float)(timeKillList[0])) > MySocial.GetInstance().timeKill_Time)
							timeKillList.RemoveAt(0);
						timeKillList.Add(Time.time);
						if(timeKillList.Count > config.maxTimeKill)
						{
							config.maxTimeKill = timeKillList.Count;
						}

						// Same window with a fixed 5 seconds. With kills at times 0, 2 and 4, a
						// kill at 6 drops the entry for 0, and the list holds 2, 4 and 6, a count
						// of 3.
						while (timeKillList_5Second.Count > 0 && (Time.time - (float)(timeKillList_5Second[0])) > 5f)
							timeKillList_5Second.RemoveAt(0);
						timeKillList_5Second.Add(Time.time);
						if (timeKillList_5Second.Count > config.maxTimeKill_5Second)
						{
							config.maxTimeKill_5Second = timeKillList_5Second.Count;
						}

						while (timeKillList_15Second.Count > 0 && (Time.time - (float)(timeKillList_15Second[0])) > 15f)
							timeKillList_15Second.RemoveAt(0);
						timeKillList_15Second.Add(Time.time);
						if (timeKillList_15Second.Count > config.maxTimeKill_15Second)
						{
							config.maxTimeKill_15Second = timeKillList_15Second.Count;
						}
						
						// Score always uses the raw table. Experience and coins are raw in endless
						// mode and scaled by the mission's factors otherwise.
						levelScore += enemyScorePrize[(int)enemy.type];
						if(config.endlessMode)
						{
							levelExp += enemyExperiencePrize[(int)enemy.type];
							levelCoins += enemyCoinsPrize[(int)enemy.type];
						}
						else
						{
							levelExp += enemyExperiencePrize[(int)enemy.type] * missionEnemyExpFactor[config.m_level];
							levelCoins += enemyCoinsPrize[(int)enemy.type] * missionEnemyCoinFactor[config.m_level];

						}
						
						// Only in endless mode or the training mission, killing one of these two
						// boss types repairs the player by an amount from config.
						if (config.endlessMode || config.isTrainingMission)
						{
							if (enemy.type == EnemyType.HE111)
							{
								player.Repair(config.boss1RepairHealthPoint);
							}
							else if (enemy.type == EnemyType.GO229)
							{
								player.Repair(config.boss2RepairHealthPoint);
							}
						}

						// Equality rather than >=, so the check fires once, on the kill that
						// reaches the target. The return skips the rest of the loop, since
						// MissionCompleted has already emptied the list.
						if(maxKilledEnemies > 0 && killedEnemies == maxKilledEnemies)
						{
							MissionCompleted();
							m_levelCompleted = true;
							return;
						}
						// The 3-second delay leaves the enemy's object in the scene briefly after
						// it leaves the list.
						Destroy(enemy.gameObject, 3);
					}
					else	//pass through
					{
						passThroughEnemies ++;
						Destroy(enemy.gameObject, 3);
					}
					enemyList.RemoveAt(i);
					
				}
				else if(IsBoss(enemy.type))
					bossNumber ++;
			}
			
			//current round clear, update state
			if(enemyList.Count == 0)
			{
				// Marks the moment the list became empty. Only the frame that removes the last
				// enemy sets it, because this runs only when the list was non-empty at the start
				// of the frame.
				activeEnemyClearedTime = Time.time;
			}
		}
		
		// Re-checked so that none of the rule checks, attacks or spawning below run once gameOver
		// is set.
		if(gameOver)
		{
			return;
		}
		
		//Check game status
		if(!config.endlessMode)
		{
			// Level 10 uses this: one enemy passing through fails the mission.
			if(killAllEnemies && passThroughEnemies > 0)
			{
				GameOver();
				m_levelCompleted = false;
				return;
			}
			
			// With 50 allowed spawns and 40 wanted kills, as in level 18, the 11th pass-through
			// fails the mission and the 40th kill wins it.
			if(maxGeneratedEnemies > 0 && wantedEnemyNumber > 0)
			{
				if(passThroughEnemies > (maxGeneratedEnemies - wantedEnemyNumber))
				{
					GameOver();
					m_levelCompleted = false;
					return;
				}
			
				if(killedEnemies >= wantedEnemyNumber)
				{
					MissionCompleted();
					m_levelCompleted = true;
					return;
				}
			}
			
			// The hovering mission completes once its 120 spawns are all out and none remain
			// alive.
			if(surviveWhenAllEnemiesDead && m_generatedEnemies >= maxGeneratedEnemies && enemyList.Count == 0)
			{
				MissionCompleted();
				m_levelCompleted = true;
				return;
			}

			// A mission with both a time limit and a kill target fails once time runs out before
			// the kills reach the target. Reaching the target earlier already won in the kill loop
			// above.
			if(maxLevelTime > 0 && maxKilledEnemies > 0)
			{
				if(Time.time - levelStartTime > maxLevelTime && killedEnemies < maxKilledEnemies)
				{
					GameOver();
					m_levelCompleted = false;
					return;
				}
			}
			else if(maxLevelTime > 0)
			{
				// With only a time limit, lasting that long wins. For example, with maxLevelTime
				// 300 the mission completes on the first frame more than 300 seconds after
				// levelStartTime.
				if(Time.time - levelStartTime > maxLevelTime)
				{
					MissionCompleted();
					m_levelCompleted = true;
					return;
				}
			}
		}

		//Start attacking player
		if(enemyList.Count > 0)
		{
			// Walks the list from the oldest enemy and calls StartAttacking until the attacking
			// count reaches the cap or equals the list size. Only calls that return true raise the
			// count.
			int curAttackingEnemies = AttackingEnemiesNumber();

			for(int i=0; i<(enemyList.Count); i++)
			{
				if(curAttackingEnemies < maxAttackingEnemies && enemyList.Count > curAttackingEnemies)
				{
					Enemy enemy = (Enemy)enemyList[i];
					if(enemy.StartAttacking())
						curAttackingEnemies ++;
				}
				else
				{
					break;
				}
			}
		}

		// Hovering mission only. Every 10 seconds, while more than 8 enemies are alive, one enemy
		// is ordered to attack, or two once past round 10. Each pick is random, so the same enemy
		// may be chosen twice.
		if(isFeiLeiHoveringMission && Time.time - lastFeiLeiAttackTime > 10.0f && enemyList.Count > 8)
		{
			int numEnemiesAttacking = 1;
			if(curEnemyRound > 10)
			{
				numEnemiesAttacking = 2;
			}
			for(int i=0; i<numEnemiesAttacking; i++)
			{
				// The pick is limited to the middle of the list. With 12 enemies the bounds are
				// min(5, 6) = 5 and min(20, 9) = 9, and Random.Range with ints excludes the upper
				// bound, so indices 5 to 8 can be chosen.
				int minAttackingEnemyIndex = Mathf.Min(5, enemyList.Count/2);
				int maxAttackingEnemyIndex = Mathf.Min(20, enemyList.Count*3/4);
				int newAttackingEnemiesIndex = UnityEngine.Random.Range(minAttackingEnemyIndex, maxAttackingEnemyIndex);
				Enemy enemy = (Enemy)enemyList[newAttackingEnemiesIndex];
				enemy.StartAttacking();
			}
			lastFeiLeiAttackTime = Time.time;
		}

		//Do collision Avoidance
		if(!disableCollisionDetect && enemyList.Count > 0)
		{
			// Offsets are summed over all pairs first and applied afterwards, so every pair is
			// tested against positions from before this frame's pushes.
			Vector3[] enemyMoveOffset = new Vector3[enemyList.Count];
			bool[] needAvoid = new bool[enemyList.Count];
			for(int i=0; i<enemyList.Count; i++)
			{
				Enemy ei = (Enemy)enemyList[i];
				Transform te = ei.transform;
				for(int j=i+1; j<enemyList.Count; j++)
				{
					Enemy ej = (Enemy)enemyList[j];
					Transform to = ej.transform;
					Vector3 dtp = te.position - to.position;
					// A per-axis box test rejects far pairs before the square root in magnitude is
					// computed.
					float rd = enemyCollisionAvoidDistanceFactor*(ei.radius + ej.radius);
					if(Mathf.Abs(dtp.x) > rd || Mathf.Abs(dtp.z) > rd || Mathf.Abs(dtp.y) > rd)
						continue;
					
					float magnitude = dtp.magnitude;
					if(magnitude < rd)
					{
						dtp.Normalize();
						if(magnitude < 0.001f)
							magnitude = 0.001f;
						needAvoid[i] = true;
						needAvoid[j] = true;
						// Each enemy moves away from the other. The push is deltaTime × speed
						// factor × its own speed, divided by the distance. With deltaTime 0.02,
						// factor 8, speed 50 and distance 10, that is 0.8 units this frame, and it
						// halves as the distance doubles.
						enemyMoveOffset[i] += (Time.deltaTime * enemyCollisionAvoidSpeedFactor * (ei.speed) * dtp/magnitude);
						enemyMoveOffset[j] -= (Time.deltaTime * enemyCollisionAvoidSpeedFactor * (ej.speed) * dtp/magnitude);
					}
				}
			}
			for(int i=0; i<enemyList.Count; i++)
			{
				if(needAvoid[i])
				{
					Enemy enemy = (Enemy)enemyList[i];
					// Offsets are world-space vectors, so they are applied in world space whatever
					// the enemy's rotation.
					enemy.transform.Translate(enemyMoveOffset[i],Space.World);
				}
			}
		}

		// Spawning ends for good once the total spawn cap or the round cap is reached. The cleanup
		// and checks above still run every frame.
		if(maxGeneratedEnemies > 0 && m_generatedEnemies >= maxGeneratedEnemies)
			return;
		
		if(maxEnemyRounds > 0 && curEnemyRound >= maxEnemyRounds)
			return;
		
		// Read before spawning, so the threshold uses the current entry. With maxEnemiesAllowed 12
		// and m_maxEnemies 5, spawning pauses at 12 + 1 - 2 = 11 live enemies. With 1 and 1, as in
		// training, the limit is 2.
		EnemyRoundDef curRoundDef = (EnemyRoundDef)levelDef[curEnemyRoundDefIndex];
		if(enemyList.Count >= maxEnemiesAllowed + 1 - curRoundDef.m_maxEnemies/2)
			return;

		//generate new round of enemy
		//don't wait for game active enemies cleared, generate new one according to round definition
		if((activeEnemyClearedTime > 0 && enemyList.Count == 0 && Time.time-activeEnemyClearedTime > curRoundDef.m_timeFromPrevAllClear) || 
		   Time.time-lastEnemyEmergeTime >= nextEnemyEmergeTime)
		{
			// Reached when the list emptied earlier and the current entry's m_timeFromPrevAllClear
			// has passed since, or when the normal delay since the last spawn is up. The time is
			// stamped after either generator runs, even if GenerateEnemies returned early.
			if(isFeiLeiHoveringMission)
			{
				GenerateFeiLei2(curRoundDef);
			}
			else
			{
				GenerateEnemies(curRoundDef);
			}
			lastEnemyEmergeTime = Time.time;
		}
	}
	
	/// <summary>
	/// Spawns one round, or one follow-up wave of a group-2 sequence. It draws the types, bearings,
	/// heights and attack delays, instantiates the enemies and sets the delay until the next call.
	/// Group 1 spreads single enemies around the circle; group 3 does the same but delays all their
	/// attacks and halves the next wait. Group 2 sends one type in small waves from nearly one
	/// direction.
	/// </summary>
	private void GenerateEnemies(EnemyRoundDef curRoundDef)
	{
		int groupType = 0;
		// A round entry with no enemy types spawns nothing and leaves the round unchanged. Update
		// still restamps the time, so the same entry is tried again after the old delay.
		if(curRoundDef.m_enemyDef.Length <= 0)
			return;
		// Random.Range with ints excludes its upper bound, hence the +1. For min 2 and max 5, the
		// result is 2 to 5.
		int generateNum = UnityEngine.Random.Range(curRoundDef.m_minEnemies, curRoundDef.m_maxEnemies+1);
		// A new round starts only when no group-2 follow-up waves remain; otherwise this call is
		// the next wave of that sequence.
		if(groupType2_EnemyRound <= 0)
		{
			switch(curRoundDef.m_groupType)
			{
			case EnemyGroupType.Random:
				// Random.Range(1, 4) on ints gives 1, 2 or 3, choosing group 1, 2 or 3 with equal
				// odds.
				groupType = UnityEngine.Random.Range(1,4);
				break;
			case EnemyGroupType.Group1:
				groupType = 1;
				break;
			case EnemyGroupType.Group2:
				groupType = 2;
				break;
			case EnemyGroupType.Group3:
				groupType = 3;
				break;
			default:
				break;
			}
			
			// Space-skybox scenes never use group 2; it falls back to group 1.
			if(config.CurrentSceneUseSpaceSkybox() && groupType == 2)
				groupType = 1;
			
			// The weighted roll picks one type for the whole sequence. The sequence's wave count,
			// enemies per wave (1 or 2), angle spread and height are fixed here, and this first
			// wave spawns only groupType2_EnemyNumber enemies.
			if(groupType == 2) //single enemy group, one kind of enemy aproaching from the same direction
			{
				float randomPosition = UnityEngine.Random.Range(0.0f,100.0f);
				float accumulateP = 0.0f;
				bool setEnemyDef = false;
				for(int i=0; i<curRoundDef.m_enemyDef.Length; i++)
				{
					// Weights are added in order until the sum reaches a roll from 0 to 100. With
					// weights 50 and 50, a roll of 63 passes the first sum (50) and picks the
					// second type at 100.
					accumulateP += curRoundDef.m_enemyDef[i].m_probability;
					if(accumulateP >= randomPosition)
					{
						generateEnemyType = curRoundDef.m_enemyDef[i].m_type;
						if(IsBoss(generateEnemyType))
						{
							// Bosses are never used for a group-2 sequence. The enum value just
							// before the boss type is used instead.
							generateEnemyType = generateEnemyType - 1;
						}
						setEnemyDef = true;
						break;
					}
				}
				// If the weights sum to less than the roll, for example 99 in total with a roll of
				// 99.5, the last listed type is used.
				if(!setEnemyDef)
				{
					generateEnemyType = curRoundDef.m_enemyDef[curRoundDef.m_enemyDef.Length-1].m_type;
					if(IsBoss(generateEnemyType))
					{
						generateEnemyType = generateEnemyType - 1;
					}
				}
				
				// Counts the waves still to come after this one, before this call's own decrement.
				// With generateNum 4 it is set to 3, and this call leaves 2, so the sequence is 3
				// waves in all; a generateNum of 1 or 2 gives a single wave.
				groupType2_EnemyRound = Mathf.Max(1,generateNum-1);
				groupType2_EnemyNumber = UnityEngine.Random.Range(1,3);
				// The int overload gives 10 to 29 degrees. Each wave then widens the offset by 5
				// for its first enemy.
				groupType2_AngleOffset = UnityEngine.Random.Range(10, 30); //generateEmergeAngle-groupType2_AngleOffset, generateEmergeAngle+groupType2_AngleOffset
				generateEmergeHeight = enemyEmergeHeight + UnityEngine.Random.Range(-enemyEmergeHeightVariation, 0);
				generateNum = groupType2_EnemyNumber;
			}
			
			// A fresh bearing for the round, from 0 to 359 degrees. Group 2 spawns on both sides
			// of it, and other groups step on from it for each enemy.
			generateEmergeAngle = UnityEngine.Random.Range(0,360);

			curEnemyRound ++;
			Debug.Log("Round = " + curEnemyRound);

			// Moves to the next entry once the round after this one reaches that entry's m_round.
			// With entries at rounds 1, 2, 3 and 5, the index moves after rounds 1 and 2, stays
			// through round 3, and moves after round 4, so round 5 uses the fourth entry.
			if(curEnemyRoundDefIndex < levelDef.Count-1 && curEnemyRound+1 >= ((EnemyRoundDef)levelDef[curEnemyRoundDefIndex+1]).m_round)
			{	
				curEnemyRoundDefIndex ++;
			}
		}
		else
		{
			// A follow-up wave keeps the type, bearing and offset stored when the sequence began.
			// The round counter does not advance.
			groupType = 2;
			generateNum = groupType2_EnemyNumber;
		}

		// Counted once before the loop, then raised for each new enemy that attacks at once, so
		// enemies spawned in this call count toward the cap.
		int curAttackingEnemies = AttackingEnemiesNumber();

		for(int i=0; i<generateNum; i++)
		{
			float attackStartTime = 0;
			float enemyEmergeAngle;

			float enemyEmergeHeightValue;
			if(groupType != 2)
			{
				// Outside group 2, each enemy rolls its own type from the entry's weights.
				float randomPosition = UnityEngine.Random.Range(0.0f,100.0f);
				float accumulateP = 0.0f;
				bool setEnemyDef = false;
				for(int j=0; j<curRoundDef.m_enemyDef.Length; j++)
				{
					accumulateP += curRoundDef.m_enemyDef[j].m_probability;
					if(accumulateP >= randomPosition)
					{
						generateEnemyType = curRoundDef.m_enemyDef[j].m_type;
						setEnemyDef = true;
						break;
					}
				}
				if(!setEnemyDef)
				{
					generateEnemyType = curRoundDef.m_enemyDef[curRoundDef.m_enemyDef.Length-1].m_type;
				}
				// In endless mode a boss roll is turned into the type just before it if a boss is
				// already alive or one spawned less than 40 seconds ago. Otherwise it is kept and
				// both limits are updated at once, so a second boss in the same round is refused.
				if (config.endlessMode && IsBoss(generateEnemyType))
				{
					if(bossNumber >= maxBossEnemies || (Time.time - lastBossGeneratedTime < 40))
					{
						generateEnemyType = generateEnemyType - 1;
					}
					else
					{
						bossNumber ++;
						lastBossGeneratedTime = Time.time;
					}
				}

				// Group-3 enemies, and any enemy beyond the attack cap, get a start delay of 15 to
				// 40 seconds. The others start at once and are counted.
				if(groupType == 3 || curAttackingEnemies >= maxAttackingEnemies)
				{
					attackStartTime = UnityEngine.Random.Range(15.0f, 40.0f);
				}
				else
				{
					curAttackingEnemies ++;
				}

				// These two boss types use a bearing between -45 and 44 degrees and do not step
				// the shared bearing.
				if(generateEnemyType == EnemyType.UFO_03 || generateEnemyType == EnemyType.UFO_05)
				{
					enemyEmergeAngle = UnityEngine.Random.Range(-45, 45);
				}
				else
				{
					// Other enemies step the shared bearing by 20 to 45 degrees, so enemies in one
					// round come from spread-out directions.
					generateEmergeAngle += UnityEngine.Random.Range(20.0f,45.0f);
					enemyEmergeAngle = generateEmergeAngle;
				}
				enemyEmergeHeightValue = enemyEmergeHeight + UnityEngine.Random.Range(-enemyEmergeHeightVariation, enemyEmergeHeightVariation);
			}
			else //type2
			{
				// The first enemy of each wave goes on one side of the bearing at the widened
				// offset, and raises the sequence height by one eighth of the height variation. A
				// second enemy goes on the other side at the same offset.
				if(i == 0)
				{
					groupType2_AngleOffset += 5;
					enemyEmergeAngle = generateEmergeAngle - groupType2_AngleOffset;
					generateEmergeHeight += (enemyEmergeHeightVariation/8);
				}
				else
				{
					enemyEmergeAngle = generateEmergeAngle + groupType2_AngleOffset;
				}

				// Group-2 enemies get two more immediate attack slots than the cap before their
				// attacks are delayed.
				if(curAttackingEnemies >= maxAttackingEnemies + 2) //Group2 is very hard to be avoided
				{
					attackStartTime = UnityEngine.Random.Range(15.0f, 40.0f);
				}
				else
				{
					curAttackingEnemies ++;
				}

				enemyEmergeHeightValue = generateEmergeHeight;
			}
			
			// Each type's spawn distance comes from config, indexed by the type's numeric value.
			float emergeDistance = config.enemyEmergeDistance[(int)generateEnemyType];
			
			// Angle 0 puts the enemy on the +x axis; at 90 degrees the sine is negated, putting it
			// on -z. With a distance of 1000 and an angle of 90, the enemy appears at about (0,
			// height, -1000).
			Vector3 emergePosition = new Vector3(emergeDistance*Mathf.Cos(enemyEmergeAngle*Mathf.Deg2Rad), enemyEmergeHeightValue, 
		                                      	 emergeDistance*Mathf.Sin(-enemyEmergeAngle*Mathf.Deg2Rad));
			
			GameObject enemyObj;
			if(darkSkyboxType)
			{
				enemyObj = (GameObject)Instantiate(darkEnemys[(int)generateEnemyType], emergePosition, transform.rotation);
			}
			else
			{
				enemyObj = (GameObject)Instantiate(enemys[(int)generateEnemyType], emergePosition, transform.rotation);
			}
			
			// The enemy script may sit on a child object, so the search includes children. Init
			// receives this manager, the player and the attack delay before the enemy is listed.
			Enemy newEnemy = enemyObj.GetComponentInChildren<Enemy>();
			newEnemy.Init(this, player, attackStartTime, null);
			enemyList.Add(newEnemy);

			// A level flag overrides the mode of each new enemy right after Init.
			if(allEnemyPassThrough)
			{
				newEnemy.enemymode = EnemyMode.PassThrough;
			}
			else if(allEnemyNormal)
			{
				newEnemy.enemymode = EnemyMode.Normal;
			}
			
			m_generatedEnemies ++;
			// The return skips setting the next delay. Update will not spawn again anyway, because
			// the total cap is now reached.
			if(maxGeneratedEnemies > 0 && m_generatedEnemies >= maxGeneratedEnemies)
				return;
		}
		
		//Set next generation time
		if(groupType2_EnemyRound > 0)
		{
			// A follow-up wave is due 2 seconds later while waves remain.
			groupType2_EnemyRound --;
			nextEnemyEmergeTime = 2.0f;
		}
		// When no waves remain, including right after the last wave, the delay is drawn from the
		// current entry's range. Because the index may have just advanced, that is the next
		// round's entry.
		if(groupType2_EnemyRound == 0)
		{
			nextEnemyEmergeTime = UnityEngine.Random.Range(((EnemyRoundDef)levelDef[curEnemyRoundDefIndex]).m_timeFromPrevEmergeMin,
		                                               ((EnemyRoundDef)levelDef[curEnemyRoundDefIndex]).m_timeFromPrevEmergeMax);

			if(groupType == 3)
			{
				// After a group-3 round the next round comes sooner: a drawn delay of 8 becomes 4.
				nextEnemyEmergeTime *= enemyEmergeTimeRatioAfterGroup3;
			}
		}
	}
	
	/// <summary>
	/// Places all m_maxEnemies hovering enemies of one round in a straight line and sets their
	/// hover style. It then advances the round, and the round-list index, the same way
	/// GenerateEnemies does, and draws the next delay.
	/// </summary>
	private void GenerateFeiLei2(EnemyRoundDef curRoundDef)
	{
		float hoveringHeight = -1500;
		float feilei_y = 1600;
		float feilei_z = 200;

		int feiLeiCount = curRoundDef.m_maxEnemies;
		// Half the line's length, so the line is centred on z = 0. With 6 enemies spaced 200
		// apart, it is 500 and they sit at z = -500, -300, -100, 100, 300, 500.
		float tRadius = (feiLeiCount-1)*feilei_z/2;
		
		// An entry with m_minEnemies equal to 1 gives static hoverers. Any other value gives
		// horizontal hoverers with a shift speed of 60.
		if(curRoundDef.m_minEnemies == 1)
		{
			for(int enemyIdx = 0; enemyIdx<feiLeiCount; enemyIdx++)
			{
				Vector3 emergePosition = new Vector3(hoveringHeight, feilei_y, -tRadius + feilei_z*enemyIdx);
				GameObject enemyObj = (GameObject)Instantiate(enemys[(int)EnemyType.FeiLei], emergePosition, transform.rotation);
				Enemy newEnemy = enemyObj.GetComponentInChildren<Enemy>();
				newEnemy.Init(this, player, 0, null);

				// The FeiLei prefab's enemy component must be a UFOFeiLei; otherwise this cast
				// throws.
				UFOFeiLei feiLei = (UFOFeiLei)newEnemy;
				feiLei.hovering = true;
				feiLei.hoveringType = HoveringType.Static;
				feiLei.focusTime = 0;
				enemyList.Add(newEnemy);

				// Counted per enemy but checked against maxGeneratedEnemies only in Update, so a
				// whole line spawns even if it passes the cap.
				m_generatedEnemies ++;
			}
		}
		else//horizontal
		{
			float hoveringShiftSpeed = 60;
			for(int enemyIdx = 0; enemyIdx<feiLeiCount; enemyIdx++)
			{
				Vector3 emergePosition = new Vector3(hoveringHeight, feilei_y, -tRadius + feilei_z*enemyIdx);
				GameObject enemyObj = (GameObject)Instantiate(enemys[(int)EnemyType.FeiLei], emergePosition, transform.rotation);
				Enemy newEnemy = enemyObj.GetComponentInChildren<Enemy>();
				newEnemy.Init(this, player, 0, null);
				
				UFOFeiLei feiLei = (UFOFeiLei)newEnemy;
				feiLei.hovering = true;
				feiLei.hoveringType = HoveringType.Horizontal;
				feiLei.focusTime = 0;
				feiLei.hoveringShiftSpeed = hoveringShiftSpeed;
				enemyList.Add(newEnemy);
				
				m_generatedEnemies ++;
			}
		}

		// Advances the round and then the index before drawing the delay. In level 17, round 10
		// moves the index to the round-11 entry, so the wait before round 11 is that entry's 20
		// seconds; round 11 then moves to the last entry, giving 6 seconds.
		curEnemyRound ++;
		
		Debug.Log("Round = " + curEnemyRound);
		
		if(curEnemyRoundDefIndex < levelDef.Count-1 && curEnemyRound+1 >= ((EnemyRoundDef)levelDef[curEnemyRoundDefIndex+1]).m_round)
		{	
			curEnemyRoundDefIndex ++;
		}
		nextEnemyEmergeTime = UnityEngine.Random.Range(((EnemyRoundDef)levelDef[curEnemyRoundDefIndex]).m_timeFromPrevEmergeMin,
		                                               ((EnemyRoundDef)levelDef[curEnemyRoundDefIndex]).m_timeFromPrevEmergeMax);
	}

	private void GenerateFeiLei(EnemyRoundDef curRoundDef)
	{
		float hoveringHeight = -2500;
		float feilei_radius = 300;
		int s_type = UnityEngine.Random.Range(0,4);
		if(s_type == 0)
		{
			float base_y = UnityEngine.Random.Range(-350.0f, -250.0f);
			float base_z = UnityEngine.Random.Range(-1000.0f, -800.0f);
			
			for(int i=0; i<6; i++)
			{
				for(int j=0; j<6; j++)
				{
					Vector3 emergePosition = new Vector3(hoveringHeight, base_y+feilei_radius*i, base_z+feilei_radius*j);
					
					GameObject enemyObj = (GameObject)Instantiate(enemys[(int)EnemyType.FeiLei], emergePosition, transform.rotation);
					
					Enemy newEnemy = enemyObj.GetComponentInChildren<Enemy>();
					
					newEnemy.Init(this, player, 0, null);

					UFOFeiLei feiLei = (UFOFeiLei)newEnemy;
					feiLei.hovering = true;
					feiLei.hoveringType = HoveringType.Static;
					enemyList.Add(newEnemy);
					
				}
			}
		}
		else if(s_type == 1)
		{
			float base_y = UnityEngine.Random.Range(-350.0f, -250.0f);
			float hoveringShiftSpeed = UnityEngine.Random.Range(feiLeiHoveringShiftSpeedMin, feiLeiHoveringShiftSpeedMax);

			for(int i=0; i<6; i++)
			{
				Vector3 emergePosition = new Vector3(hoveringHeight, base_y+feilei_radius*i, 0);
				
				GameObject enemyObj = (GameObject)Instantiate(enemys[(int)EnemyType.FeiLei], emergePosition, transform.rotation);
				
				Enemy newEnemy = enemyObj.GetComponentInChildren<Enemy>();
				
				newEnemy.Init(this, player, 0, null);
				
				UFOFeiLei feiLei = (UFOFeiLei)newEnemy;
				feiLei.hovering = true;
				feiLei.hoveringType = HoveringType.Horizontal;
				feiLei.focusTime = i*1f;
				feiLei.hoveringShiftSpeed = hoveringShiftSpeed;
				enemyList.Add(newEnemy);
				
			}
		}
		else if(s_type == 2)
		{
			float base_z = UnityEngine.Random.Range(-1550.0f, -1450.0f);
			float hoveringShiftSpeed = UnityEngine.Random.Range(feiLeiHoveringShiftSpeedMin, feiLeiHoveringShiftSpeedMax);

			for(int i=0; i<10; i++)
			{
				Vector3 emergePosition = new Vector3(hoveringHeight, 0, base_z+i*feilei_radius);
				
				GameObject enemyObj = (GameObject)Instantiate(enemys[(int)EnemyType.FeiLei], emergePosition, transform.rotation);
				
				Enemy newEnemy = enemyObj.GetComponentInChildren<Enemy>();
				
				newEnemy.Init(this, player, 0, null);
				
				UFOFeiLei feiLei = (UFOFeiLei)newEnemy;
				feiLei.hovering = true;
				feiLei.hoveringType = HoveringType.Vertical;
				feiLei.focusTime = i*1f;
				feiLei.hoveringShiftSpeed = hoveringShiftSpeed;
				enemyList.Add(newEnemy);
			}
		}
		else
		{
			float hoveringShiftSpeed = UnityEngine.Random.Range(feiLeiHoveringShiftSpeedMin, feiLeiHoveringShiftSpeedMax);

			for(int i=0; i<10; i++)
			{
				Vector3 emergePosition = new Vector3(hoveringHeight, 150, 0);
				
				GameObject enemyObj = (GameObject)Instantiate(enemys[(int)EnemyType.FeiLei], emergePosition, transform.rotation);
				
				Enemy newEnemy = enemyObj.GetComponentInChildren<Enemy>();
				
				newEnemy.Init(this, player, 0, null);
				
				UFOFeiLei feiLei = (UFOFeiLei)newEnemy;
				feiLei.hovering = true;
				feiLei.hoveringType = HoveringType.Central;
				feiLei.focusTime = i*0.5f;
				feiLei.hoveringShiftSpeed = hoveringShiftSpeed;
				enemyList.Add(newEnemy);
			}
		}

		curEnemyRound ++;
		Debug.Log("Round = " + curEnemyRound);
		
		nextEnemyEmergeTime = UnityEngine.Random.Range(((EnemyRoundDef)levelDef[curEnemyRoundDefIndex]).m_timeFromPrevEmergeMin,
		                                               ((EnemyRoundDef)levelDef[curEnemyRoundDefIndex]).m_timeFromPrevEmergeMax);
	}

	/// <summary>
	/// These four types count as bosses for the endless boss limit, the per-frame boss count and
	/// group-2 downgrading.
	/// </summary>
	public bool IsBoss(EnemyType type)
	{
		return (type==EnemyType.HE111 || type==EnemyType.GO229 
		                     || type==EnemyType.UFO_03 || type==EnemyType.UFO_05);
	}
	
	/// <summary>
	/// Linear count of enemies with attackStarted set. Update and GenerateEnemies call it at most
	/// once each per frame and track changes locally after that.
	/// </summary>
	private int AttackingEnemiesNumber()
	{
		int length = 0;
		for(int i=0; i<enemyList.Count; i++)
		{
			Enemy enemy = (Enemy)enemyList[i];
			if(enemy.attackStarted)
				length ++;
		}
		return length;
	}
	
	/// <summary>
	/// True when the oldest live enemy projects near the centre of the main camera's view.
	/// </summary>
	public bool FirstEnemyAimed()
	{
		if(enemyList.Count > 0)
		{
			Enemy enemy = (Enemy)enemyList[0];
			Vector3 enemyViewPortPos = Camera.main.WorldToViewportPoint(enemy.transform.position);
			float distSq = (enemyViewPortPos.x-0.5f)*(enemyViewPortPos.x-0.5f)
				+(enemyViewPortPos.y-0.5f)*(enemyViewPortPos.y-0.5f);
			// Viewport x and y run from 0 to 1 across the screen, so a squared distance under 0.01
			// means within 0.1 of the centre. For example, a point at (0.55, 0.58) gives 0.0025 +
			// 0.0064 = 0.0089, which passes.
			if(distSq < 0.01f)
			{
				return true;
			}
		}
		return false;
	}
	
	//--------------level def--------------
	private void levelDef_Endless()
	{
		// Standard endless waves. Fighters come first, then more types and bosses are mixed in as
		// rounds pass. The last entry applies from round 55 on, so rounds beyond it keep that mix
		// forever.
		maxEnemiesAllowed = 13;
		maxAttackingEnemies = 7;
		enemyEmergeTimeRatioAfterGroup3 = 0.5f;

		int adder = 0;
		// Replaces the default multiplier array. adder is 0, so the delays below are used exactly
		// as written.
		enemyHealthMultiple = new float[] {1, 1, 1, 0.6f, 1, 1, 1, 0.5f};
		missileDamageFactor = 1;
		
		// The rounds are singles at first, then Random groups once the fourth entry applies. Each
		// entry's weights add up to 100.
		levelDef.Add(new EnemyRoundDef(1, 0, 14.0f+adder, 18.0f+adder, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 12.0f+adder, 18.0f+adder, 1, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 11.0f+adder, 17.0f+adder, 2, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));		                            
		levelDef.Add(new EnemyRoundDef(4, 0, 10.0f+adder, 16.0f+adder, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 9.0f+adder, 15.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(6, 0, 8.0f+adder, 14.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 50), new EnemyDef(EnemyType.ME110, 50)));
		levelDef.Add(new EnemyRoundDef(8, 0, 6.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 50), new EnemyDef(EnemyType.ME110, 50)));
		levelDef.Add(new EnemyRoundDef(11, 0, 8.0f+adder, 13.0f+adder, 2, 5, EnemyGroupType.Random,
		                               new EnemyDef(EnemyType.BF109, 33), new EnemyDef(EnemyType.ME110, 33), new EnemyDef(EnemyType.P10031, 34)));
		// Weights 33 + 33 + 24 + 10 make 100, so about one roll in ten draws HE111. The boss limit
		// in GenerateEnemies can still downgrade it, and group-2 rounds always do.
		levelDef.Add(new EnemyRoundDef(13, 0, 6.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 33), new EnemyDef(EnemyType.ME110, 33),
		                               new EnemyDef(EnemyType.P10031, 24), new EnemyDef(EnemyType.HE111, 10)));
		levelDef.Add(new EnemyRoundDef(16, 0, 8.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 30), new EnemyDef(EnemyType.ME110, 32),
		                               new EnemyDef(EnemyType.P10031, 35), new EnemyDef(EnemyType.HE111, 3)));
		levelDef.Add(new EnemyRoundDef(18, 0, 6.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 30), new EnemyDef(EnemyType.ME110, 32),
		                               new EnemyDef(EnemyType.P10031, 35), new EnemyDef(EnemyType.HE111, 3)));
		levelDef.Add(new EnemyRoundDef(21, 0, 8.0f+adder, 12.0f+adder, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10), new EnemyDef(EnemyType.ME110, 27), new EnemyDef(EnemyType.P10031, 27), new EnemyDef(EnemyType.HE111, 6),
		                               new EnemyDef(EnemyType.TA183, 30)));
		levelDef.Add(new EnemyRoundDef(23, 0, 6.0f+adder, 12.0f+adder, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10), new EnemyDef(EnemyType.ME110, 27), new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.HE111, 3),
		                               new EnemyDef(EnemyType.TA183, 30)));
		levelDef.Add(new EnemyRoundDef(30, 0, 7.0f+adder, 11.0f+adder, 2, 6, EnemyGroupType.Random,
		                               new EnemyDef(EnemyType.BF109, 5), new EnemyDef(EnemyType.ME110, 10), new EnemyDef(EnemyType.P10031, 22), new EnemyDef(EnemyType.HE111, 3),
		                               new EnemyDef(EnemyType.TA183, 30), new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(36, 0, 7.0f+adder, 11.0f+adder, 2, 6, EnemyGroupType.Random,
		                               new EnemyDef(EnemyType.BF109, 5), new EnemyDef(EnemyType.ME110, 5), new EnemyDef(EnemyType.P10031, 3), new EnemyDef(EnemyType.HE111, 3),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 25),
		                               new EnemyDef(EnemyType.ME262, 28), new EnemyDef(EnemyType.GO229, 7)));
		levelDef.Add(new EnemyRoundDef(42, 0, 7.0f+adder, 11.0f+adder, 2, 6, EnemyGroupType.Random,
		                               new EnemyDef(EnemyType.BF109, 5), new EnemyDef(EnemyType.ME110, 5), new EnemyDef(EnemyType.P10031, 4), new EnemyDef(EnemyType.HE111, 2),
		                               new EnemyDef(EnemyType.TA183, 22), new EnemyDef(EnemyType.HuoXiYi, 26),
		                               new EnemyDef(EnemyType.ME262, 30), new EnemyDef(EnemyType.GO229, 3)));
		levelDef.Add(new EnemyRoundDef(48, 0, 7.0f+adder, 11.0f+adder, 3, 6, EnemyGroupType.Random,
		                               new EnemyDef(EnemyType.BF109, 2), new EnemyDef(EnemyType.ME110, 2), new EnemyDef(EnemyType.P10031, 1), new EnemyDef(EnemyType.HE111, 2),
		                               new EnemyDef(EnemyType.TA183, 27), new EnemyDef(EnemyType.HuoXiYi, 30),
		                               new EnemyDef(EnemyType.ME262, 30), new EnemyDef(EnemyType.GO229, 6)));
		levelDef.Add(new EnemyRoundDef(54, 0, 9.0f+adder, 15.0f+adder, 3, 6, EnemyGroupType.Random,
		                               new EnemyDef(EnemyType.BF109, 2), new EnemyDef(EnemyType.ME110, 2), new EnemyDef(EnemyType.P10031, 1), new EnemyDef(EnemyType.HE111, 2),
		                               new EnemyDef(EnemyType.TA183, 26), new EnemyDef(EnemyType.HuoXiYi, 30),
		                               new EnemyDef(EnemyType.ME262, 30), new EnemyDef(EnemyType.GO229, 7)));
		levelDef.Add(new EnemyRoundDef(55, 0, 6.0f+adder, 10.0f+adder, 3, 6, EnemyGroupType.Random,
		                               new EnemyDef(EnemyType.BF109, 2), new EnemyDef(EnemyType.ME110, 2), new EnemyDef(EnemyType.P10031, 1), new EnemyDef(EnemyType.HE111, 2),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 30),
		                               new EnemyDef(EnemyType.ME262, 30), new EnemyDef(EnemyType.GO229, 8)));
	}
	
	/// <summary>
	/// Space endless waves, with fewer live and attacking enemies. GenerateEnemies never uses group
	/// 2 in space scenes. Entries with only UFO_03 are lone boss rounds.
	/// </summary>
	private void levelDef_EndlessSpace()
	{
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 4;
		
		int adder = 0;

		// Set to 4 here, compared with 1 in standard endless.
		missileDamageFactor = 4;

		levelDef.Add(new EnemyRoundDef(1, 0, 10.0f+adder, 15.0f+adder, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 10.0f+adder, 15.0f+adder, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 8.0f+adder, 12.0f+adder, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 7.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 6.0f+adder, 12.0f+adder, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 50),new EnemyDef(EnemyType.UFO_02, 50)));
		levelDef.Add(new EnemyRoundDef(8, 0, 5.0f+adder, 10.0f+adder, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 30),new EnemyDef(EnemyType.UFO_02, 70)));
		// A single-boss round. Outside group 2 the boss roll is kept unless the endless boss limit
		// applies, in which case the type just before UFO_03 spawns instead.
		levelDef.Add(new EnemyRoundDef(13, 0, 6.0f+adder, 12.0f+adder, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_03, 100)));
		levelDef.Add(new EnemyRoundDef(14, 0, 8.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 50),new EnemyDef(EnemyType.UFO_02, 50)));
		levelDef.Add(new EnemyRoundDef(15, 0, 6.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 50),new EnemyDef(EnemyType.UFO_02, 50)));
		levelDef.Add(new EnemyRoundDef(20, 0, 8.0f+adder, 12.0f+adder, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_03, 100)));
		levelDef.Add(new EnemyRoundDef(21, 0, 8.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 50),new EnemyDef(EnemyType.UFO_02, 50)));
		levelDef.Add(new EnemyRoundDef(22, 0, 6.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 50),new EnemyDef(EnemyType.UFO_02, 50)));
		levelDef.Add(new EnemyRoundDef(26, 0, 8.0f+adder, 12.0f+adder, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_03, 100)));
		levelDef.Add(new EnemyRoundDef(27, 0, 6.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 40),new EnemyDef(EnemyType.UFO_02, 60)));
		levelDef.Add(new EnemyRoundDef(30, 0, 8.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 40),new EnemyDef(EnemyType.UFO_02, 45),
		                               new EnemyDef(EnemyType.UFO_03, 5),  new EnemyDef(EnemyType.UFO_05, 10)));
		levelDef.Add(new EnemyRoundDef(37, 0, 6.0f+adder, 12.0f+adder, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.UFO_01, 40),new EnemyDef(EnemyType.UFO_02, 45),
		                               new EnemyDef(EnemyType.UFO_03, 5),  new EnemyDef(EnemyType.UFO_05, 10)));
	}
	
	private void levelDef_Training()
	{
		// Training mission. Four kills complete it, and the list gives one enemy per round: three
		// of type BF109, then an HE111, which repairs the player when killed.
		maxEnemiesAllowed = 1;
		maxAttackingEnemies = 1;
		maxKilledEnemies = 4;
		playerInitHealth = 1000;

		// With 60000 in the delay range, the timed path practically never fires. New rounds come
		// through the all-clear path once the previous enemy is gone.
		levelDef.Add(new EnemyRoundDef(1, 0, 60000, 60000, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 2, 60000, 60000, 1, 1, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 2, 60000, 60000, 1, 1, EnemyGroupType.Group1,
                    				   new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 2, 60000, 60000, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.HE111, 100)));
	}
	
	private void levelDef_1()
	{
		// Mission 1: only BF109, with group-2 rounds at 8 and 12. 40 kills complete it.
		maxEnemiesAllowed = 9;
		maxAttackingEnemies = 5;
		maxKilledEnemies = 40;

		levelDef.Add(new EnemyRoundDef(1, 0, 10, 15, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 10, 15, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 8, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 6, 10, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(8, 0, 5, 10, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(9, 0, 5, 10, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(12, 0, 5, 10, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(13, 0, 5, 10, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
	}
	
	private void levelDef_2()
	{
		maxEnemiesAllowed = 10;
		// Mission 2: with no attack slots, Update never starts attacks and every spawned enemy
		// gets a 15–40 second delay. It fails after 300 seconds unless 50 kills come first, and
		// the repair tool is disabled.
		maxAttackingEnemies = 0;
		maxLevelTime = 300;
		maxKilledEnemies = 50;
		
		repairToolDisabled = true;
		missileDisabled = false;
		
		levelDef.Add(new EnemyRoundDef(1, 0, 5, 10, 4, 8, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 5, 10, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 70), new EnemyDef(EnemyType.ME110, 30)));
		levelDef.Add(new EnemyRoundDef(9, 0, 5, 10, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 60), new EnemyDef(EnemyType.ME110, 20),
                                       new EnemyDef(EnemyType.P10031, 20)));
		
	}
	
	private void levelDef_3()
	{
		// Mission 3: only ME110, at most 40 spawns, and 40 kills complete it.
		maxEnemiesAllowed = 8;
		maxAttackingEnemies = 4;
		maxGeneratedEnemies = 40;
		maxKilledEnemies = 40;

		levelDef.Add(new EnemyRoundDef(1, 0, 10, 15, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.ME110, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 10, 15, 1, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.ME110, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 10, 15, 1, 3, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.ME110, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 7, 11, 1, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.ME110, 100)));
		levelDef.Add(new EnemyRoundDef(7, 0, 6, 12, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.ME110, 100)));
		levelDef.Add(new EnemyRoundDef(10, 0, 6, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.ME110, 100)));
	}
	
	private void levelDef_4()
	{
		// Mission 4: BF109, later mixed with ME110, over all three group types. 60 kills complete
		// it.
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 5;
		maxKilledEnemies = 60;

		levelDef.Add(new EnemyRoundDef(1, 0, 10, 15, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 10, 15, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 8, 12, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 8, 12, 2, 4, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 6, 12, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(6, 0, 6, 12, 2, 4, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(7, 0, 6, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(9, 0, 5, 10, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 50),
                                       new EnemyDef(EnemyType.ME110, 50)));
		levelDef.Add(new EnemyRoundDef(12, 0, 5, 10, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 40),
                                       new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(13, 0, 5, 10, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 40),
                                       new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(14, 0, 5, 10, 2, 5, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.BF109, 40),
                                       new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(15, 0, 9, 15, 2, 4, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 40),
                                       new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(16, 0, 5, 9, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 40),
                                       new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(17, 0, 5, 9, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 30),
                                       new EnemyDef(EnemyType.ME110, 70)));
	}
	
	private void levelDef_5()
	{
		// Mission 5: only P10031, at most 50 spawns, and 50 kills complete it.
		maxEnemiesAllowed = 8;
		maxAttackingEnemies = 4;
		maxGeneratedEnemies = 50;
		maxKilledEnemies = 50;

		levelDef.Add(new EnemyRoundDef(1, 0, 12, 18, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.P10031, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 12, 18, 1, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.P10031, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 10, 15, 1, 3, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.P10031, 100)));
		levelDef.Add(new EnemyRoundDef(8, 0, 8, 12, 1, 3, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.P10031, 100)));
		levelDef.Add(new EnemyRoundDef(12, 0, 7, 11, 1, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.P10031, 100)));
		levelDef.Add(new EnemyRoundDef(16, 0, 6, 10, 1, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.P10031, 100)));
	}
	
	private void levelDef_6()
	{
		// Mission 6: BF109 only, with up to 9 attackers at once and enemy health bars hidden. 80
		// kills complete it.
		maxEnemiesAllowed = 11;
		maxAttackingEnemies = 9;
		maxKilledEnemies = 80;

		hideEnemyHealthBar = true;
		
		levelDef.Add(new EnemyRoundDef(1, 0, 12, 15, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 10, 15, 1, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 10, 15, 2, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 9, 13, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(8, 0, 8, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(12, 0, 7, 11, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(16, 0, 6, 10, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(20, 0, 4, 8, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
	}
	
	private void levelDef_7()
	{
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 5;
		
		// Written directly on player; Start calls player.RestartLevel after this definition runs.
		player.maxBumpRotatePeriod = 3.0f;
		player.maxBumpAngular = 6.0f;
		
		maxKilledEnemies = 60;
		maxGeneratedEnemies = 60;

		levelDef.Add(new EnemyRoundDef(1, 0, 8, 12, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 8, 12, 1, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 12, 18, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 12, 18, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 10, 16, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 40),
                                       new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(9, 0, 8, 15, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 20),
                                       new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 50)));
		levelDef.Add(new EnemyRoundDef(15, 0, 6, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 20),
                                       new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 50)));
	}
	
	private void levelDef_8()
	{
		// Mission 8: a single HE111 in Normal mode with a ninefold multiplier in its array.
		// Missiles are off, and the one kill completes the mission.
		maxEnemiesAllowed = 1;
		maxAttackingEnemies = 1;
		maxKilledEnemies = 1;
		maxGeneratedEnemies = 1;

		allEnemyNormal = true;
		enemyHealthMultiple = new float[] {1, 1, 1, 9, 1, 1, 1, 1};

		repairToolDisabled = false;
		missileDisabled = true;
		
		levelDef.Add(new EnemyRoundDef(1, 0, 900, 900, 1, 1, EnemyGroupType.Group1,
		                               new EnemyDef(EnemyType.HE111, 100)));
	}
	
	private void levelDef_9()
	{
		// Mission 9: only HuoXiYi, at most 60 spawns, and 60 kills complete it.
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 5;
		maxKilledEnemies = 60;
		maxGeneratedEnemies = 60;

		levelDef.Add(new EnemyRoundDef(1, 0, 12, 18, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 12, 18, 1, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 12, 18, 1, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
		levelDef.Add(new EnemyRoundDef(6, 0, 10, 15, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
		levelDef.Add(new EnemyRoundDef(10, 0, 8, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
		levelDef.Add(new EnemyRoundDef(14, 0, 7, 11, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
		levelDef.Add(new EnemyRoundDef(18, 0, 6, 10, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
	}
	
	private void levelDef_10()
	{
		// Mission 10: with killAllEnemies set, any enemy passing through fails the mission. Sixty
		// spawns and 60 kills, with repair tool and missiles off; the allEnemy1AttackOneRound flag
		// is only set here.
		maxEnemiesAllowed = 20;
		maxAttackingEnemies = 10;

		allEnemy1AttackOneRound = true;
		maxGeneratedEnemies = 60;
		maxKilledEnemies = 60;
		killAllEnemies = true;
		repairToolDisabled = true;
		missileDisabled = true;
		
		levelDef.Add(new EnemyRoundDef(1, 0, 6, 10, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 8, 12, 3, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 50), new EnemyDef(EnemyType.ME110, 50)));
		levelDef.Add(new EnemyRoundDef(5, 0, 6, 10, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.ME110, 100)));
		levelDef.Add(new EnemyRoundDef(7, 0, 8, 12, 3, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.ME110, 50), new EnemyDef(EnemyType.P10031, 50)));
		levelDef.Add(new EnemyRoundDef(9, 0, 6, 10, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.P10031, 100)));
		levelDef.Add(new EnemyRoundDef(11, 0, 8, 12, 3, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.P10031, 50), new EnemyDef(EnemyType.TA183, 50)));
		levelDef.Add(new EnemyRoundDef(13, 0, 8, 12, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.TA183, 100)));
		levelDef.Add(new EnemyRoundDef(15, 0, 8, 12, 3, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.TA183, 50),  new EnemyDef(EnemyType.HuoXiYi, 50)));
		levelDef.Add(new EnemyRoundDef(17, 0, 8, 12, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.HuoXiYi, 100)));
		levelDef.Add(new EnemyRoundDef(19, 0, 8, 12, 3, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.HuoXiYi, 50), new EnemyDef(EnemyType.ME262, 50)));
		levelDef.Add(new EnemyRoundDef(21, 0, 8, 12, 2, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.ME262, 100)));
		
	}
	
	private void levelDef_11()
	{
		// Mission 11: the turret one-direction flag, plus a long mix of types and group styles. 80
		// spawns and 80 kills.
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 5;

		turretOneDirRotate = true;
		maxGeneratedEnemies = 80;
		maxKilledEnemies = 80;

		levelDef.Add(new EnemyRoundDef(1, 0, 8, 12, 1, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 8, 12, 1, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 8, 12, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 8, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 8, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 40),new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(8, 0, 7, 11, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 30),new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 40)));
		levelDef.Add(new EnemyRoundDef(11, 0, 7, 11, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(13, 0, 7, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(14, 0, 7, 12, 2, 5, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(15, 0, 7, 12, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(16, 0, 15, 18, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(17, 0, 7, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(18, 0, 7, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(19, 0, 6, 12, 2, 5, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(20, 0, 6, 12, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(21, 0, 15, 18, 2, 5, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.ME110, 10),new EnemyDef(EnemyType.P10031, 20),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 25),
		                               new EnemyDef(EnemyType.ME262, 20)));
		levelDef.Add(new EnemyRoundDef(22, 0, 6, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.ME110, 10),new EnemyDef(EnemyType.P10031, 20),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 25),
		                               new EnemyDef(EnemyType.ME262, 20)));
		levelDef.Add(new EnemyRoundDef(23, 0, 6, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.ME110, 5),new EnemyDef(EnemyType.P10031, 10),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 30),
		                               new EnemyDef(EnemyType.ME262, 30)));
	}
	
	private void levelDef_12()
	{
		// Mission 12: a replaced health multiplier array and missile factor 2. 60 spawns and 60
		// kills.
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 4;

		enemyHealthMultiple = new float[] {15, 6, 6, 6, 6, 6, 6, 6};
		missileDamageFactor = 2;
		
		maxGeneratedEnemies = 60;
		maxKilledEnemies = 60;

		levelDef.Add(new EnemyRoundDef(1, 0, 10, 15, 2, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 10, 15, 2, 4, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 10, 15, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 40), new EnemyDef(EnemyType.ME110, 60)));
		levelDef.Add(new EnemyRoundDef(6, 0, 6, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 30), new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 40)));
		levelDef.Add(new EnemyRoundDef(9, 0, 8, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(11, 0, 6, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(12, 0, 6, 12, 2, 5, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(13, 0, 15, 18, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(14, 0, 8, 12, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(15, 0, 9, 13, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(16, 0, 8, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(17, 0, 15, 18, 2, 5, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(18, 0, 8, 12, 2, 5, EnemyGroupType.Group2,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(19, 0, 9, 12, 2, 5, EnemyGroupType.Group3,
                                       new EnemyDef(EnemyType.ME110, 10),new EnemyDef(EnemyType.P10031, 20),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 25),
		                               new EnemyDef(EnemyType.ME262, 20)));
		levelDef.Add(new EnemyRoundDef(20, 0, 10, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.ME110, 10),new EnemyDef(EnemyType.P10031, 20),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 25),
		                               new EnemyDef(EnemyType.ME262, 20)));
		levelDef.Add(new EnemyRoundDef(21, 0, 10, 13, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.ME110, 5),new EnemyDef(EnemyType.P10031, 10),
		                               new EnemyDef(EnemyType.TA183, 25), new EnemyDef(EnemyType.HuoXiYi, 30),
		                               new EnemyDef(EnemyType.ME262, 30)));
	}
	
	private void levelDef_13()
	{
		// Mission 13: radarDamaged set, 100 spawns and 100 kills, and up to 7 per round in the
		// late entries.
		maxEnemiesAllowed = 11;
		maxAttackingEnemies = 6;
		
		radarDamaged = true;
		maxGeneratedEnemies = 100;
		maxKilledEnemies = 100;
		
		levelDef.Add(new EnemyRoundDef(1, 0, 8, 12, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 5, 10, 1, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 5, 10, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 5, 10, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 5, 10, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 30),new EnemyDef(EnemyType.ME110, 70)));
		levelDef.Add(new EnemyRoundDef(8, 0, 5, 9, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 20),new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 50)));
		levelDef.Add(new EnemyRoundDef(11, 0, 5, 9, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 40)));
		levelDef.Add(new EnemyRoundDef(14, 0, 5, 9, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(20, 0, 14, 17, 2, 7, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 20),
		                               new EnemyDef(EnemyType.HuoXiYi, 20), new EnemyDef(EnemyType.ME262, 20)));
		levelDef.Add(new EnemyRoundDef(21, 0, 5, 8, 2, 7, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 20),
		                               new EnemyDef(EnemyType.HuoXiYi, 20), new EnemyDef(EnemyType.ME262, 20)));
	}
	
	private void levelDef_14()
	{
		// Mission 14: the gun-cooler flags and their values, 100 spawns and 100 kills.
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 6;
		
		gunCoolerDamaged = true;
		coolerDamagedCoolingSpeed = 30;
		coolerDamagedHeatRate = 40;
		
		maxGeneratedEnemies = 100;
		maxKilledEnemies = 100;
		
		levelDef.Add(new EnemyRoundDef(1, 0, 5, 12, 1, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 5, 12, 2, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 5, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 5, 12, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 50),new EnemyDef(EnemyType.ME110, 50)));
		// Weights here sum to 99, so a roll above 99 falls through to the last type, P10031.
		levelDef.Add(new EnemyRoundDef(9, 0, 6, 12, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 33),new EnemyDef(EnemyType.ME110, 32),
		                               new EnemyDef(EnemyType.P10031, 34)));
		levelDef.Add(new EnemyRoundDef(13, 0, 6, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 20),new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 20)));
		levelDef.Add(new EnemyRoundDef(17, 0, 5, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 20),
		                               new EnemyDef(EnemyType.HuoXiYi, 30)));
		levelDef.Add(new EnemyRoundDef(21, 0, 5, 10, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 20),
		                               new EnemyDef(EnemyType.HuoXiYi, 20), new EnemyDef(EnemyType.ME262, 20)));
	}
	
	private void levelDef_15()
	{
		// Mission 15: a speed multiplier array of 2 for every listed type. 100 spawns and 100
		// kills.
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 6;
		
		enemySpeedMultiple = new float[] {2.0f,2.0f,2.0f,2.0f,2.0f,2.0f,2.0f,2.0f};
		
		maxGeneratedEnemies = 100;
		maxKilledEnemies = 100;
		
		levelDef.Add(new EnemyRoundDef(1, 0, 8, 15, 1, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(2, 0, 8, 15, 2, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 8, 15, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.BF109, 100)));
		levelDef.Add(new EnemyRoundDef(5, 0, 7, 12, 2, 5, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 50),new EnemyDef(EnemyType.ME110, 50)));
		levelDef.Add(new EnemyRoundDef(9, 0, 6, 12, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 33),new EnemyDef(EnemyType.ME110, 32),
		                               new EnemyDef(EnemyType.P10031, 34)));
		levelDef.Add(new EnemyRoundDef(13, 0, 10, 15, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 20),new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 20)));
		levelDef.Add(new EnemyRoundDef(14, 0, 6, 12, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 20),new EnemyDef(EnemyType.ME110, 30),
		                               new EnemyDef(EnemyType.P10031, 30), new EnemyDef(EnemyType.TA183, 20)));
		levelDef.Add(new EnemyRoundDef(17, 0, 6, 12, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 20),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 30),
		                               new EnemyDef(EnemyType.HuoXiYi, 20)));
		levelDef.Add(new EnemyRoundDef(22, 0, 15, 18, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 20),
		                               new EnemyDef(EnemyType.HuoXiYi, 20), new EnemyDef(EnemyType.ME262, 20)));
		levelDef.Add(new EnemyRoundDef(23, 0, 6, 12, 2, 6, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.BF109, 10),new EnemyDef(EnemyType.ME110, 10),
		                               new EnemyDef(EnemyType.P10031, 20), new EnemyDef(EnemyType.TA183, 20),
		                               new EnemyDef(EnemyType.HuoXiYi, 20), new EnemyDef(EnemyType.ME262, 20)));
	}
	
	private void levelDef_16()
	{
		// Mission 16: a single GO229 in Normal mode with missiles off. The one kill completes it.
		maxEnemiesAllowed = 1;
		maxAttackingEnemies = 1;
		
		missileDisabled = true;
		maxGeneratedEnemies = 1;
		maxKilledEnemies = 1;

		allEnemyNormal = true;
		enemyHealthMultiple = new float[] {1, 1, 1, 1, 1, 1, 1, 8};
		
		levelDef.Add(new EnemyRoundDef(1, 0, 900, 900, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.GO229, 100)));
	}

	private void levelDef_17()
	{
		// Mission 17, the hovering mission: 20 rounds of up to 6 FeiLei in a line, so 120 spawns
		// at most. It completes once all have spawned and none remain. Collision avoidance is off,
		// and the very high live cap means the live-count limit never holds back spawning.
		int feiLeiPerRound = 6;
		maxEnemiesAllowed = 10000;
		maxAttackingEnemies = 0;
		disableCollisionDetect = true;
		isFeiLeiHoveringMission = true;
		maxEnemyRounds = 20;
		maxGeneratedEnemies = maxEnemyRounds*feiLeiPerRound;
		surviveWhenAllEnemiesDead = true;
		missileDisabled = true;

		// The first entry's m_minEnemies of 1 makes rounds 1 to 10 static lines. The later entries
		// give horizontal lines.
		levelDef.Add(new EnemyRoundDef(1, 2, 5, 5, 1, feiLeiPerRound, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.FeiLei, 100)));
		levelDef.Add(new EnemyRoundDef(11, 2, 20, 20, 2, feiLeiPerRound, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.FeiLei, 100)));
		levelDef.Add(new EnemyRoundDef(12, 2, 6, 6, 2, feiLeiPerRound, EnemyGroupType.Random,
                                       new EnemyDef(EnemyType.FeiLei, 100)));
	}

	private void levelDef_18()
	{
		// Mission 18: UFO_01 in pass-through mode. Of 50 spawns, 40 must be killed, so the 11th
		// pass-through fails it. Repair and missiles are off, and generated enemies are shown.
		maxEnemiesAllowed = 10;
		maxAttackingEnemies = 5;
		
		allEnemyPassThrough = true;
		maxGeneratedEnemies = 50;
		wantedEnemyNumber = 40;
		
		showGeneratedEnemies = true;
		repairToolDisabled = true;
		missileDisabled = true;

		levelDef.Add(new EnemyRoundDef(1, 3, 12, 12, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(6, 3, 12, 12, 2, 2, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(24, 3, 12, 12, 3, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
	}
	
	private void levelDef_19()
	{
		// Mission 19: only UFO_02, with the always-transfer flag set. 40 kills complete it, and
		// missiles are off.
		maxEnemiesAllowed = 6;
		maxAttackingEnemies = 7;

		ufo02AlwaysTransfer = true;
		maxKilledEnemies = 40;
		missileDisabled = true;

		levelDef.Add(new EnemyRoundDef(1, 0, 5, 10, 2, 6, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_02, 100)));
		levelDef.Add(new EnemyRoundDef(4, 0, 3, 8, 5, 10, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_02, 100)));
	}
	
	private void levelDef_20()
	{
		// Mission 20: only UFO_01 with the hide flag set, and 60 kills complete it. Missiles are
		// off, and the health array gives its ninth entry 1.5.
		maxEnemiesAllowed = 8;
		maxAttackingEnemies = 4;
		
		allEnemyHide = true;
		maxKilledEnemies = 60;
		missileDisabled = true;
		
		enemyHealthMultiple = new float[] {1, 1, 1, 1, 1, 1, 1, 1, 1.5f};
		
		levelDef.Add(new EnemyRoundDef(1, 0, 8, 12, 1, 1, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(3, 0, 7, 11, 1, 3, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(6, 0, 6, 10, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(10, 0, 10, 15, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(11, 0, 6, 10, 2, 4, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(15, 0, 10, 15, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
		levelDef.Add(new EnemyRoundDef(16, 0, 6, 12, 2, 5, EnemyGroupType.Group1,
                                       new EnemyDef(EnemyType.UFO_01, 100)));
	}
}
