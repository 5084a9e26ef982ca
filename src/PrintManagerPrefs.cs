/*
 * Keeps the print and PDF page preferences as static properties. Most getters read a preference by
 * key through getUserPref with a default, parse its text, and return a hard-coded default if
 * parsing throws. The two PageSettings getters refill one cached object on every read: they set
 * landscape and margins from stored values before returning it. Printer settings and the PDF paper
 * size live only in static fields and are not written through setUserPref. GetPrinterSetupInfo
 * seeds the page setup dialog from StoredPageSettings, and on OK saves the result back through the
 * same property.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;
using QuabeLix.Utils;
using QuabeLix.DrawTools.Utils;

namespace QuabeLix.PrintManager
{
	/// <summary>
	/// Stores the print and PDF page preferences.
	/// </summary>
	public class PrintManagerPrefs:UtilsPref
	{
		/// <summary>
		/// Passed as the default to getUserPref in the PrintPageHead getter.
		/// </summary>
		private static bool printPageHead=true;
		/// <summary>
		/// Kept in memory only; StoredPrinterSettings reads and writes this field with no
		/// preference call.
		/// </summary>
		private static PrinterSettings storedPrinterSettings = new PrinterSettings();
		private static PrinterSettings storedPDFPrintSettings = new PrinterSettings();
		private static PageSettings storedPDFPageSettings = new PageSettings();
		/// <summary>
		/// PaperSize dimensions are in hundredths of an inch, so 850 by 1100 is 8.5 by 11 inches.
		/// </summary>
		private static PaperSize lastUsedPDFPaperSize = new PaperSize("n/a",850,1100);
		private static PageSettings storedPageSettings = new PageSettings();

		/// <summary>
		/// Provides a way to get/set the print page title flag.
		/// </summary>
		public static bool PrintPageTitle
		{
			get
			{
				try
				{
					// bool.Parse accepts only "True" or "False", in any case; any other stored
					// text throws, and the catch then returns true.
					return bool.Parse(getUserPref("PrintPageTitle", true).ToString());
				}
				catch
				{
					return true;
				}
			}
			set{setUserPref("PrintPageTitle", value.ToString());}
		}
		/// <summary>
		/// Provides a way to get/set the print page date flag.
		/// </summary>
		public static bool PrintPageDate
		{
			get
			{
				try
				{
					return bool.Parse(getUserPref("PrintPageDate", true).ToString());
				}
				catch
				{
					return true;
				}
			}
			set{setUserPref("PrintPageDate", value.ToString());}
		}

		/// <summary>
		/// Provides a way to get/set the print page of flag (PageX of PageY).
		/// </summary>
		public static bool PrintPageOf
		{
			get
			{
				try
				{
					return bool.Parse(getUserPref("PrintPageOf", true).ToString());
				}
				catch
				{
					return true;
				}
			}
			set{setUserPref("PrintPageOf", value.ToString());}
		}
		/// <summary>
		/// printPageSettings provides a way to get/set the page settings for the
		/// print media.
		/// </summary>
		public static PageSettings StoredPageSettings
		{
			get
			{
				try
				{
					// If "Print_Landscape" does not parse, the page is set to portrait.
					storedPageSettings.Landscape = bool.Parse(getUserPref("Print_Landscape", false).ToString());
				}

				catch
				{
					storedPageSettings.Landscape = false;
				}

				// Margins come from the four printer margin preferences. The int cast truncates
				// toward zero and Math.Abs then drops the sign, so -50.7 becomes 50.
				storedPageSettings.Margins.Left = Math.Abs((int)PrinterLeftMarg);
				storedPageSettings.Margins.Right = Math.Abs((int)PrinterRightMarg);
				storedPageSettings.Margins.Top = Math.Abs((int)PrinterTopMarg);
				storedPageSettings.Margins.Bottom = Math.Abs((int)PrinterLowerMarg);
				// Every read returns the same instance, and the next read resets its orientation
				// and margins.
				return storedPageSettings;
			}

			set
			{
				// The caller's object becomes the cached instance. Its margins go to the four
				// margin preferences and its orientation to "Print_Landscape".
				storedPageSettings = value;
				PrinterLeftMarg = storedPageSettings.Margins.Left;
				PrinterRightMarg = storedPageSettings.Margins.Right;
				PrinterTopMarg = storedPageSettings.Margins.Top;
				PrinterLowerMarg = storedPageSettings.Margins.Bottom;

				setUserPref("Print_Landscape", storedPageSettings.Landscape.ToString());
			}
		}

		public enum MargingUnitType {Inch, Cm};

		public static MargingUnitType PrinterMargUnit
		{
			get
			{
				// There is no catch here, so stored text that names no MargingUnitType value makes
				// Enum.Parse throw to the caller.
				return (MargingUnitType)System.Enum.Parse(typeof(MargingUnitType), getUserPref("PrinterMargUnit", MargingUnitType.Inch).ToString());
			}
			set
			{
				setUserPref("PrinterMargUnit", value.ToString());
			}
		}

		public static float PrinterTopMarg
		{
			get
			{
				try
				{
					// The text is parsed with XmlGenUtils.XMLCulture rather than the current
					// culture, and any failure gives 50. The three margin getters below follow the
					// same rule.
					return float.Parse(getUserPref("PrinterTopMarg", 50).ToString(), XmlGenUtils.XMLCulture);
				}
				catch
				{
					return 50;
				}

			}
			set{setUserPref("PrinterTopMarg", value);}
		}

		public static float PrinterLeftMarg
		{
			get
			{
				try
				{
					return float.Parse((getUserPref("PrinterLeftMarg", 50)).ToString(), XmlGenUtils.XMLCulture);
				}
				catch
				{
					return 50;
				}

			}
			set{setUserPref("PrinterLeftMarg", value);}
		}

		public static float PrinterRightMarg
		{
			get
			{
				try
				{
					return float.Parse((getUserPref("PrinterRightMarg", 50)).ToString(), XmlGenUtils.XMLCulture);
				}
				catch
				{
					return 50;
				}
			}
			set{setUserPref("PrinterRightMarg", value);}
		}

		public static float PrinterLowerMarg
		{
			get
			{
				try
				{
					return float.Parse(getUserPref("PrinterLowerMarg", 50).ToString(), XmlGenUtils.XMLCulture);
				}
				catch
				{
					return 50;
				}
			}
			set{setUserPref("PrinterLowerMarg", value);}
		}
		/// <summary>
		/// Provides a way to get/set the print page head (page title etc) flag.
		/// </summary>
		public static bool PrintPageHead
		{
			get
			{
				try
				{
					// The default passed in is the printPageHead field, which is true.
					return bool.Parse(getUserPref("printPageHead", printPageHead).ToString());
				}
				catch
				{
					// if can't retieve, it should be true by default
					return true;
				}
			}
			set{setUserPref("printPageHead", value.ToString());}
		}
		public static PrinterSettings StoredPrinterSettings
		{
			get{return storedPrinterSettings;}
			set{storedPrinterSettings = value;}
		}

		public static PrinterSettings StoredPDFPrintSettings
		{
			get{return storedPDFPrintSettings;}
			set{storedPDFPrintSettings = value;}
		}

		public static PageSettings StoredPDFPageSettings
		{
			get{
				// Each PDF setting is parsed in its own try, so one bad value falls back to its
				// own default (portrait, or 50) without touching the others.
				try{storedPDFPageSettings.Landscape = bool.Parse(getUserPref("PDF_Landscape", false).ToString());}
				catch{storedPDFPageSettings.Landscape = false;}

				try{storedPDFPageSettings.Margins.Left = Math.Abs((int)float.Parse(getUserPref("PDFLeftMarg", 50).ToString(), XmlGenUtils.XMLCulture));}
				catch{storedPDFPageSettings.Margins.Left = 50;}

				try{storedPDFPageSettings.Margins.Right = Math.Abs((int)float.Parse(getUserPref("PDFRightMarg", 50).ToString(), XmlGenUtils.XMLCulture));}
				catch{storedPDFPageSettings.Margins.Right = 50;}

				try{storedPDFPageSettings.Margins.Top = Math.Abs((int)float.Parse(getUserPref("PDFTopMarg", 50).ToString(), XmlGenUtils.XMLCulture));}
				catch{storedPDFPageSettings.Margins.Top = 50;}

				try{storedPDFPageSettings.Margins.Bottom = Math.Abs((int)float.Parse(getUserPref("PDFLowerMarg", 50).ToString(), XmlGenUtils.XMLCulture));}
				catch{storedPDFPageSettings.Margins.Bottom = 50;}

				return storedPDFPageSettings;
			}
			set
			{
				storedPDFPageSettings = value;
				// Margins are saved as the int values of Margins, under PDF keys kept apart from
				// the printer margin keys.
				setUserPref("PDFLeftMarg", storedPDFPageSettings.Margins.Left);
				setUserPref("PDFRightMarg", storedPDFPageSettings.Margins.Right);
				setUserPref("PDFTopMarg", storedPDFPageSettings.Margins.Top);
				setUserPref("PDFLowerMarg", storedPDFPageSettings.Margins.Bottom);
				setUserPref("PDF_Landscape", storedPDFPageSettings.Landscape.ToString());
			}
		}

		public static PaperSize LastUsedPDFPaperSize
		{
			get {return lastUsedPDFPaperSize;}
			set {lastUsedPDFPaperSize = value;}
		}

		public static void GetPrinterSetupInfo()
		{
			bool metric = false;

			// System.Windows.Forms.PageSetupDialog takes by default
			// printer setting, not page settings
			System.Windows.Forms.PageSetupDialog psDialog = new System.Windows.Forms.PageSetupDialog();
			// The dialog gets the shared cached instance, so the metric scaling below changes that
			// object until the next StoredPageSettings read resets it.
			psDialog.PageSettings = PrintManagerPrefs.StoredPageSettings;

			psDialog.AllowPrinter = true;
			psDialog.AllowMargins = true;
			psDialog.AllowOrientation = true;
			psDialog.AllowPaper = true;

			// if the stored orientation is landscape, set dialog
			// to landscape
			if (PrintManagerPrefs.StoredPageSettings.Landscape)
				psDialog.PageSettings.Landscape = true;
			else
				psDialog.PageSettings.Landscape = false;

			// The PageSetupDialog in .NET, unlike the Win32 equiv, doesnt know which measurement
			// system to show on its own.
			try
			{
				// In the Windows iMeasure value, "1" means the U.S. system and any other value
				// means metric. A missing key or value throws, and the catch falls back to the
				// current region.
				if (((Registry.CurrentUser.OpenSubKey("Control Panel")).OpenSubKey("International").GetValue("iMeasure")).ToString() == "1")
					metric = false;
				else
					metric = true;

			}
			catch
			{
				// Used only when the registry lookup throws.
				metric = System.Globalization.RegionInfo.CurrentRegion.IsMetric;
			}

			if (metric)
			{
				// Each margin is multiplied by 2.54 and truncated, so 50 becomes 127 before the
				// dialog opens. On OK, the dialog's margins are saved as they stand.
				psDialog.PageSettings.Margins.Left = Math.Abs((int)(psDialog.PageSettings.Margins.Left * 2.54f));
				psDialog.PageSettings.Margins.Right = Math.Abs((int)(psDialog.PageSettings.Margins.Right * 2.54f));
				psDialog.PageSettings.Margins.Top = Math.Abs((int)(psDialog.PageSettings.Margins.Top * 2.54f));
				psDialog.PageSettings.Margins.Bottom = Math.Abs((int)(psDialog.PageSettings.Margins.Bottom * 2.54f));
			}
			//OK is presssed - getting printer setup info, put eveything in
			//psDialog.PageSettings object and copy to application storage
			if (psDialog.ShowDialog() == DialogResult.OK)
				StoredPageSettings = psDialog.PageSettings;
		}
	}
}
