/// <summary>
/// Pairs two strings, NamePosition and NewPosition, each empty until set.
/// </summary>
public class PositionGame
{
	public string NamePosition = string.Empty;
	public string NewPosition = string.Empty;
}
