using System.Collections.Generic;

namespace QuabeLix.DrawTools.Draw
{
	/// <summary>
	/// Holds the sequences of one exercise, in the order they are drawn.
	/// </summary>
	public class ConteneurExercice
	{
		protected List<Sequence> sequences = new List<Sequence>();

		public int sequenceCount()
		{
			return sequences.Count;
		}

		public Sequence getExerciSeq(int i)
		{
			return sequences[i];
		}
	}
}
