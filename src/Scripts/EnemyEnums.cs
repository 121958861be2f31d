// order fixed by the 14-entry tables in Config and EnemyBase; a boss minus one is its ordinary type
public enum EnemyType {
	BF109,
	ME110,
	P10031,
	HE111,
	TA183,
	HuoXiYi,
	ME262,
	GO229,
	UFO_01,
	UFO_02,
	UFO_03,
	UFO_04,
	UFO_05,
	FeiLei
}

public enum EnemyGroupType {
	Random,
	Group1,
	Group2,
	Group3
}

public enum EnemyMode {
	Normal,
	PassThrough
}

public enum HoveringType {
	Static,
	Horizontal,
	Vertical,
	Central
}
