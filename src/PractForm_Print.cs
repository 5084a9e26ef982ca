using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Printing;
using QuabeLix.DrawTools.ObjectsDessinables;
using QuabeLix.DrawTools.Draw;
using QuabeLix.DrawTools.Utils;
using QuabeLix.DrawTools;
using QuabeLix.Utils;
using QuabeLix.App_Manager;

namespace QuabeLix.PrintManager
{
	/// <summary>
	/// This class is printing the 'Exercice' & 'Sequence'
	/// </summary>
	public class PractForm_Print : Form_Print
	{
		private SeanceEntrainement	seanceToPrint;
		private  int drillsToPrint;

		public PractForm_Print(practForm pForm)
		{
			// The session is serialized to XML and reloaded so the printed copy is separate from
			// the one being edited on the form.
			string s = pForm.Seance1.toXML();
			XmlToDDObject xmlLoader = new XmlToDDObject();
			seanceToPrint = xmlLoader.loadXMLSeanceEntrainement(s);

			// Both counts are taken once here, so sequences added to the session later are not
			// seen by this print job.
			drillsToPrint = seanceToPrint.ExerciceCount();
			seqsToPrint = seanceToPrint.SequenceCount();
		}

		/// <summary>
		/// Same setup as the form constructor, for a session that is not open in a form.
		/// </summary>
		public PractForm_Print(SeanceEntrainement seance)
		{
			string s = seance.toXML();
			XmlToDDObject xmlLoader = new XmlToDDObject();
			seanceToPrint = xmlLoader.loadXMLSeanceEntrainement(s);

			drillsToPrint = seanceToPrint.ExerciceCount();
			seqsToPrint = seanceToPrint.SequenceCount();
		}


        /// <summary>
        /// A practice plan always prints whole sequences, so this reports false and ignores any
        /// value set.
        /// </summary>
        public override bool DispRinkOnly
		{
			get
			{
				return false;
			}
			set
			{
				//No obvious value here, leaving off
			}
		}


		/// <summary>
		/// Page count and the From/To range are set before Print() so OnPrintPage starts at the
		/// first requested page and knows where to stop.
		/// </summary>
		public override void PrintForm()
		{
			numOfPages = NumOfPagesReq(false);
			printStartPage = PrinterSettings.FromPage;
			printEndPage = PrinterSettings.ToPage;
			// FromPage and ToPage stay zero until a page range is set; zero then means all pages.
			if (printStartPage == 0)
				printStartPage = 1;
			if (printEndPage == 0)
				printEndPage = numOfPages;
			currentPage = printStartPage;

			try
			{
				Print();

			}

			catch (Exception e)
			{
				MessageBox.Show("An error occurred printing the file - " + e.Message);
			}
		}

		/// <summary>
		/// NumOfPagesReq is run again on every page because it refreshes printScale and printRect,
		/// which PrintOnePage reads.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs ev)
		{
			try
			{
				// Mono hands every page the same Graphics, so this page's transforms are undone after it.
				System.Drawing.Drawing2D.GraphicsState pageState = ev.Graphics.Save();
				NumOfPagesReq(false);
				// The rectangle width and height run from the margin to the page edge, so the
				// right and bottom margins are not subtracted here.
				ev.HasMorePages = PrintOnePage(ev.Graphics, new Rectangle(ev.MarginBounds.Left, ev.MarginBounds.Top, ev.PageBounds.Width - ev.MarginBounds.Left, ev.PageBounds.Height - ev.MarginBounds.Top), 0);
				ev.Graphics.Restore(pageState);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show("An error occurred printing page:" + currentPage.ToString() + e.Message);
				ev.HasMorePages = false;
			}
		}

        /// <summary>
        /// Draws one page into the preview box; pageNum is taken as 1-based like the printed page
        /// numbers.
        /// </summary>
        public override void PreviewPage(Graphics g, int pageNum, float prevBoxScale)
		{

			try
			{
				NumOfPagesReq(false);
				currentPage = pageNum;

				// A zero scale is skipped so the preview is not collapsed to nothing.
				if (prevBoxScale != 0)
				{
					// Change to mimic print scale
					g.ScaleTransform(prevBoxScale, prevBoxScale);    
				}

				// The rectangle is filled with the four margins; PrintOnePage only uses its Left
				// and Top.
				PrintOnePage(g, new Rectangle(DefaultPageSettings.Margins.Left, DefaultPageSettings.Margins.Top, DefaultPageSettings.Margins.Right, DefaultPageSettings.Margins.Bottom), prevBoxScale);
			}

			catch (Exception e)
			{
				MessageBox.Show("An error occurred printing page:" + currentPage.ToString() + e.Message);
			}
		}

