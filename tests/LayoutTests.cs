using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using QuabeLix.DrawTools.Draw;
using QuabeLix.DrawTools.ObjectsDessinables;
using QuabeLix.PrintManager;
using Xunit;

/// <summary>
/// Page layout on a 1000 x 1000 page without margins, under a 30-unit header that draws nothing.
/// </summary>
public class LayoutTests
{
	public LayoutTests()
	{
		Ui.ResetPrefs();
		PrintManagerPrefs.PrintPageTitle = false;
		PrintManagerPrefs.PrintPageDate = false;
		PrintManagerPrefs.PrintPageOf = false;
	}

	/// <summary>
	/// A sequence 2000 wide, printed at half scale, holding one surface per given size.
	/// </summary>
	static Sequence Seq(int height, params Size[] surfaces)
	{
		Sequence seq = new Sequence { OrgSize = new Size(2000, height), IamLegend = surfaces.Length == 0 };
		foreach (Size size in surfaces)
			seq.addSurface(new Surface { Location = new Point(100, 20), SizeSurface = size });
		return seq;
	}

	static Exercice Exercise(params Sequence[] sequences)
	{
		Exercice ex = new Exercice();
		foreach (Sequence seq in sequences)
			ex.addSequence(seq);
		return ex;
	}

	static T Page<T>(T doc) where T : Form_Print
	{
		doc.DefaultPageSettings = new PageSettings { PaperSize = new PaperSize("test", 1000, 1000), Margins = new Margins(0, 0, 0, 0) };
		doc.numOfPages = doc.NumOfPagesReq(false);
		return doc;
	}

	/// <summary>
	/// Draws the pages, each page in preview or else as the PDF draws it, and reads down one column
	/// the surface outlines on it; returns the height of each outline, page by page.
	/// </summary>
	static List<List<int>> Outlines(Form_Print doc, int column, bool pdf = false, params int[] order)
	{
		List<List<int>> pages = new List<List<int>>();
		if (order.Length == 0)
			order = Enumerable.Range(1, doc.numOfPages).ToArray();
		Ui.Drive(() =>
		{
			foreach (int page in order)
			{
				using (Bitmap bmp = new Bitmap(1000, 1000))
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					if (pdf)
						doc.PDFPage(g, page);
					else
						doc.PreviewPage(g, page, 1);
					List<int> edges = new List<int>();
					for (int y = 1; y < bmp.Height; y++)
						if (bmp.GetPixel(column, y).R < 128 && bmp.GetPixel(column, y - 1).R >= 128)
							edges.Add(y);
					List<int> heights = new List<int>();
					for (int i = 0; i + 1 < edges.Count; i += 2)
						heights.Add(edges[i + 1] - edges[i]);
					pages.Add(heights);
				}
			}
		});
		return pages;
	}

	[Fact]
	public void FullTemplatePrintsEverySequenceOnceUnderThePageHeader()
	{
		// Each 650-high sequence takes 325 at half scale: 30 + 2 * 325 fits in 1000, a third does not.
		Size rink = new Size(1800, 610);
		ExercForm_Print doc = Page(new ExercForm_Print(Exercise(Seq(650, rink), Seq(650, rink), Seq(650, rink), Seq(650, rink), Seq(650, rink))));
		Assert.Equal(3, doc.numOfPages);
		Assert.Equal(new[] { 2, 2, 1 }, Outlines(doc, 500).ConvertAll(p => p.Count));
	}

	[Fact]
	public void RinkOnlyPrintsEachSurfaceOnItsOwnPageAtItsOwnScale()
	{
		// A legend takes no page; a surface too tall for the page is scaled to its height.
		Exercice ex = Exercise(Seq(650, new Size(1000, 500), new Size(500, 500)), Seq(200), Seq(300, new Size(1000, 250)));
		ex.DispRinkOnly = true;
		ExercForm_Print doc = Page(new ExercForm_Print(ex));
		Assert.Equal(3, doc.numOfPages);
		AssertOneOutlineEach(new[] { 500, 968, 250 }, Outlines(doc, 400));
		// A PDF page takes its own surface's scale whichever page was drawn before it.
		AssertOneOutlineEach(new[] { 250, 968, 500 }, Outlines(doc, 400, true, 3, 2, 1));
	}

	static void AssertOneOutlineEach(int[] heights, List<List<int>> pages)
	{
		Assert.Equal(heights.Length, pages.Count);
		for (int i = 0; i < heights.Length; i++)
			Assert.InRange(Assert.Single(pages[i]), heights[i] - 3, heights[i] + 3);
	}

	/// <summary>
	/// Prints doc through its PrintForm, the page range of its printer settings left unset, and
	/// returns the number of pages printed.
	/// </summary>
	static int PrintedPages(Form_Print doc)
	{
		PreviewPrintController pages = new PreviewPrintController();
		doc.PrintController = pages;
		Ui.Drive(doc.PrintForm);
		return pages.GetPreviewPageInfo().Length;
	}

	[Fact]
	public void PrintingWithoutAPageRangePrintsEveryPageAndEverySurface()
	{
		Size rink = new Size(1800, 610);
		Assert.Equal(3, PrintedPages(Page(new ExercForm_Print(Exercise(Seq(650, rink), Seq(650, rink), Seq(650, rink), Seq(650, rink), Seq(650, rink))))));
		// The last sequence's further surfaces each take a page of their own.
		Exercice ex = Exercise(Seq(650, new Size(1000, 500), new Size(500, 500), new Size(500, 250)), Seq(200));
		ex.DispRinkOnly = true;
		Assert.Equal(3, PrintedPages(Page(new ExercForm_Print(ex))));
		SeanceEntrainement plan = new SeanceEntrainement { Title = "plan" };
		plan.addExercice(Exercise(Seq(650, rink), Seq(650, rink), Seq(650, rink), Seq(650, rink)));
		Assert.Equal(2, PrintedPages(Page(new PractForm_Print(plan))));
	}

	[Fact]
	public void PracticePlanPrintsItsHeaderOnTheFirstPageAndEverySequenceOnce()
	{
		Size rink = new Size(1800, 610);
		SeanceEntrainement plan = new SeanceEntrainement { Title = "plan", EntetePresent = true };
		plan.Entete.Sequence = Seq(400, new Size(1800, 360));
		plan.addExercice(Exercise(Seq(650, rink), Seq(650, rink), Seq(650, rink)));
		plan.addExercice(Exercise(Seq(650, rink), Seq(650, rink), Seq(650, rink)));
		PractForm_Print doc = Page(new PractForm_Print(plan));
		Assert.Equal(3, doc.numOfPages);
		Assert.Equal(new[] { 3, 3, 1 }, Outlines(doc, 500).ConvertAll(p => p.Count));
	}
}
