using System.Drawing;

namespace QuabeLix.DrawTools.ObjectsDessinables
{
	/// <summary>
	/// A playing surface (rink) drawn in a sequence: its size and its place in the sequence.
	/// </summary>
	public class Surface
	{
		public Point Location;
		public Size SizeSurface;
	}
}
