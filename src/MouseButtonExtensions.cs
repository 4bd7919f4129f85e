/// <summary>
/// True only when every bit set in value is also set in button.
/// </summary>
public static class MouseButtonExtensions
{
	public static bool Contains(this IMouseButton button, IMouseButton value)
	{
		return (button & value) == value;
	}
}
