/// <summary>
/// Kind of match; SinglePlayer is the computer match, the same mode as AI.
/// </summary>
public enum GameMode {
	AI,
	Versus,
	Practice,
	SinglePlayer = AI
}
