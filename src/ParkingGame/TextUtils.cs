/*
 * Returns text in upper or lower case for display, or unchanged for Normal.
 */
namespace ParkingGame
{
	public enum TextDisplayMode
	{
		Normal,
		UpperCase,
		LowerCase
	}
	
	public static class TextUtils
	{
		public static string ApplyDisplayMode(string text, TextDisplayMode mode)
		{
			switch(mode)
			{
				case TextDisplayMode.UpperCase:
					// ToUpper and ToLower follow the current culture's casing rules.
					return text.ToUpper();
				case TextDisplayMode.LowerCase:
					return text.ToLower();
				default:
					return text;
			}
		}
	}
}
