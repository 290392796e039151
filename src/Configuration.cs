/// <summary>
/// Holds one game-wide constant: the number of coins received per day.
/// </summary>
public class Configuration {
	public const float COINS_RECEIVED_PER_DAY = 200.0f;
}
