using System.Drawing;
using System.Xml.Linq;
using QuabeLix.DrawTools.Draw;
using QuabeLix.DrawTools.ObjectsDessinables;

namespace QuabeLix.DrawTools.Utils
{
	/// <summary>
	/// Reads back the exercises and practice plans that toXML wrote.
	/// </summary>
	public class XmlToDDObject
	{
		public Exercice loadXMLExercice(string xml)
		{
			return readExercice(XElement.Parse(xml));
		}

		public SeanceEntrainement loadXMLSeanceEntrainement(string xml)
		{
			XElement root = XElement.Parse(xml);
			SeanceEntrainement seance = new SeanceEntrainement();
			seance.Title = (string)root.Attribute("Title") ?? "";
			XElement entete = root.Element("Entete");
			if (entete != null)
			{
				seance.EntetePresent = true;
				seance.Entete.Sequence = readSequence(entete.Element("Sequence"));
			}
			foreach (XElement ex in root.Elements("Exercice"))
				seance.addExercice(readExercice(ex));
			return seance;
		}

		private Exercice readExercice(XElement element)
		{
			Exercice ex = new Exercice();
			ex.ExercTitle = (string)element.Attribute("Title") ?? "";
			ex.DispRinkOnly = (bool?)element.Attribute("DispRinkOnly") ?? false;
			foreach (XElement seq in element.Elements("Sequence"))
				ex.addSequence(readSequence(seq));
			return ex;
		}

		private Sequence readSequence(XElement element)
		{
			Sequence seq = new Sequence();
			seq.OrgSize = new Size((int)element.Attribute("Width"), (int)element.Attribute("Height"));
			seq.IamLegend = (bool?)element.Attribute("Legend") ?? false;
			seq.Text = (string)element.Attribute("Text") ?? "";
			foreach (XElement surf in element.Elements("Surface"))
			{
				seq.addSurface(new Surface
				{
					Location = new Point((int)surf.Attribute("X"), (int)surf.Attribute("Y")),
					SizeSurface = new Size((int)surf.Attribute("Width"), (int)surf.Attribute("Height"))
				});
			}
			return seq;
		}
	}
}
