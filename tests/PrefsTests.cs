using System;
using QuabeLix.DrawTools.Utils;
using QuabeLix.PrintManager;
using Xunit;

public class PrefsTests
{
	public PrefsTests()
	{
		Ui.ResetPrefs();
	}

	static void ReadBack()
	{
		AppDomain.CurrentDomain.SetData("read", PrintManagerPrefs.PrintPageDate + " " + PrintManagerPrefs.PrinterTopMarg + " " +
			PrintManagerPrefs.StoredPageSettings.Landscape + " " + PrintManagerPrefs.StoredPDFPageSettings.Margins.Left);
	}

	[Fact]
	public void PreferencesAreKeptBetweenRuns()
	{
		PrintManagerPrefs.PrintPageDate = false;
		System.Drawing.Printing.PageSettings page = PrintManagerPrefs.StoredPageSettings;
		page.Landscape = true;
		PrintManagerPrefs.StoredPageSettings = page;
		PrintManagerPrefs.PrinterTopMarg = 62.5f;
		System.Drawing.Printing.PageSettings pdfPage = PrintManagerPrefs.StoredPDFPageSettings;
		pdfPage.Margins.Left = 80;
		PrintManagerPrefs.StoredPDFPageSettings = pdfPage;

		// A new application domain starts with none of this run's state.
		AppDomain nextRun = AppDomain.CreateDomain("next run", null, AppDomain.CurrentDomain.SetupInformation);
		nextRun.DoCallBack(ReadBack);
		Assert.Equal("False 62.5 True 80", nextRun.GetData("read"));
		AppDomain.Unload(nextRun);
	}

	[Fact]
	public void BadStoredValuesFallBackEachToItsOwnDefault()
	{
		UtilsPref.setUserPref("PrintPageTitle", "maybe");
		UtilsPref.setUserPref("printPageHead", "");
		UtilsPref.setUserPref("Print_Landscape", "sideways");
		UtilsPref.setUserPref("PrinterTopMarg", "wide");
		UtilsPref.setUserPref("PrinterLeftMarg", "-30.9");
		UtilsPref.setUserPref("PDFLeftMarg", "x");
		UtilsPref.setUserPref("PDFRightMarg", "12.7");
		UtilsPref.setUserPref("PrinterMargUnit", "Metre");

		Assert.True(PrintManagerPrefs.PrintPageTitle);
		Assert.True(PrintManagerPrefs.PrintPageHead);
		Assert.False(PrintManagerPrefs.StoredPageSettings.Landscape);
		Assert.Equal(50, PrintManagerPrefs.StoredPageSettings.Margins.Top);
		Assert.Equal(30, PrintManagerPrefs.StoredPageSettings.Margins.Left);
		Assert.Equal(50, PrintManagerPrefs.StoredPDFPageSettings.Margins.Left);
		Assert.Equal(12, PrintManagerPrefs.StoredPDFPageSettings.Margins.Right);
		// The margin unit alone lets a bad value through.
		Assert.Throws<ArgumentException>(() => PrintManagerPrefs.PrinterMargUnit);
	}
}
