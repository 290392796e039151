/// <summary>
/// The computer opponent's difficulty, set in the inspector.
/// </summary>
public enum AIDifficulty {
}
