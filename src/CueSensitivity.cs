/// <summary>
/// How fast a drag turns the cue; Normal is the stored default.
/// </summary>
public enum CueSensitivity {
	Slow = 0,
	Normal = 1,
	Fast = 2
}
