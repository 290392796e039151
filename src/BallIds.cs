/// <summary>
/// A ball's number, cast from its GameObject name ("0".."15").
/// </summary>
public enum BallIds {
	Cue = 0,
	Seven = 7,
	Eight = 8,
	Nine = 9
}
