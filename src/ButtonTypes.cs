/// <summary>
/// Button kinds numbered 0 to 2; default(ButtonTypes) is NotDefined because its value is zero.
/// </summary>
public enum ButtonTypes
{
	NotDefined = 0,
	Previous = 1,
	Next = 2,
}