		/// <summary>
		/// The flag is raised for the whole page render and lowered after it, including when the
		/// render throws, since the catch does not rethrow.
		/// </summary>
		public override void PDFPage (Graphics g, int pageNum)
		{
			BigBoss.PrintingPDF = true;
			try
			{
				NumOfPagesReq(true);
				currentPage = pageNum;

				PrintOnePage(g, new Rectangle(DefaultPageSettings.Margins.Left, DefaultPageSettings.Margins.Top, DefaultPageSettings.Margins.Right, DefaultPageSettings.Margins.Bottom), 1);
			}

			catch (Exception e)
			{
				MessageBox.Show("An error occurred while creating the PDF file:" + currentPage.ToString() + e.Message);
			}
			BigBoss.PrintingPDF = false;
		}

		/// <summary>
		/// Print one page of document
		/// </summary>
		/// <param name="g">graphics object in which to print</param>
		/// <param name="marginRect">usable page area</param>
		protected bool PrintOnePage(Graphics g, Rectangle marginRect, float prevBoxScale)
		{
			Rectangle currentRect;
			GraphicsContainer transState;
			float currentHeight = 0, initialHDelta = 0;
			int flagPage = 0, h = 0,seqStart = 0,seqCounter = 0;
			bool armBreak;
			StringFormat format = new StringFormat();
			DateTime thedate = DateTime.Now;

			try
			{
				// is printPageHead set? If not,printPageHeadHeight=0
				if (PrintManagerPrefs.PrintPageHead)
					printPageHeadHeight = 30;
				else
					printPageHeadHeight = 0;

				// is it the first page?
				if (numOfPages > 1 && currentPage  != 1 )
				{
					// NO, find proper position on page
					// need to count Seances pages
					flagPage = 1;
					// The page header height is added first, as every page carries it.
					currentHeight = printPageHeadHeight * printScale;

					armBreak = false;
					if (seanceToPrint.EntetePresent)
						currentHeight += seanceToPrint.Entete.Dimension.Height * printScale;

					for (h=0;h<drillsToPrint;h++)
					{
						seqStart = 0;
						for (seqCounter=0;seqCounter<seanceToPrint.getExercice(h).sequenceCount();seqCounter++)
						{
							currentHeight += seanceToPrint.getExercice(h).getExerciSeq(seqCounter).OrgSize.Height * printScale;

							if (currentHeight > printRect.Height)
							{
								flagPage += 1;
								// now check if we're on the first page to print
								if (flagPage == currentPage)
								{

									// if we are, seqStart and seqCounter are at the start of the page
									armBreak = true;
									break;
								}
								else
								{
									// if not, we have to reevaluate from this sequence and start counting
									currentHeight = printPageHeadHeight * printScale + seanceToPrint.getExercice(h).getExerciSeq(seqCounter).OrgSize.Height * printScale;
								}
							}
						}
						if (armBreak )
							break;
					}
					// The loop went through every sequence without reaching the asked page, so the
					// page does not exist and nothing is drawn.
					if (!armBreak)
						// if we're here, it means we've engulfed all the drills without finding
						// the correct page - show doesn't exist (can happen on pdf file / preview box on screen)
						return false;
				}

				//if we're on the first page to print, start printing at the first sequence 
				int drillStart = h;
				seqStart = seqCounter;

				Font printFont = new Font("Arial", 10);
				Font smallFont = new Font("Times New Roman", 8);
				SolidBrush brush = new SolidBrush(Color.Black);

				int lfx = DefaultPageSettings.Margins.Left;
				int rtx = DefaultPageSettings.Bounds.Width - DefaultPageSettings.Margins.Right;
				int lfy = DefaultPageSettings.Margins.Top;
				int wd = DefaultPageSettings.Bounds.Width - DefaultPageSettings.Margins.Left - DefaultPageSettings.Margins.Right;
				// cp is half the usable width and fx a quarter of it; the header columns are sized
				// from these. On a 850-wide page with 50 margins, cp is 375 and fx 187.
				int cp = (DefaultPageSettings.Bounds.Width - DefaultPageSettings.Margins.Left - DefaultPageSettings.Margins.Right) / 2;
				int fx = cp / 2;
				// The double rule sits 10 units above the bottom of the header band.
				int yOffset = DefaultPageSettings.Margins.Top + (printPageHeadHeight - 10);
				Pen printPen = new Pen(new SolidBrush(Color.Black), 1);

				if (printPageHeadHeight != 0)
				{
					// print the header
					if (PrintManagerPrefs.PrintPageTitle)
					{
						// if too long, use the smaller font
						string str = PrintManager_Ressource.getStringValue("PractForm_Print.printHeadTitle_Text") + seanceToPrint.Title;
						format.Alignment = StringAlignment.Near;
						SizeF stringSize = g.MeasureString(str, printFont);

						// The title can take the whole width only when no date or page count
						// shares the line; otherwise it is limited to the space left beside them.
						int limit;
						if (PrintManagerPrefs.PrintPageDate)
							limit = cp;
						else if (PrintManagerPrefs.PrintPageOf)
							limit = wd - fx;
						else
							limit = wd;

						// Text that does not fit is switched to the smaller font, not clipped or
						// wrapped.
						if ((int)stringSize.Width < limit)
							g.DrawString(str, printFont, brush, lfx, lfy, format);
						else
							g.DrawString(str, smallFont, brush, lfx, lfy, format);
					}

					if (PrintManagerPrefs.PrintPageDate)
					{
						string str = thedate.ToString("g");
						format.Alignment = StringAlignment.Center;
						SizeF stringSize = g.MeasureString(str, printFont);

						int limit;
						if (PrintManagerPrefs.PrintPageOf)
							limit = fx;
						else
							limit = cp;

						// The date is centred on lfx + cp, the middle of the usable width.
						if ((int)stringSize.Width < limit)
							g.DrawString(str, printFont, brush, lfx + cp, lfy, format);
						else
							g.DrawString(str, smallFont, brush, lfx + cp, lfy, format);
					}

					if (PrintManagerPrefs.PrintPageOf)
					{
						// if too long, use the smaller font
						string str = PrintManager_Ressource.getStringValue("PractForm_Print.printHeadPage_Text") + currentPage.ToString() + 
							PrintManager_Ressource.getStringValue("PractForm_Print.printHeadPageOf_Text") + numOfPages.ToString();
						// Far alignment at rtx right-aligns the page count on the right margin.
						format.Alignment = StringAlignment.Far;
						SizeF stringSize = g.MeasureString(str, printFont);
						if ((int)stringSize.Width < fx)
							g.DrawString(str, printFont, brush, rtx, lfy, format);
						else
							g.DrawString(str, smallFont, brush, rtx, lfy, format);
					}

					if (PrintManagerPrefs.PrintPageTitle || PrintManagerPrefs.PrintPageDate || PrintManagerPrefs.PrintPageOf)
					{
						g.DrawLine(printPen, new Point(lfx, yOffset), new Point(rtx, yOffset));
						g.DrawLine(printPen, new Point(lfx, yOffset + 3), new Point(rtx, yOffset + 3)); //double underline
					}
				}

				// From here, coordinates are divided by printScale so that the shapes are drawn at
				// sequence scale.
				g.ScaleTransform(printScale,printScale);
				
				// now print the sequences
				initialHDelta = printPageHeadHeight * printScale;

				// The header block (Entete) is printed only on page 1; other pages counted its
				// height only while finding their start.
				if (seanceToPrint.EntetePresent && (currentPage == 1))
				{
					// The container keeps each translation local, so every sequence is placed from
					// the page origin and not from the previous one.
					transState = g.BeginContainer();
					currentRect = new Rectangle((int)(marginRect.Left / printScale), (int)((marginRect.Top + initialHDelta) / printScale), 0, 0);
					g.TranslateTransform(marginRect.Left / printScale, (marginRect.Top + initialHDelta) / printScale);
					// PrintIt now accounts ONLY for the shape itself
					seanceToPrint.Entete.Sequence.PrintIt(g, currentRect, printScale, marginRect, prevBoxScale, 0);
					g.EndContainer(transState);

					initialHDelta += seanceToPrint.Entete.Dimension.Height * printScale;			// add height of sequence to page height
				}

				currentHeight = initialHDelta;

				for (h=drillStart;h<drillsToPrint ;h++)
				{
					for (seqCounter=seqStart;seqCounter<seanceToPrint.getExercice(h).sequenceCount();seqCounter++)
					{
						// Only the first drill drawn resumes at seqStart; later drills start at
						// sequence 0.
						seqStart = 0;		// reset seqStart to 0 if it has changed originaly
						currentHeight += seanceToPrint.getExercice(h).getExerciSeq(seqCounter).OrgSize.Height * printScale;

						// This sequence does not fit; currentPage moves to the next page and
						// drawing stops. The caller is told to continue only while the next page
						// is within the range.
						if (currentHeight > printRect.Height)
						{
							currentPage++;
							if (currentPage <= printEndPage)
								return true;
							return false;
						}
						//Calculate the current sheet rectangle
						transState = g.BeginContainer();
		                currentRect = new Rectangle((int)(marginRect.Left / printScale), (int)((marginRect.Top + initialHDelta) / printScale),0 , 0);
			            g.TranslateTransform(marginRect.Left / printScale, (marginRect.Top + initialHDelta) / printScale);

						// PrintIt now accounts ONLY for the shape itself
						seanceToPrint.getExercice(h).getExerciSeq(seqCounter).PrintIt(g,currentRect,printScale,marginRect,prevBoxScale, 0);
						g.EndContainer(transState);
						initialHDelta += seanceToPrint.getExercice(h).getExerciSeq(seqCounter).OrgSize.Height * printScale;			// add height of sequence to page height
					}
				}

				// Every remaining sequence was drawn, so this was the last page.
				return false;
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occurred printing page:" + currentPage.ToString() + e.Message);
				return false;
			}
		}

