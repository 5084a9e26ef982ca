using System.Xml.Linq;

namespace QuabeLix.DrawTools.Draw
{
	/// <summary>
	/// One exercise (drill): its title and its sequences. In rink-only mode its sequences draw
	/// only their playing surfaces.
	/// </summary>
	public class Exercice : ConteneurExercice
	{
		public string ExercTitle = "";
		public bool DispRinkOnly;

		public void addSequence(Sequence seq)
		{
			seq.owner = this;
			sequences.Add(seq);
		}

		public string toXML()
		{
			return toElement().ToString();
		}

		internal XElement toElement()
		{
			return new XElement("Exercice", new XAttribute("Title", ExercTitle), new XAttribute("DispRinkOnly", DispRinkOnly),
				sequences.ConvertAll(s => s.toElement()));
		}
	}
}
