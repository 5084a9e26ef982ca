using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

namespace QuabeLix.DrawTools.Draw
{
	/// <summary>
	/// A practice plan: a title, an optional header block and the exercises in the order they
	/// are practised.
	/// </summary>
	public class SeanceEntrainement
	{
		public string Title = "";
		public bool EntetePresent;
		public Entete Entete = new Entete();
		private List<Exercice> exercices = new List<Exercice>();

		public int ExerciceCount()
		{
			return exercices.Count;
		}

		/// <summary>
		/// All sequences of all the plan's exercises; the header is not counted.
		/// </summary>
		public int SequenceCount()
		{
			int count = 0;
			foreach (Exercice ex in exercices)
				count += ex.sequenceCount();
			return count;
		}

		public Exercice getExercice(int h)
		{
			return exercices[h];
		}

		public void addExercice(Exercice ex)
		{
			exercices.Add(ex);
		}

		public string toXML()
		{
			XElement plan = new XElement("SeanceEntrainement", new XAttribute("Title", Title), exercices.ConvertAll(e => e.toElement()));
			if (EntetePresent)
				plan.AddFirst(new XElement("Entete", Entete.Sequence.toElement()));
			return plan.ToString();
		}
	}

	/// <summary>
	/// The header block printed at the top of a practice plan's first page.
	/// </summary>
	public class Entete
	{
		public Sequence Sequence = new Sequence();

		public Size Dimension
		{
			get { return Sequence.OrgSize; }
		}
	}
}
