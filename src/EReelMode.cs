/// <summary>
/// Reel modes, in declaration order; none is the default value 0.
/// </summary>
public enum EReelMode
{
	none,
	rotate,
	start_stop,
	stop,
	rotate_back,
	shift,
	shift_back,
}
