using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using QuabeLix.App_Manager;
using QuabeLix.DrawTools.Utils;
using QuabeLix.PrintManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the module's windows as a user would, and gives each test fresh preferences.
/// </summary>
static class Ui
{
	/// <summary>
	/// Runs job while a timer hands each window that comes to the top to the next step. A
	/// window for which no step is left, such as an error box, is closed and fails the test.
	/// </summary>
	public static void Drive(Action job, params Action<Form>[] steps)
	{
		Queue<Action<Form>> pending = new Queue<Action<Form>>(steps);
		List<string> failures = new List<string>();
		Form last = null;
		DateTime deadline = DateTime.Now.AddSeconds(60);
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
		timer.Tick += delegate
		{
			Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
			if (top == null || (top == last && DateTime.Now < deadline))
				return;
			last = top;
			if (pending.Count == 0 || DateTime.Now >= deadline)
			{
				failures.Add("unexpected window " + top.GetType().Name + ": " + string.Join(" | ", All(top).Select(c => c.GetType().Name + ":" + c.Name + ":" + c.Text)));
				top.Close();
				return;
			}
			Action<Form> step = pending.Dequeue();
			top.BeginInvoke((Action)delegate
			{
				try { step(top); }
				catch (Exception e) { failures.Add(e.ToString()); top.Close(); }
			});
		};
		timer.Start();
		try { job(); }
		finally { timer.Stop(); }
		Assert.True(failures.Count == 0, string.Join("\n", failures));
		Assert.All(pending, step => Assert.Same(Pass, step));
	}

	/// <summary>
	/// Answers a window that may close by itself before it is seen.
	/// </summary>
	public static readonly Action<Form> Pass = form => { };

	public static IEnumerable<Control> All(Control parent)
	{
		foreach (Control c in parent.Controls)
		{
			yield return c;
			foreach (Control child in All(c))
				yield return child;
		}
	}

	public static T Find<T>(Form form, string text) where T : Control
	{
		return All(form).OfType<T>().First(c => c.Text.Replace("&", "") == text);
	}

	public static void Click(Form form, string text)
	{
		Find<Button>(form, text).PerformClick();
	}

	/// <summary>
	/// Starts the test as a new run would: default settings and no stored preferences.
	/// </summary>
	public static void ResetPrefs()
	{
		PrintManagerPrefs.StoredPageSettings = new PageSettings();
		PrintManagerPrefs.StoredPDFPageSettings = new PageSettings();
		PrintManagerPrefs.StoredPrinterSettings = new PrinterSettings();
		PrintManagerPrefs.StoredPDFPrintSettings = new PrinterSettings();
		PrintManagerPrefs.LastUsedPDFPaperSize = new PaperSize("n/a", 850, 1100);
		Registry.CurrentUser.DeleteSubKeyTree(UtilsPref.PrefKey, false);
	}

	/// <summary>
	/// Runs job and waits for the PDF that CUPS's virtual printer writes for it; returns its
	/// page count, or 0 when no file comes.
	/// </summary>
	public static int PrintedPages(Action job)
	{
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
		Directory.CreateDirectory(folder);
		string[] before = Directory.GetFiles(folder, "*.pdf");
		job();
		for (int wait = 0; wait < 40; wait++)
		{
			foreach (string file in Directory.GetFiles(folder, "*.pdf").Except(before))
			{
				try { return PdfSharp.Pdf.IO.PdfReader.Open(file, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount; }
				catch (Exception) { }
			}
			Thread.Sleep(500);
		}
		return 0;
	}

	public static ExercForm ExerciseForm()
	{
		return new ExercForm { Exerc1 = new XmlToDDObject().loadXMLExercice(System.IO.File.ReadAllText("exercise.xml")) };
	}

	public static practForm PlanForm()
	{
		return new practForm { Seance1 = new XmlToDDObject().loadXMLSeanceEntrainement(System.IO.File.ReadAllText("plan.xml")) };
	}
}
