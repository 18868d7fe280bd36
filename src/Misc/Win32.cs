using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SYTAREX.UI.Misc
{
	/// <summary>
	/// The theme part ids of the Windows trackbar's vertical track (TKP_TRACKVERT) and its thumb
	/// (TKP_THUMBVERT).
	/// </summary>
	public enum EmbossDepth
	{
		Confirmed = 2,
		Dynamic = 6
	}

	/// <summary>
	/// Visual style calls of uxtheme.dll.
	/// </summary>
	public static class Win32
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public RECT(int x, int y, int width, int height)
			{
				Left = x;
				Top = y;
				Right = x + width;
				Bottom = y + height;
			}

			public static explicit operator RECT(Rectangle rect)
			{
				return new RECT(rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr OpenThemeData(IntPtr hwnd, string pszClassList);

		[DllImport("uxtheme.dll")]
		private static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, ref RECT pRect, IntPtr pClipRect);

		[DllImport("uxtheme.dll")]
		private static extern int CloseThemeData(IntPtr hTheme);

		/// <summary>
		/// IntPtr.Zero when theming is off or uxtheme.dll can't be loaded; the caller then draws
		/// the classic way.
		/// </summary>
		public static IntPtr OpenThemeData2(IntPtr hwnd, string classes)
		{
			try
			{
				return OpenThemeData(hwnd, classes);
			}
			catch (DllNotFoundException)
			{
				return IntPtr.Zero;
			}
			catch (EntryPointNotFoundException)
			{
				return IntPtr.Zero;
			}
		}

		public static void DrawThemeBackground2(IntPtr theme, IntPtr hdc, EmbossDepth part, int state, ref RECT rect)
		{
			DrawThemeBackground(theme, hdc, (int)part, state, ref rect, IntPtr.Zero);
		}

		public static void CloseThemeData2(IntPtr theme)
		{
			CloseThemeData(theme);
		}
	}
}
