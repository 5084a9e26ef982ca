using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using QuabeLix.DrawTools.Utils;
using QuabeLix.PrintManager;
using wPDF;
using Xunit;

public class PdfTests : IDisposable
{
	string file = Path.Combine(Path.GetTempPath(), "quabelix-test.pdf");
	int pageCount;

	public PdfTests()
	{
		Ui.ResetPrefs();
		File.Delete(file);
		PDFControl.licensed = true;
	}

	public void Dispose()
	{
		PDFControl.licensed = false;
	}

	static string LabelEnding(Form dialog, string end)
	{
		return Ui.All(dialog).OfType<Label>().First(c => c.Text.EndsWith(end)).Text;
	}

	/// <summary>
	/// Chooses the paper and notes the page count that the dialog shows.
	/// </summary>
	void Choose(Form dialog, string paper)
	{
		ComboBox papers = Ui.All(dialog).OfType<ComboBox>().First();
		papers.SelectedIndex = papers.FindStringExact(paper);
		pageCount = int.Parse(LabelEnding(dialog, " page(s)").Split(' ')[0]);
	}

	void AssertPdf(int width, int height)
	{
		PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import);
		Assert.Equal(pageCount, pdf.PageCount);
		Assert.All(pdf.Pages.Cast<PdfPage>(), p => Assert.Equal(new[] { width, height }, new[] { (int)p.Width.Point, (int)p.Height.Point }));
	}

	static string MailOutput(Action job)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { job(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	[Fact]
	public void SaveAsPdfWritesTheDocumentsPagesOnTheChosenPaper()
	{
		bool saved = false;
		Ui.Drive(() => saved = new PrintMngr().PDFForm(Ui.ExerciseForm(), ""),
			dialog =>
			{
				Choose(dialog, "A4");
				Ui.Click(dialog, "Save PDF");
			},
			save =>
			{
				Ui.All(save).OfType<ComboBox>().First(c => c.Text == "Breakout and regroup").Text = file;
				Ui.Click(save, "Save");
			});
		Assert.True(saved);
		// The bitmap is 1.44 times the paper in hundredths of an inch, and the page half of it in points.
		AssertPdf(594, 841);
		// The scaling served this export alone: the stored paper keeps its size.
		Assert.Equal(826, PrintManagerPrefs.StoredPDFPageSettings.PaperSize.Width);
	}

	[Fact]
	public void EmailedPdfIsWrittenAndAttached()
	{
		string mail = MailOutput(() => Ui.Drive(() => new PrintMngr().PDFForm(Ui.PlanForm(), file),
			dialog =>
			{
				Choose(dialog, "Legal");
				Ui.Click(dialog, "E-mail PDF");
			}));
		Assert.Contains("MAPI: attachment " + file, mail);
		AssertPdf(612, 1008);
	}

	[Fact]
	public void AutomaticPdfIsWrittenAndAttachedWithoutAClick()
	{
		pageCount = 3;
		string mail = MailOutput(() => Ui.Drive(() => new PrintMngr().PDFFormAuto(Ui.ExerciseForm().Exerc1, file), Ui.Pass));
		Assert.Contains("MAPI: attachment " + file, mail);
		AssertPdf(612, 792);
	}

	[Fact]
	public void UnlicensedWriterWritesNoFile()
	{
		PDFControl.licensed = false;
		string mail = MailOutput(() => Ui.Drive(() => new PrintMngr().PDFForm(Ui.ExerciseForm(), file),
			dialog => Ui.Click(dialog, "E-mail PDF")));
		Assert.False(File.Exists(file));
		Assert.Equal("", mail);
	}

	[Fact]
	public void DialogClampsThePagesWhenTheirCountDrops()
	{
		Ui.Drive(() => new PrintMngr().PDFForm(Ui.ExerciseForm(), file),
			dialog =>
			{
				Ui.Find<RadioButton>(dialog, "Rink only").Checked = true;
				Assert.Equal("7 page(s)", LabelEnding(dialog, " page(s)"));
				for (int page = 1; page < 7; page++)
					Ui.Click(dialog, ">");
				Assert.Equal("Page 7", LabelEnding(dialog, "7"));
				Ui.Find<RadioButton>(dialog, "Full template").Checked = true;
				Assert.Equal("3 page(s)", LabelEnding(dialog, " page(s)"));
				Assert.Equal("Page 3", LabelEnding(dialog, "3"));
				Assert.Equal(3, PrintManagerPrefs.StoredPDFPrintSettings.ToPage);
				Assert.False(Ui.Find<Button>(dialog, ">").Enabled);
				Ui.Click(dialog, "Cancel");
			});
	}

	[Fact]
	public void DialogKeepsThePaperAndTheDraggedMargin()
	{
		Ui.Drive(() => new PrintMngr().PDFForm(Ui.ExerciseForm(), file),
			dialog =>
			{
				Panel page = Ui.All(dialog).OfType<Panel>().First(p => p.BackColor == System.Drawing.Color.White);
				double letter = (double)page.Height / page.Width;
				Choose(dialog, "Legal");
				Assert.InRange((double)page.Height / page.Width / letter, 1.25, 1.35);
				// Drag the left margin line, drawn at 50 hundredths of an inch, 20 pixels right.
				float scale = page.Width / (float)PrintManagerPrefs.StoredPDFPageSettings.Bounds.Width;
				int x = (int)(50 * scale);
				Mouse(page, "OnMouseDown", MouseButtons.Left, x);
				Mouse(page, "OnMouseMove", MouseButtons.Left, x + 20);
				Mouse(page, "OnMouseUp", MouseButtons.Left, x + 20);
				Assert.InRange(Margin("PDFLeftMarg"), (int)((x + 20) / scale) - 1, (int)((x + 20) / scale) + 1);
				Assert.InRange(Margin("PDFRightMarg"), 49, 50);
				// A click that drags no line changes no margin, even where hidden lines were reset.
				Ui.Find<CheckBox>(dialog, "Show margins").Checked = false;
				Ui.Click(dialog, "Reset margins");
				Mouse(page, "OnMouseDown", MouseButtons.Left, page.Width / 2);
				Mouse(page, "OnMouseUp", MouseButtons.Left, page.Width / 2);
				Assert.Equal("50 50 25 50", string.Join(" ", new[] { "PDFLeftMarg", "PDFRightMarg", "PDFTopMarg", "PDFLowerMarg" }.Select(Margin)));
				Ui.Click(dialog, "Cancel");
			});
		Ui.Drive(() => new PrintMngr().PDFForm(Ui.ExerciseForm(), file),
			dialog =>
			{
				Assert.Equal("Legal", Ui.All(dialog).OfType<ComboBox>().First().Text);
				Ui.Click(dialog, "Cancel");
			});
	}

	static int Margin(string name)
	{
		return int.Parse(UtilsPref.getUserPref(name, "").ToString());
	}

	static void Mouse(Control control, string handler, MouseButtons button, int x)
	{
		typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Invoke(control, new object[] { new MouseEventArgs(button, 1, x, 100, 0) });
	}
}
