/*
 * Shows a print document one page at a time in a panel scaled to fit the paper, and prints it
 * through the print dialog. The constructor lays out the controls, wires their events and sets the
 * document's page count and page range. It then calls updateFormContent, which each page step and
 * each template switch also calls. That method recounts the pages, clamps the shown page, resizes
 * the panel and repaints it; the paint handler then draws the page through the document at the
 * scale just computed. The rink-only choice is written straight into the shared document, so it
 * changes both the preview and what is printed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuabeLix.Utils;

namespace QuabeLix.PrintManager
{
	/// <summary>
	/// The print preview: shows the document a page at a time, lets an exercise switch between
	/// the full template and the rink only, and prints through the print dialog.
	/// </summary>
	public class frmPrintPreview : System.Windows.Forms.Form
	{
		private Form_Print pDoc;
		private bool practicePlan;
		/// <summary>
		/// 1-based number of the page shown; updateFormContent keeps it between 1 and the page
		/// count.
		/// </summary>
		private int previewPage = 1;
		/// <summary>
		/// Panel pixels per paper unit, computed in updateFormContent and passed to the document on
		/// each paint.
		/// </summary>
		private float prevBoxScale;
		private Panel prevMaxBox = new Panel();
		private Panel PreviewPanel = new Panel();
		private Label showingPageLbl = new Label();
		private Button PrevPageBut = new Button();
		private Button NextPageBut = new Button();
		private GroupBox groupBox4 = new GroupBox();
		private RadioButton FullTempl = new RadioButton();
		private RadioButton RinkOnly = new RadioButton();
		private Button PrintBut = new Button();
		private Button CloseBut = new Button();

		public frmPrintPreview(Form_Print pD, bool pract)
		{
			pDoc = pD;
			practicePlan = pract;

			ClientSize = new Size(600, 640);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			prevMaxBox.SetBounds(10, 10, 440, 580);
			prevMaxBox.BackColor = Color.Gray;
			PreviewPanel.BackColor = Color.White;
			prevMaxBox.Controls.Add(PreviewPanel);
			PrevPageBut.SetBounds(10, 600, 40, 28);
			showingPageLbl.SetBounds(60, 606, 120, 20);
			NextPageBut.SetBounds(190, 600, 40, 28);
			groupBox4.SetBounds(460, 10, 130, 80);
			FullTempl.SetBounds(10, 20, 115, 24);
			RinkOnly.SetBounds(10, 48, 115, 24);
			groupBox4.Controls.Add(FullTempl);
			groupBox4.Controls.Add(RinkOnly);
			PrintBut.SetBounds(460, 520, 130, 32);
			CloseBut.SetBounds(460, 560, 130, 32);
			Controls.AddRange(new Control[] { prevMaxBox, PrevPageBut, showingPageLbl, NextPageBut, groupBox4, PrintBut, CloseBut });
			CancelButton = CloseBut;

			Text = PrintManager_Ressource.getStringValue("frmPrintPreview.Title_Text");
			PrevPageBut.Text = "<";
			NextPageBut.Text = ">";
			groupBox4.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.FullRinkOnlyBox_Text");
			FullTempl.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.FullTempl_Text");
			RinkOnly.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.RinkOnly_Text");
			PrintBut.Text = PrintManager_Ressource.getStringValue("frmPrintPreview.PrintBut_Text");
			CloseBut.Text = PrintManager_Ressource.getStringValue("frmPrintPreview.CloseBut_Text");
			ToolTip toolTip = new ToolTip();
			toolTip.SetToolTip(PrevPageBut, PrintManager_Ressource.getStringValue("frmPDFPreview.PrevPageBut_ToolTip"));
			toolTip.SetToolTip(NextPageBut, PrintManager_Ressource.getStringValue("frmPDFPreview.NextPageBut_ToolTip"));

			// Set before the handler is attached, so this start-up change does not call
			// updateFormContent before the page count exists.
			FullTempl.Checked = !pDoc.DispRinkOnly;
			RinkOnly.Checked = pDoc.DispRinkOnly;
			// Only FullTempl is wired. Both buttons share a group box, so choosing either one
			// changes FullTempl's state and fires this handler, which reads RinkOnly.
			FullTempl.CheckedChanged += new EventHandler(RinkOnly_CheckedChanged);
			// No bound check here; updateFormContent clamps the page after each step.
			PrevPageBut.Click += delegate { previewPage--; updateFormContent(); };
			NextPageBut.Click += delegate { previewPage++; updateFormContent(); };
			PrintBut.Click += new EventHandler(PrintBut_Click);
			CloseBut.Click += delegate { Close(); };
			PreviewPanel.Paint += new PaintEventHandler(PreviewPanel_Paint);

			// Count the pages and set the page range before the first update, as frmPDFPreview does.
			pDoc.numOfPages = pDoc.NumOfPagesReq(false);
			pDoc.PrinterSettings.MinimumPage = 1;
			pDoc.PrinterSettings.MaximumPage = pDoc.numOfPages;
			pDoc.PrinterSettings.FromPage = 1;
			pDoc.PrinterSettings.ToPage = pDoc.numOfPages;
			pDoc.currentPage = 1;
			updateFormContent();
		}

		/// <summary>
		/// Recounts the pages, keeps the previewed page among them, fits the preview panel to the
		/// paper and repaints it.
		/// </summary>
		private void updateFormContent()
		{
			// A practice plan cannot switch between the full template and the rink only.
			groupBox4.Enabled = !practicePlan;
			pDoc.numOfPages = pDoc.NumOfPagesReq(false);
			// With previewPage 4 and 3 pages this gives 3; with no pages Math.Min gives 0 and
			// Math.Max raises it to 1.
			previewPage = Math.Max(1, Math.Min(previewPage, pDoc.numOfPages));
			showingPageLbl.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.showingPageLbl_Text") + previewPage +
				PrintManager_Ressource.getStringValue("ExercForm_Print.printHeadPageOf_Text") + pDoc.numOfPages;
			PrevPageBut.Enabled = previewPage > 1;
			NextPageBut.Enabled = previewPage < pDoc.numOfPages;

			Rectangle pSize = pDoc.DefaultPageSettings.Bounds;
			// The smaller ratio keeps the whole page inside prevMaxBox. An 850 x 1100 page gives
			// min(440/850, 580/1100) = 0.5176, so the panel is 440 x 569, placed 0 from the left
			// and 5 from the top.
			prevBoxScale = Math.Min((float)prevMaxBox.Width / pSize.Width, (float)prevMaxBox.Height / pSize.Height);
			PreviewPanel.Width = (int)(pSize.Width * prevBoxScale);
			PreviewPanel.Height = (int)(pSize.Height * prevBoxScale);
			PreviewPanel.Left = (prevMaxBox.Width - PreviewPanel.Width) / 2;
			PreviewPanel.Top = (prevMaxBox.Height - PreviewPanel.Height) / 2;
			// Refresh repaints at once, so PreviewPanel_Paint draws with the scale and page just
			// set.
			PreviewPanel.Refresh();
		}

		private void PreviewPanel_Paint(object sender, PaintEventArgs e)
		{
			pDoc.PreviewPage(e.Graphics, previewPage, prevBoxScale);
		}

		private void RinkOnly_CheckedChanged(object sender, EventArgs e)
		{
			pDoc.DispRinkOnly = RinkOnly.Checked;
			updateFormContent();
		}

		/// <summary>
		/// Prints the way PrintMngr.PrintIci does: the print dialog offers the whole page range,
		/// and only a confirmed dialog stores its settings, prints and counts the print.
		/// </summary>
		private void PrintBut_Click(object sender, EventArgs e)
		{
			int reqNumOfPages = pDoc.NumOfPagesReq(false);
			PrintDialog printDialog1 = new PrintDialog();
			printDialog1.AllowPrintToFile = false;
			printDialog1.AllowSelection = false;
			printDialog1.AllowSomePages = true;
			// The dialog edits the document's own PrinterSettings, so the range set below and the
			// user's choices land on pDoc.
			printDialog1.PrinterSettings = pDoc.PrinterSettings;
			printDialog1.Document = pDoc;
			printDialog1.PrinterSettings.FromPage = 1;
			printDialog1.PrinterSettings.ToPage = reqNumOfPages;

			if (printDialog1.ShowDialog() == DialogResult.OK)
			{
				// Reached only on OK: the settings are stored for later prints, then the document
				// prints and the stored count of prints left drops by one.
				PrintManagerPrefs.StoredPrinterSettings = pDoc.PrinterSettings;
				PrintManagerPrefs.StoredPageSettings = pDoc.DefaultPageSettings;
				pDoc.PrintForm();
				GlobalPrefs.DecNumPrintLeft();
				Close();
			}
			// Disposed whether or not the dialog was confirmed.
			printDialog1.Dispose();
		}
	}
}
