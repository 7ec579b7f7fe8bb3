/*
 * Static colours shared across the main menu. The fields are public static and not readonly, so
 * code that assigns one changes it for every reader after that.
 */
using System.Windows.Media;

namespace ZaltaLix
{
    // Shared declarations for various interface colors which are often repeated.
	public static class InterfaceTheme
	{
		/// <summary>
		/// Several entries share RGB values: background, button background and text colours all use
		/// (21, 113, 143).
		/// </summary>
		public static Color MainMenuBackground = Color.FromRgb (21, 113, 143);
		public static Color MainMenuTitle = Color.FromRgb (198, 228, 238);
		public static Color MainMenuButtonBackground = Color.FromRgb (21, 113, 143);
		public static Color MainMenuButtonBorder = Color.FromRgb (198, 228, 238);
		public static Color MainMenuButtonText = Color.FromRgb (21, 113, 143);
		public static Color MainMenuButtonHoverBackground = Color.FromRgb (46, 190, 190);
		public static Color MainMenuButtonHoverBorder = Color.FromRgb (198, 228, 238);
		public static Color MainMenuButtonHoverText = Color.FromRgb (21, 113, 143);
		public static Color MainMenuTextboxBackground = Color.FromRgb (198, 228, 238);
		public static Color MainMenuTextboxText = Color.FromRgb (21, 113, 143);
	}
}
