/// <summary>
/// Holds plain data for enemy rounds. Each EnemyRoundDef groups timing values, an enemy-count
/// range, a group type and a list of EnemyDef entries, and each entry pairs an enemy type with a
/// probability value. Both types only store their constructor arguments.
/// </summary>
public struct EnemyDef {
	public EnemyType m_type;
	public float m_probability;
	
	public EnemyDef(EnemyType type, float probability) {
		m_type = type;
		m_probability = probability;
	}
}
public class EnemyRoundDef {
	public int m_round;
	public float m_timeFromPrevAllClear;
	public float m_timeFromPrevEmergeMin;
	public float m_timeFromPrevEmergeMax;
	public int m_minEnemies;
	public int m_maxEnemies;
	public EnemyGroupType m_groupType;
	public EnemyDef[] m_enemyDef;
	/// <summary>
	/// The params array is kept as passed, so a caller's existing array is shared. A call with no
	/// trailing defs stores an empty array, not null. The min/max pairs are stored without any
	/// check.
	/// </summary>
	public EnemyRoundDef(int round,
	                     float timeFromPrevAllClear,
	                     float timeFromPrevEmergeMin,
	                     float timeFromPrevEmergeMax,
	                     int minEnemies,
	                     int maxEnemies,
	                     EnemyGroupType groupType,
	                     params EnemyDef[] enemyDef) {
		m_round = round;
		m_timeFromPrevAllClear = timeFromPrevAllClear;
		m_timeFromPrevEmergeMin = timeFromPrevEmergeMin;
		m_timeFromPrevEmergeMax = timeFromPrevEmergeMax;
		m_minEnemies = minEnemies;
		m_maxEnemies = maxEnemies;
		m_groupType = groupType;
		m_enemyDef = enemyDef;
	}
}
