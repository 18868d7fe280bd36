/*
 * Declares an empty event-argument struct with a shared static Empty instance.
 */
namespace SYTAREX.UI.Misc
{
	public struct ValueChangedEventArgs
	{
		public static readonly ValueChangedEventArgs Empty;

		static ValueChangedEventArgs()
		{
			Empty = new ValueChangedEventArgs();
		}
	}
}
