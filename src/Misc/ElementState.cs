namespace SYTAREX.UI.Misc
{
	/// <summary>
	/// The state of a drawn element, e.g. a tracker thumb. In this order 1 + the value is the
	/// Windows trackbar thumb state (normal 1 to disabled 5).
	/// </summary>
	public enum ElementState
	{
		normal,
		hot,
		pushed,
		focused,
		disabled
	}
}
