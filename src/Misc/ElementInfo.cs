/*
 * Pairs an element's state with bounds, which start empty, and maps pushed to ButtonState.Pushed,
 * disabled to Inactive and anything else to Normal.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SYTAREX.UI.Misc
{
	public struct ElementInfo
	{
		public ElementState State;
		public Rectangle Bounds;

		public ElementInfo(ElementState state)
		{
			State = state;
			Bounds = Rectangle.Empty;
		}

		public ButtonState ToButtonState()
		{
			switch (State)
			{
				case ElementState.pushed:
				return ButtonState.Pushed;
				case ElementState.disabled:
				return ButtonState.Inactive;
				default:
				return ButtonState.Normal;
			}
		}
	}
}
