/// <summary>
/// The ball group a player plays; a new player has none.
/// </summary>
public enum BallTypes {
	None,
	Solid,
	Stripped
}
