using System.Windows.Forms;
using QuabeLix.DrawTools.Draw;

namespace QuabeLix.App_Manager
{
	/// <summary>
	/// The program's state that the print module reads.
	/// </summary>
	public class BigBoss
	{
		/// <summary>
		/// Set while a page is drawn into a PDF.
		/// </summary>
		public static bool PrintingPDF;
	}

	/// <summary>
	/// The window that an exercise is open in.
	/// </summary>
	public class ExercForm : Form
	{
		public Exercice Exerc1;
	}

	/// <summary>
	/// The window that a practice plan is open in.
	/// </summary>
	public class practForm : Form
	{
		public SeanceEntrainement Seance1;
	}
}
