/// <summary>
/// Names two fly-off choices for pieces: away from a center, or a random direction.
/// </summary>
public enum PieceFlyOffType {
	AwayFromCenter,
	RandomDirection
}
