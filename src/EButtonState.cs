/// <summary>
/// Button states; by declaration order normal is 0, pressed 1 and disabled 2.
/// </summary>
public enum EButtonState
{
	normal,
	pressed,
	disabled,
}
