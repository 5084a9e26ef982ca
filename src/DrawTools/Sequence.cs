using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using QuabeLix.DrawTools.ObjectsDessinables;

namespace QuabeLix.DrawTools.Draw
{
	/// <summary>
	/// One drawing of an exercise, OrgSize in drawing units: a text and the playing surfaces
	/// placed in it. A legend sequence holds the exercise's key and no surfaces.
	/// </summary>
	public class Sequence
	{
		public Size OrgSize;
		public bool IamLegend;
		public string Text = "";
		internal Exercice owner;
		private List<Surface> surfaces = new List<Surface>();

		public int getSurfCount()
		{
			return surfaces.Count;
		}

		public Surface getSurface(int i)
		{
			return surfaces[i];
		}

		public void addSurface(Surface surf)
		{
			surfaces.Add(surf);
		}

		/// <summary>
		/// Draws the sequence into g, which the caller has already moved to the sequence's
		/// top-left corner and scaled. In rink-only mode only the surface at surfaceIndex is
		/// drawn, at the origin.
		/// </summary>
		public void PrintIt(Graphics g, Rectangle rect, float printScale, Rectangle marginRect, float prevBoxScale, int surfaceIndex)
		{
			// Under Mono, a container begun on a scaled Graphics shrinks its clip by that scale.
			g.ResetClip();
			using (Pen pen = new Pen(Color.Black, 2))
			{
				if (owner != null && owner.DispRinkOnly)
				{
					if (surfaceIndex < surfaces.Count)
						g.DrawRectangle(pen, new Rectangle(Point.Empty, surfaces[surfaceIndex].SizeSurface));
					return;
				}
				using (Font font = new Font("Arial", 14))
				{
					g.DrawString(Text, font, Brushes.Black, 0, 0);
				}
				foreach (Surface surf in surfaces)
					g.DrawRectangle(pen, new Rectangle(surf.Location, surf.SizeSurface));
			}
		}

		internal XElement toElement()
		{
			return new XElement("Sequence", new XAttribute("Width", OrgSize.Width), new XAttribute("Height", OrgSize.Height),
				new XAttribute("Legend", IamLegend), new XAttribute("Text", Text),
				surfaces.ConvertAll(s => new XElement("Surface", new XAttribute("X", s.Location.X), new XAttribute("Y", s.Location.Y),
					new XAttribute("Width", s.SizeSurface.Width), new XAttribute("Height", s.SizeSurface.Height))));
		}
	}
}
