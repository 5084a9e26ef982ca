/*
 * Base PrintDocument for the print manager: it keeps the state shared across a print job (page
 * count, current page, page range, scale, printable rectangle, header height) in public fields,
 * and gives no-op defaults that a subclass overrides to lay out and draw pages.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace QuabeLix.PrintManager
{
	public class Form_Print: PrintDocument
	{
		public	int			numOfPages;
		public	int			currentPage;
		public	int			seqsToPrint;
		public	int			printStartPage, printEndPage;
		public	float		printScale;
		public	Rectangle	printRect;
		public	int			printPageHeadHeight;

		public Form_Print()
		{

		}

        public virtual bool DispRinkOnly
        {
            get { return false; }
            set { }
        }

		public virtual void PrintForm( ){}
		public virtual void PDFForm( ){}
        public virtual void PDFPage(Graphics g, int pageNum) { }

        protected override void OnPrintPage(PrintPageEventArgs ev){}

		public virtual void PreviewPage( Graphics g, int pageNum, float prevBoxScale ){}

		public virtual int NumOfPagesReq( bool ToPDF ){ return 1; }
	}
}