		/// <summary>
		///	Will determine the total no of Pages required selected set of pages to print the entire
		///	practice plan
		/// </summary>
		public override int NumOfPagesReq(bool ToPDF)
		{
			// set dimentions to 1*1 just to avoid a divide by zero error...
			int largestWidth = 1, largestHeight = 1, h,i,pageCounter;
			float currentHDelta = 0;

			// is printPageHead set? If not,printPageHeadHeight=0
			if (PrintManagerPrefs.PrintPageHead)
				printPageHeadHeight = 30;
			else
				printPageHeadHeight = 0;

			// the first thing to do is to find the biggest sequence and use her dimension
			// to set the scale factor
			if (seanceToPrint.EntetePresent)
			{
				largestWidth = Math.Max(largestWidth, seanceToPrint.Entete.Dimension.Width);
				largestHeight = Math.Max(largestHeight, seanceToPrint.Entete.Dimension.Height);
			}

			for (h=0;h<drillsToPrint;h++)
					{
						for (i=0;i<seanceToPrint.getExercice(h).sequenceCount();i++)
						{
							largestWidth = Math.Max(largestWidth, seanceToPrint.getExercice(h).getExerciSeq(i).OrgSize.Width);
							largestHeight = Math.Max(largestHeight, seanceToPrint.getExercice(h).getExerciSeq(i).OrgSize.Height);
						}
					}
			// set up the rectangle that defines the print area
			printRect = DefaultPageSettings.Bounds;
			printRect.X = DefaultPageSettings.Margins.Left;
			printRect.Y = DefaultPageSettings.Margins.Top;
			printRect.Width -= (DefaultPageSettings.Margins.Left
				+ DefaultPageSettings.Margins.Right);
			printRect.Height -= (DefaultPageSettings.Margins.Top
				+ DefaultPageSettings.Margins.Bottom);

			// now calculate a scale factor so that the biggest sequence fits in one page 
			// width is adjusted so that we dont need to scroll the page in the preview box
			// on screen - will be irrelevant on printout due to difference in aspect ratio
			printScale = (float)printRect.Width / largestWidth;
			if ((largestHeight * printScale) > printRect.Height)
				printScale = (float)printRect.Height / (largestHeight + printPageHeadHeight);

			pageCounter = 1;

			currentHDelta = printPageHeadHeight * printScale;
			if (seanceToPrint.EntetePresent)
				currentHDelta += seanceToPrint.Entete.Dimension.Height * printScale;

			for (h=0;h<drillsToPrint;h++)
			{
				for (i=0;i<seanceToPrint.getExercice(h).sequenceCount();i++)
				{
					currentHDelta += seanceToPrint.getExercice(h).getExerciSeq(i).OrgSize.Height * printScale;

					if (currentHDelta > printRect.Height)
					{
						pageCounter++;
						// Same break rule as PrintOnePage; keep the two in step or page numbers
						// and content will not match.
						currentHDelta = printPageHeadHeight * printScale + seanceToPrint.getExercice(h).getExerciSeq(i).OrgSize.Height * printScale;
					}
				}
			}
			return pageCounter;
		}
	}
}
