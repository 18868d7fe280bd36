using System.Windows.Forms.Design;
namespace SYTAREX.UI.Misc
{
	//
	// Designer that only allows sizing from the right edge
	//

	public class SquaredControlDesigner : System.Windows.Forms.Design.ControlDesigner
	{
		/// <summary>
		/// Only the right edge stays sizeable in the designer.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			get { return base.SelectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable | SelectionRules.LeftSizeable); }
		}
	}
}
