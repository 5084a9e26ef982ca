// Stand-in for the wPDF component (not served): it writes a real PDF file through PDFsharp, one page
// for each StartPage, of the size given in points, with the page's bitmap drawn over the whole page.
// SetLicense is the licence check: it refuses unless a test's own call has set licensed.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace wPDF
{
	public enum eDevMode { pdfWriterMode }

	public enum ePDFOptions { pdfTextEnabled }

	public class PDFControl
	{
		internal static bool licensed;

		private PdfDocument document;
		private PdfPage page;
		private string fileName;

		public eDevMode PDFMode { get; set; }

		public ePDFOptions PDFOptions { get; set; }

		public bool SetLicense(string name, string key, uint code)
		{
			return licensed;
		}

		public bool BeginDoc(string file)
		{
			fileName = file;
			document = new PdfDocument();
			return true;
		}

		public void StartPage(int width, int height, bool rotated)
		{
			page = document.AddPage();
			page.Width = XUnit.FromPoint(width);
			page.Height = XUnit.FromPoint(height);
		}

		public void DrawImage(Bitmap bmp)
		{
			MemoryStream png = new MemoryStream();
			bmp.Save(png, ImageFormat.Png);
			png.Position = 0;
			using (XGraphics gfx = XGraphics.FromPdfPage(page))
			using (XImage image = XImage.FromStream(png))
			{
				gfx.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
			}
		}

		public void EndPage()
		{
			page = null;
		}

		public void EndDoc()
		{
			document.Save(fileName);
			document = null;
		}
	}
}
