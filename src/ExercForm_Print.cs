/*
 * Prints, previews and renders to PDF an exercice made of sequences, laying them out page by page
 * on top of the PrintDocument machinery in Form_Print. NumOfPagesReq runs first on every path: it
 * sets printRect, printPageHeadHeight and printScale and returns the page count. PrintOnePage then
 * relies on those fields plus currentPage to find where the page starts, draw the optional header
 * and draw each sequence through its PrintIt. In normal mode sequences are stacked down the page
 * at one shared scale; in rink-only mode each surface of every non-legend sequence gets its own
 * page and its own scale. PrintOnePage advances currentPage when it runs off a page, and its
 * result drives HasMorePages during real printing.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using QuabeLix.DrawTools.Draw;
using QuabeLix.DrawTools.Utils;
using QuabeLix.App_Manager;


namespace QuabeLix.PrintManager
{
	public class ExercForm_Print : Form_Print
	{
        /// <summary>
        /// The exercice that every page is laid out from, set in the constructors and read by all
        /// the layout methods, including its DispRinkOnly flag that switches between stacked and
        /// one-surface-per-page layout.
        /// </summary>
        private Exercice exercToPrint;

        /// <summary>
        /// Builds the printed exercice by serializing the form's Exerc1 to XML and loading it back
        /// through XmlToDDObject, so layout reads whatever object loadXMLExercice returns.
        /// seqsToPrint is read once here and bounds every sequence loop below.
        /// </summary>
        public ExercForm_Print(ExercForm pForm)
        {
            String tmpExercString;
            XmlToDDObject tmpXmlToDDObj = new XmlToDDObject();

            // get current conteneur exercice(pForm) XML string (toXML) and
            //   create a exercice object (loadXMLExercice) from it and
            //   assign it to exercToPrint variable
            // ==========================================================
            tmpExercString = pForm.Exerc1.toXML();
            exercToPrint = tmpXmlToDDObj.loadXMLExercice(tmpExercString);

            seqsToPrint = exercToPrint.sequenceCount();
        }

        /// <summary>
        /// Same XML round trip as the form constructor, for callers that hold an Exercice directly.
        /// </summary>
        public ExercForm_Print(Exercice Ex)
        {
            String tmpExercString;
            XmlToDDObject tmpXmlToDDObj = new XmlToDDObject();

            // get the exercice (Ex) XML string (toXML) and
            //   create a exercice object (loadXMLExercice) from it and
            //   assign it to exercToPrint variable
            // ==========================================================
            tmpExercString = Ex.toXML();
            exercToPrint = tmpXmlToDDObj.loadXMLExercice(tmpExercString);

            seqsToPrint = exercToPrint.sequenceCount();
        }

        /// <summary>
        /// Reads and writes the flag on the printed exercice, so changing it alters the layout and
        /// page count computed by the next NumOfPagesReq call.
        /// </summary>
        public override bool DispRinkOnly
        {
            get { return exercToPrint.DispRinkOnly; }
            set { exercToPrint.DispRinkOnly = value; }
        }

        /// <summary>
        /// Entry point for real printing: computes the page count, turns the printer's page range
        /// into printStartPage and printEndPage, then starts PrintDocument.Print, which calls
        /// OnPrintPage once per page until HasMorePages is false.
        /// </summary>
        public override void PrintForm()
        {
            currentPage = 1;

            // Runs with currentPage already 1, so in rink-only mode the scale computed here
            // belongs to the first surface; OnPrintPage recomputes it for each page. It also fills
            // printRect, which every layout test reads.
            numOfPages = NumOfPagesReq(false);
            printStartPage = PrinterSettings.FromPage;
            printEndPage = PrinterSettings.ToPage;

            // FromPage and ToPage stay zero until a page range is set; zero then means all pages.
            if (printStartPage == 0)
                printStartPage = 1;
            if (printEndPage == 0)
                printEndPage = numOfPages;

            // Printing starts at FromPage.
            currentPage = printStartPage;

            try
            {
                // Print sends pages to the printer and raises OnPrintPage for each one; any
                // exception it throws is only shown to the user and this method then returns
                // normally.
                Print();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred printing the file - " + ex.Message);
            }
        }

        /// <summary>
        /// Called by the PrintDocument machinery for each page. currentPage is not set here: it
        /// starts at printStartPage from PrintForm and each PrintOnePage call moves it forward, so
        /// pages come out in order only because the calls arrive in sequence.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs ev)
        {
            try
            {
                // Mono hands every page the same Graphics, so this page's transforms are undone after it.
                System.Drawing.Drawing2D.GraphicsState pageState = ev.Graphics.Save();
                // Recomputes printRect and printScale for the page about to print; in rink-only
                // mode each surface has its own scale, so this must run after currentPage has
                // moved on and before drawing. The page count it returns is discarded.
                NumOfPagesReq(false);
                // The layout rectangle runs from the top-left margin to the far edge of the page,
                // so its width and height take in the right and bottom margins as well.
                // PrintOnePage advances currentPage itself and reports false once currentPage
                // passes printEndPage or the content runs out.
                ev.HasMorePages = PrintOnePage(ev.Graphics, 
                    new Rectangle(ev.MarginBounds.Left,
                    ev.MarginBounds.Top,
                    ev.PageBounds.Width - ev.MarginBounds.Left,
                    ev.PageBounds.Height - ev.MarginBounds.Top),
                    0);
                ev.Graphics.Restore(pageState);
            }
            catch (Exception ex)
            {
                // On failure the message names the page and HasMorePages is cleared, which ends
                // the print job instead of retrying the same page.
                MessageBox.Show("An error occurred printing page:" +currentPage.ToString() + ex.Message);
                ev.HasMorePages = false;
            }
        }

        /// <summary>
        /// Draws one page into a preview box. Unlike printing it sets currentPage directly from
        /// pageNum, so pages can be shown in any order, and it ignores the PrintOnePage result,
        /// which only matters for continuous printing.
        /// </summary>
        public override void PreviewPage(Graphics g, int pageNum, float prevBoxScale)
        {
            try
            {
                currentPage = pageNum;

                NumOfPagesReq(false);

                // A zero prevBoxScale leaves the Graphics unscaled; otherwise the whole page,
                // header included, is scaled by that factor, and the same value is passed through
                // PrintOnePage to each sequence's PrintIt.
                if (prevBoxScale != 0) 
                {
                    g.ScaleTransform(prevBoxScale, prevBoxScale);
                }

                // PrintOnePage itself reads only Left and Top of this rectangle, as the drawing
                // origin, and hands the whole rectangle on to each sequence's PrintIt.
                PrintOnePage(g, 
                    new Rectangle(DefaultPageSettings.Margins.Left,
                    DefaultPageSettings.Margins.Top,
                    DefaultPageSettings.Margins.Right, 
                    DefaultPageSettings.Margins.Bottom), 
                    prevBoxScale);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred printing page:" + currentPage.ToString() + ex.Message);
            }
        }

        /// <summary>
        /// Renders a single page onto a Graphics supplied by the caller. BigBoss.PrintingPDF is
        /// raised for the whole call and lowered after the catch, so it is reset even when drawing
        /// fails, because the catch swallows the exception.
        /// </summary>
        public override void PDFPage(Graphics g, int pageNum)
        {
            BigBoss.PrintingPDF = true;
            try
            {
                // currentPage is set first, as in PreviewPage, so in rink-only mode the scale
                // comes from this page's surface.
                currentPage = pageNum;
                NumOfPagesReq(true);
                // Passes 1 as prevBoxScale, where preview passes its box scale and printing passes
                // 0.
                PrintOnePage(g,
                    new Rectangle(DefaultPageSettings.Margins.Left,
                    DefaultPageSettings.Margins.Top,
                    DefaultPageSettings.Margins.Right,
                    DefaultPageSettings.Margins.Bottom),
                    1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred while creating the PDF file:" + currentPage.ToString() + ex.Message);
            }
            BigBoss.PrintingPDF = false;
        }

        /// <summary>
        /// Draws the page numbered currentPage onto g and returns true only when it ran off the
        /// bottom and the next page is still within printEndPage. It reads printRect, printScale
        /// and numOfPages as left by the latest NumOfPagesReq, so that call must come first.
        /// Vertical positions are kept in unscaled page units and divided by printScale only when
        /// turned into drawing coordinates. A false result means the content ran out, the range
        /// ended, the page start could not be found or an error was shown.
        /// </summary>
        protected bool PrintOnePage(Graphics g, Rectangle marginRect, float prevBoxScale)
        {
            Rectangle iRect;
            System.Drawing.Drawing2D.GraphicsContainer GC;

            // tmpSeqSkipped becomes the first sequence drawn on this page and tmpIsSurface the
            // surface index within it; both stay 0 unless the search below moves them.
            int tmpSeqPrinted, tmpSeqChk, tmpSeqSkipped = 0, tmpIsSurface = 0;
            String tmpStr;
            float tmpFloat, pgHeight;
            SizeF tmpSizeF;
            Font regularFont, smallFont;
            SolidBrush blackBrush;
            StringFormat sFormat = new StringFormat();

            int tmpHeadLeft, tmpHeadRight, tmpHeadBottom, tmpHeadWidth,
                tmpHeadMiddle, tmpHeadMiddleLrg, tmpStringLen;

            Pen blackPen;

            //	Retrieve today date
            // ==========================================================
            System.DateTime tmpToday = System.DateTime.Now;


            try
            {
                //	Can we print the Page Header?
                // ==========================================================
                if (PrintManagerPrefs.PrintPageHead)
                {
                    // Header height in page units; NumOfPagesReq sets the same value, and both
                    // must agree or the page breaks found here will differ from the page count.
                    printPageHeadHeight = 30;

                }
                else
                {
                    printPageHeadHeight = 0;
                }

                // Keep track of sequences skipped
                // ==========================================================
                tmpSeqSkipped = 0;

                // Skip the sequences that were printed on the previous page
                // ==========================================================
                if ((numOfPages > 1) && (currentPage != 1))
                {
                    // tmpSeqPrinted counts pages while walking the sequences from the start of the
                    // exercice, and tmpSeqChk stays 1 until the sequence that opens currentPage is
                    // found.
                    tmpSeqPrinted = 1;
                    tmpSeqChk = 1;
                    tmpIsSurface = 0;
                    // The header is counted once per page, unscaled in page units, as the drawing
                    // below and NumOfPagesReq count it.
                    pgHeight = printPageHeadHeight;
                    tmpSeqSkipped = 0;

                    // Replays the page-break rule of NumOfPagesReq: sequence heights are added
                    // until one overflows printRect.Height, which opens a new page. Example with
                    // header 30, printRect.Height 1000, scale 1 and sequences 400 tall: running
                    // totals 430, 830, then 1230 overflows at sequence 2, so page 2 starts at
                    // sequence 2.
                    for (; tmpSeqSkipped < seqsToPrint; tmpSeqSkipped++)
                    {
                        if (exercToPrint.DispRinkOnly == false)
                        {
                            pgHeight = pgHeight + exercToPrint.getExerciSeq(tmpSeqSkipped).OrgSize.Height * printScale;
                        }
                        else
                        {
                            // In rink-only mode one pass counts surfaces of non-legend sequences
                            // in order, the same numbering NumOfPagesReq uses, until the count
                            // equals currentPage; that sequence becomes tmpSeqSkipped and the loop
                            // variable tmpIsSurface is left on the matching surface.
                            int tmpSurfSkipped = 0;

                            for (int sq = 0; sq < seqsToPrint; sq++)
                            {
                                if (exercToPrint.getExerciSeq(sq).IamLegend == false &&
                                    exercToPrint.getExerciSeq(sq).getSurfCount() != 0)
                                {
                                    for (tmpIsSurface = 0;
                                         tmpIsSurface < exercToPrint.getExerciSeq(sq).getSurfCount();
                                         tmpIsSurface++)
                                    {
                                        tmpSurfSkipped++;

                                        if (tmpSurfSkipped == currentPage)
                                        {
                                            pgHeight = pgHeight + exercToPrint.getExerciSeq(sq).getSurface(tmpIsSurface).SizeSurface.Height * printScale;
                                            tmpSeqChk = 0;
                                            break;
                                        }
                                    }

                                    if (tmpSeqChk == 0)
                                    {
                                        tmpSeqSkipped = sq;
                                        break;
                                    }
                                }
                                else if (exercToPrint.getExerciSeq(sq).IamLegend == false)
                                {
                                    // Non-legend sequences with no surface add a single unit and
                                    // take no page of their own.
                                    pgHeight = pgHeight + 1;
                                }
                            }
                        }

                        if (tmpSeqChk == 0)
                        {
                            break;
                        }
                        else if (pgHeight > printRect.Height)
                        {
                            // A break falls before sequence tmpSeqSkipped; if that break opens
                            // currentPage the search stops with this sequence first on the page.
                            tmpSeqPrinted++;

                            if (tmpSeqPrinted == currentPage)
                            {
                                tmpSeqChk = 0;
                                break;
                            }
                            else
                            {
                                // Otherwise the overflowing sequence becomes the first on the
                                // following page, so the running height restarts at the header
                                // plus its own height.
                                if (exercToPrint.DispRinkOnly == false)
                                {
                                    pgHeight = printPageHeadHeight + exercToPrint.getExerciSeq(tmpSeqSkipped).OrgSize.Height * printScale;
                                }
                                else if (exercToPrint.getExerciSeq(tmpSeqSkipped).IamLegend == false &&
                                         exercToPrint.getExerciSeq(tmpSeqSkipped).getSurfCount() != 0)
                                {
                                    pgHeight = printPageHeadHeight + exercToPrint.getExerciSeq(tmpSeqSkipped).getSurface(tmpIsSurface).SizeSurface.Height * printScale;
                                }
                                else
                                {
                                    pgHeight = 1;
                                }
                            }
                        }
                    }

                    //	Did we find where the current page starts?
                    // ==========================================================
                    if (tmpSeqChk == 1)
                    {
                        // currentPage lies past the last page the content fills, so nothing is
                        // drawn and printing stops.
                        return false;
                    }
                }

                //	Set the vertical cursor position
                // ==========================================================
                pgHeight = printPageHeadHeight;

                // tmpFloat is the vertical cursor in page units below the top margin; it starts
                // under the header and grows by each drawn sequence's scaled height.
                tmpFloat = pgHeight;

                //	Define required variables
                // ==========================================================
                regularFont = new System.Drawing.Font("Arial", 10);
                smallFont = new System.Drawing.Font("Times New Roman", 8);
                blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

                // Header geometry in page units from the default page settings: the title starts
                // at the left margin, the page count is right-aligned on the right margin,
                // tmpHeadMiddleLrg is half the printable width and tmpHeadMiddle a quarter, by
                // integer division. Example: a page 850 wide with 100 margins gives width 650,
                // half 325 and quarter 162.
                tmpHeadLeft = DefaultPageSettings.Margins.Left;
                tmpHeadRight = DefaultPageSettings.Bounds.Width - DefaultPageSettings.Margins.Right;
                tmpHeadWidth = DefaultPageSettings.Bounds.Width - tmpHeadLeft - DefaultPageSettings.Margins.Right;

                tmpHeadMiddleLrg = ((DefaultPageSettings.Bounds.Width - tmpHeadLeft - DefaultPageSettings.Margins.Right) / 2);
                tmpHeadMiddle = (tmpHeadMiddleLrg / 2);

                // The double rule sits 10 units above the header's bottom, which is 20 below the
                // top margin when the header is 30 tall.
                tmpHeadBottom = (DefaultPageSettings.Margins.Top + (printPageHeadHeight - 10));
                blackPen = new Pen(new SolidBrush(Color.Black), 1);

                if (printPageHeadHeight != 0)
                {
                    //  Print the header Title and take all the remaining space
                    //      on the left
                    // ==========================================================
                    if (PrintManagerPrefs.PrintPageTitle)
                    {
                        tmpStr = PrintManager_Ressource.getStringValue("ExercForm_Print.printHeadTitle_Text") +
                            exercToPrint.ExercTitle;

                        sFormat.Alignment = StringAlignment.Near;
                        tmpSizeF = g.MeasureString(tmpStr, regularFont);

                        // The title may use half the width when the date follows it, three
                        // quarters when only the page count does, and the whole width alone; with
                        // the numbers above that is 325, 488 or 650.
                        if (PrintManagerPrefs.PrintPageDate == true)
                        {
                            tmpStringLen = tmpHeadMiddleLrg;
                        }
                        else if (PrintManagerPrefs.PrintPageOf == true)
                        {
                            tmpStringLen = tmpHeadWidth - tmpHeadMiddle;
                        }
                        else
                        {
                            tmpStringLen = tmpHeadWidth;
                        }

                        // A title as wide as its budget or wider is only switched to the smaller
                        // font, not cut or wrapped.
                        if ((int)tmpSizeF.Width < tmpStringLen)
                        {
                            g.DrawString(tmpStr, regularFont, blackBrush, tmpHeadLeft, DefaultPageSettings.Margins.Top, sFormat);
                        }
                        else
                        {
                            g.DrawString(tmpStr, smallFont, blackBrush, tmpHeadLeft, DefaultPageSettings.Margins.Top, sFormat);
                        }
                    }

                    //  Print the header Date and take half the space
                    //      in middle
                    // ==========================================================
                    if (PrintManagerPrefs.PrintPageDate)
                    {
                        // The "g" format gives the short date and time in the current culture.
                        tmpStr = tmpToday.ToString("g");

                        sFormat.Alignment = StringAlignment.Center;
                        tmpSizeF = g.MeasureString(tmpStr, regularFont);

                        // Centred on the middle of the printable width, the date may use a quarter
                        // of the width when the page count also prints and half otherwise.
                        if (PrintManagerPrefs.PrintPageOf == true)
                        {
                            tmpStringLen = tmpHeadMiddle;
                        }
                        else
                        {
                            tmpStringLen = tmpHeadMiddleLrg;
                        }

                        if ((int)tmpSizeF.Width < tmpStringLen)
                        {
                            g.DrawString(tmpStr, regularFont, blackBrush, tmpHeadLeft + tmpHeadMiddleLrg,
                                DefaultPageSettings.Margins.Top, sFormat);
                        }
                        else
                        {
                            g.DrawString(tmpStr, smallFont, blackBrush, tmpHeadLeft + tmpHeadMiddleLrg,
                                DefaultPageSettings.Margins.Top, sFormat);
                        }
                    }

                    //  Print The Page Count and take the last half of the
                    //      remaining space
                    // ==========================================================
                    if (PrintManagerPrefs.PrintPageOf)
                    {
                        tmpStr = PrintManager_Ressource.getStringValue("ExercForm_Print.printHeadPage_Text") +
                            currentPage.ToString() +
                            PrintManager_Ressource.getStringValue("ExercForm_Print.printHeadPageOf_Text") +
                            numOfPages.ToString();

                        // Far alignment at tmpHeadRight puts the text's right end on the right
                        // margin; it must fit in a quarter of the width to keep the regular font.
                        sFormat.Alignment = StringAlignment.Far;
                        tmpSizeF = g.MeasureString(tmpStr, regularFont);

                        if ((int)tmpSizeF.Width < tmpHeadMiddle)
                        {
                            g.DrawString(tmpStr, regularFont, blackBrush, tmpHeadRight,
                                DefaultPageSettings.Margins.Top, sFormat);
                        }
                        else
                        {
                            g.DrawString(tmpStr, smallFont, blackBrush, tmpHeadRight,
                                DefaultPageSettings.Margins.Top, sFormat);
                        }
                    }

                    //  Draw a line at the bottom of the header only if we printed something
                    // ==========================================================
                    if (PrintManagerPrefs.PrintPageTitle ||
                        PrintManagerPrefs.PrintPageDate ||
                        PrintManagerPrefs.PrintPageOf)
                    {
                        // Two rules 3 units apart close the header.
                        g.DrawLine(blackPen, new Point(tmpHeadLeft, tmpHeadBottom), new Point(tmpHeadRight, tmpHeadBottom));
                        g.DrawLine(blackPen, new Point(tmpHeadLeft, tmpHeadBottom + 3), new Point(tmpHeadRight, tmpHeadBottom + 3));
                    }
                }

                //  Scale the printing 
                // ==========================================================
                g.ScaleTransform(printScale, printScale, System.Drawing.Drawing2D.MatrixOrder.Prepend);

                // Everything drawn from here on is scaled by printScale, because the
                // ScaleTransform above is applied after the header; page units from tmpFloat and
                // marginRect are therefore divided by printScale before use as coordinates.
                for (int sq = tmpSeqSkipped; sq < seqsToPrint; sq++)
                {
                    // Calculate the end of the printed sequence
                    // ==========================================================
                    if (exercToPrint.DispRinkOnly == false)
                    {
                        // pgHeight becomes the page-unit bottom of this sequence if drawn here:
                        // (tmpFloat / printScale + height) * printScale, the same as tmpFloat +
                        // height * printScale.
                        pgHeight = (tmpFloat / printScale) + exercToPrint.getExerciSeq(sq).OrgSize.Height;

                        pgHeight = pgHeight * printScale;
                    }
                    else if (exercToPrint.getExerciSeq(sq).IamLegend == false &&
                             exercToPrint.getExerciSeq(sq).getSurfCount() != 0)
                    {
                        // In rink-only mode only the surface at tmpIsSurface is measured; legends
                        // and surfaceless sequences get a height of 1, so on any page taller than
                        // one unit they are drawn without triggering a break.
                        pgHeight = tmpFloat + exercToPrint.getExerciSeq(sq).getSurface(tmpIsSurface).SizeSurface.Height * printScale;
                    }
                    else
                    {
                        pgHeight = 1;
                    }

                    // We reached the bottom of the page, 
                    //	time to return so we go to the next page
                    // ==========================================================
                    if (pgHeight > printRect.Height)
                    {
                        // The sequence does not fit, so this page is done and the sequence waits
                        // for the next one; currentPage moves on and the result tells the caller
                        // whether that page is still in the range.
                        currentPage++;

                        //  Was it the last page?
                        // ==========================================================
                        if (currentPage <= printEndPage)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    //  Remember any transforms that were applied
                    // ==========================================================
                    GC = g.BeginContainer();

                    //  Define the print iRect
                    // ==========================================================
                    iRect = new Rectangle((int)(marginRect.Left / printScale),
                        (int)((marginRect.Top / printScale) + (tmpFloat / printScale)), 0, 0);

                    //  Move the cursor down
                    // ==========================================================
                    g.TranslateTransform(marginRect.Left / printScale,
                        (marginRect.Top / printScale) + (tmpFloat / printScale), System.Drawing.Drawing2D.MatrixOrder.Prepend);

                    //  Print the current sequence
                    // ==========================================================
                    exercToPrint.getExerciSeq(sq).PrintIt(g, iRect, printScale, marginRect, prevBoxScale, tmpIsSurface);

                    // The container opened before PrintIt wraps the translation to this sequence's
                    // top-left corner and whatever PrintIt applies, so ending it returns g to the
                    // plain scaled transform for the next sequence. Example: scale 0.5, margins
                    // 100 and tmpFloat 30 translate by 200 and 260 scaled units, which is 100 and
                    // 130 page units.
                    g.EndContainer(GC);

                    //  Set the vertical cursor
                    //  set the new float
                    // ==========================================================
                    if (exercToPrint.DispRinkOnly == false)
                    {
                        // The cursor moves by the scaled height of the drawn sequence, the same
                        // height the fit test above used.
                        tmpFloat = tmpFloat + exercToPrint.getExerciSeq(sq).OrgSize.Height * printScale;
                    }
                    else
                    {
                        // In rink-only mode the cursor jumps to the page bottom, so the next
                        // sequence always overflows and only one surface prints per page; that
                        // test reads the next sequence's first surface, which it always has.
                        // A further surface of this sequence takes the next page itself.
                        tmpFloat = printRect.Height;
                        if (tmpIsSurface + 1 < exercToPrint.getExerciSeq(sq).getSurfCount())
                        {
                            currentPage++;
                            return currentPage <= printEndPage;
                        }
                        // The next sequence starts again from its first surface.
                        tmpIsSurface = 0;
                    }
                }

                //  Return false because no more pages to print
                // ==========================================================
                return false;
            }
            catch (Exception ex)
            {
                // Any drawing error is shown with the page number and ends printing through the
                // false result.
                MessageBox.Show("An error occurred printing page:" + currentPage.ToString() + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Lays out the job: sets printPageHeadHeight, sets printRect to the page bounds minus
        /// margins with its corner at the top-left margin, picks printScale and returns the page
        /// count, which PrintForm stores in numOfPages.
        /// </summary>
        public override int NumOfPagesReq(bool ToPDF)
        {
            int tmpCanvasH, tmpCanvasW, tmpSeqPrinted, tmpSurfPrinted;
            float tmpSeqHeight;

            // Set the minimum Canvas Height, Width and 
            // the pgHeight to the printPageHeadHeight value.
            // ==========================================================
            tmpCanvasW = 1;
            // Canvas sizes start at 1 so the width division below never divides by zero when there
            // are no sequences or all are zero-sized.
            tmpCanvasH = 1;
            tmpSeqHeight = 0;

            // Check if we can Print the page head
            // ==========================================================
            if (PrintManagerPrefs.PrintPageHead)
            {
                printPageHeadHeight = 30;
            }
            else
            {
                printPageHeadHeight = 0;
            }

            if (exercToPrint.DispRinkOnly == false)
            {
                for (int sq = 0; sq < seqsToPrint; sq++)
                {
                    // In normal mode one scale serves every sequence, so the canvas is the widest
                    // and the tallest sequence, with the header added to the height.
                    tmpCanvasW = Math.Max(tmpCanvasW, exercToPrint.getExerciSeq(sq).OrgSize.Width);
                    tmpCanvasH = Math.Max(tmpCanvasH, exercToPrint.getExerciSeq(sq).OrgSize.Height);
                }

                tmpCanvasH = tmpCanvasH + printPageHeadHeight;
            }


            // Calculate the printing size
            // ==========================================================
            printRect = DefaultPageSettings.Bounds;
            printRect.X = DefaultPageSettings.Margins.Left;
            printRect.Y = DefaultPageSettings.Margins.Top;
            printRect.Width = printRect.Width - DefaultPageSettings.Margins.Left - DefaultPageSettings.Margins.Right;
            printRect.Height = printRect.Height - DefaultPageSettings.Margins.Top - DefaultPageSettings.Margins.Bottom;

            // Calculate the scaling required for the Legends only
            // ==========================================================
            if (exercToPrint.DispRinkOnly == false)
            {
                // The widest sequence is fitted to the printable width. Example: printRect 650 by
                // 900, header 30, widest 1300 and tallest 1000 give scale 0.5 and a canvas of 1030
                // * 0.5 = 515, which fits.
                printScale = (float)printRect.Width / tmpCanvasW;
            }
            else
            {
                // In rink-only mode the scale fits only the surface whose running number equals
                // currentPage, so it changes from page to page; if no surface matches, printScale
                // keeps its previous value.
                tmpSeqPrinted = 0;

                for (int sq = 0; sq < seqsToPrint; sq++)
                {
                    if (exercToPrint.getExerciSeq(sq).IamLegend == false &&
                        exercToPrint.getExerciSeq(sq).getSurfCount() != 0)
                    {
                        for (tmpSurfPrinted = 0;
                             tmpSurfPrinted < exercToPrint.getExerciSeq(sq).getSurfCount();
                             tmpSurfPrinted++)
                        {
                            tmpSeqPrinted++;

                            //  Use the page number as flag to set printScale
                            // ==========================================================
                            if (tmpSeqPrinted == currentPage)
                            {
                                printScale = (float)printRect.Width / exercToPrint.getExerciSeq(sq).getSurface(tmpSurfPrinted).SizeSurface.Width;
                                tmpCanvasW = exercToPrint.getExerciSeq(sq).getSurface(tmpSurfPrinted).SizeSurface.Width;
                                tmpCanvasH = exercToPrint.getExerciSeq(sq).getSurface(tmpSurfPrinted).SizeSurface.Height;

                                // A surface too tall at the width-fitting scale is fitted instead
                                // to the height left under the header, less 2 units.
                                if ((exercToPrint.getExerciSeq(sq).getSurface(tmpSurfPrinted).SizeSurface.Height *
                                    printScale) + printPageHeadHeight > printRect.Height)
                                {
                                    printScale = ((float)(printRect.Height - printPageHeadHeight - 2) /
                                        exercToPrint.getExerciSeq(sq).getSurface(tmpSurfPrinted).SizeSurface.Height);
                                }

                                // The break leaves only the surface loop; later sequences are
                                // still scanned, but their numbers are already above currentPage.
                                break;
                            }
                        }
                    }
                }
            }

            if (exercToPrint.DispRinkOnly == false && (tmpCanvasH * printScale > printRect.Height))
            {
                // Example: a tallest sequence of 2000 with the numbers above gives 2030 * 0.5 =
                // 1015, over 900, so the scale becomes (900 - 30 - 2) / 2030, about 0.428, and the
                // width is no longer filled.
                printScale = ((float)(printRect.Height - printPageHeadHeight - 2) / tmpCanvasH);
            }


            // Count Sequences
            // ==========================================================
            tmpSeqPrinted = 1;
            tmpSeqHeight = printPageHeadHeight;

            if (exercToPrint.DispRinkOnly == false)
            {
                // Counts pages by stacking scaled heights under the header, starting a new page
                // with the overflowing sequence; the page-start search in PrintOnePage repeats
                // this rule, so both must change together. Example: header 30, height 1000 and
                // five 400-tall sequences at scale 1 give 430, 830, overflow to 430, 830, overflow
                // to 430, so 3 pages.
                for (int i = 0; i < seqsToPrint; i++)
                {
                    tmpSeqHeight = tmpSeqHeight + (float)(exercToPrint.getExerciSeq(i).OrgSize.Height * printScale);

                    if (tmpSeqHeight > printRect.Height)
                    {
                        tmpSeqPrinted++;

                        tmpSeqHeight = printPageHeadHeight +
                            exercToPrint.getExerciSeq(i).OrgSize.Height * printScale;
                    }
                }
            }
            else
            {
                // In rink-only mode each surface of a non-legend sequence is one page, and legends
                // and surfaceless sequences add none, so an exercice with no surfaces reports 0
                // pages.
                tmpSeqPrinted = 0;

                for (int i = 0; i < seqsToPrint; i++)
                {
                    if (exercToPrint.getExerciSeq(i).IamLegend == false)
                    {
                        tmpSeqPrinted = tmpSeqPrinted + exercToPrint.getExerciSeq(i).getSurfCount();
                    }
                }
            }


            // Return the number of pages required
            // ==========================================================
            return tmpSeqPrinted;
        }
	}
}
