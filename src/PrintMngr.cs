using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using QuabeLix.DrawTools.Draw;
using QuabeLix.Utils;
using QuabeLix.DrawTools;
using QuabeLix.App_Manager;
using Microsoft.Win32;

namespace QuabeLix.PrintManager
{
	/// <summary>
	/// Acts as an 'abstraction' layer between the various print utility
	/// calls and it's exposure to the the app.
	/// </summary>
	public class PrintMngr
	{
		private Form_Print pDoc;
		private bool practicePlan;

		public PrintMngr()
		{
		}

		public void PrintForm(object laForm, bool printIt)
		{
			// Forms are matched by type name, so a renamed or derived form class matches neither
			// branch.
			if (laForm.GetType().Name == "ExercForm")
			{
				pDoc = new ExercForm_Print(laForm as ExercForm);
				practicePlan = false;
			}
			else if (laForm.GetType().Name == "practForm")
			{
				pDoc = new PractForm_Print(laForm as practForm);
				practicePlan = true;
			}

			// Set default printer setting for new document
			pDoc.PrinterSettings = PrintManagerPrefs.StoredPrinterSettings;
			pDoc.DefaultPageSettings = PrintManagerPrefs.StoredPageSettings;

			if (!printIt)
			{
				frmPrintPreview frmPrintPreview = new frmPrintPreview(pDoc, practicePlan);

				frmPrintPreview.ShowDialog();
				frmPrintPreview.Dispose();
			}
			else
				PrintIci();
		}

		public void PrintExercice(Exercice Ex, bool printIt)
		{
			practicePlan = false;

			pDoc = new ExercForm_Print(Ex);

			// Set default printer setting for new document
			pDoc.PrinterSettings = PrintManagerPrefs.StoredPrinterSettings;
			pDoc.DefaultPageSettings = PrintManagerPrefs.StoredPageSettings;

			if (!printIt)
			{
				frmPrintPreview frmPrintPreview = new frmPrintPreview(pDoc, practicePlan);

				frmPrintPreview.ShowDialog();
				frmPrintPreview.Dispose();
			}
			else
				PrintIci();
		}

		public void PrintTestExercice(Exercice Ex)
		{
			practicePlan = false;

			// shows preview for a brief moment to up printing speed
			// if preview window is called to display in debug mode (useful to find
			// why fonts are not showing up etc.), then everything
			// is drawn twice - around 50% slower
			// SOLUTION: showing the preview box (even for a fraction of a second)
			//			force the shapes to be compiled and to skip the compile
			//			stage during the print-out
			try
			{
				pDoc = new ExercForm_Print(Ex);

				// Set default printer setting for new document
				pDoc.PrinterSettings = PrintManagerPrefs.StoredPrinterSettings;
				pDoc.DefaultPageSettings = PrintManagerPrefs.StoredPageSettings;

				frmPrintPreview frmPrintPreview = new frmPrintPreview(pDoc, practicePlan);
				frmPrintPreview.Show();
				Application.DoEvents();
				frmPrintPreview.Close();
				frmPrintPreview.Dispose();
			}
			catch {}
		}

		public void PrintPractPlan(SeanceEntrainement seance, bool printIt)
		{
			pDoc = new PractForm_Print(seance);
			practicePlan = true;

			// Set default printer setting for new document
			pDoc.PrinterSettings = PrintManagerPrefs.StoredPrinterSettings;
			pDoc.DefaultPageSettings = PrintManagerPrefs.StoredPageSettings;

			if (!printIt)
			{
				frmPrintPreview frmPrintPreview = new frmPrintPreview(pDoc, practicePlan);

				frmPrintPreview.ShowDialog();
				frmPrintPreview.Dispose();
			}
			else
				PrintIci();
		}

		public void PrintIci()
		{
			// Pages are counted first so that the dialog's page range covers the whole document.
			int reqNumOfPages = pDoc.NumOfPagesReq(false);

			PrintDialog printDialog1 = new PrintDialog();
			printDialog1.AllowPrintToFile = false;
			printDialog1.AllowSelection = false;
			printDialog1.AllowSomePages = true;

			// remember which printer we chose if we have to come back
			printDialog1.PrinterSettings = pDoc.PrinterSettings;
			printDialog1.Document = pDoc;

			// set the page stuff
			printDialog1.PrinterSettings.FromPage = 1;
			printDialog1.PrinterSettings.ToPage = reqNumOfPages;

			if (printDialog1.ShowDialog() == DialogResult.OK)
			{
				// The choices are stored only when the dialog is confirmed, so a cancelled dialog
				// keeps the earlier ones.
				PrintManagerPrefs.StoredPrinterSettings = pDoc.PrinterSettings;
				PrintManagerPrefs.StoredPageSettings = pDoc.DefaultPageSettings;

				try
				{
					pDoc.PrintForm();
				}

				catch (Exception e)
				{
					MessageBox.Show("An error occurred printing the file - " + e.Message);
				}

				// count this print against the remaining prints
				GlobalPrefs.DecNumPrintLeft();
			}
			printDialog1.Dispose();
		}

		// Makes PDF Files
		public bool PDFForm(object laForm, string eMailFile)
		{
			string FormTitle = "";
			if (laForm.GetType().Name == "ExercForm")
			{
				pDoc = new ExercForm_Print(laForm as ExercForm);
				practicePlan = false;
				FormTitle = (laForm as ExercForm).Exerc1.ExercTitle;
			}
			else if (laForm.GetType().Name == "practForm")
			{
				pDoc = new PractForm_Print(laForm as practForm);
				practicePlan = true;
				FormTitle = (laForm as practForm).Seance1.Title;
			}

			// Set default printer setting for new document
			pDoc.PrinterSettings = PrintManagerPrefs.StoredPDFPrintSettings;
			pDoc.DefaultPageSettings = PrintManagerPrefs.StoredPDFPageSettings;

			frmPDFPreview frmPDFPreview = new frmPDFPreview(pDoc, practicePlan, eMailFile, FormTitle);

			if (frmPDFPreview.ShowDialog() == DialogResult.OK)
				return true;
			else
				return false;
		}

		// Makes PDF Files
		public bool PDFFormAuto(Exercice laExerc, string eMailFile)
		{

			pDoc = new ExercForm_Print(laExerc);
			pDoc.PrinterSettings = PrintManagerPrefs.StoredPDFPrintSettings;
			pDoc.DefaultPageSettings = PrintManagerPrefs.StoredPDFPageSettings;

			// Exercise-only PDF with an empty title; the extra true argument selects a different
			// frmPDFPreview constructor.
			frmPDFPreview frmPDFPreview = new frmPDFPreview(pDoc, false, eMailFile, true, "");

			if (frmPDFPreview.ShowDialog() == DialogResult.OK)
				return true;
			else
				return false;
		}

	}
}
