/// <summary>
/// The spin button has two modes, and spin is the default value 0.
/// </summary>
public enum ESpinButtonMode
{
	spin,
	stop,
}
