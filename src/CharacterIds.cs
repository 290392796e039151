/// <summary>
/// Character ids the Store gives players A and B by default.
/// </summary>
public class CharacterIds {
	public const int Ipsiloneddi = 1;
	public const int SecretaryODell = 2;
}
