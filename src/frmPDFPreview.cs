/*
 * Shows a page preview of a Form_Print document and exports it to a PDF file, then optionally
 * passes that file to a mail message. The constructors fill the paper list, set the page range and
 * wire the handlers. updateFormContent recomputes the page count, clamps the page range and the
 * preview page, fits the white preview panel to the page's aspect ratio, and stores the settings
 * in PrintManagerPrefs; nearly every control handler changes pDoc's settings and then calls it.
 * The paint handler draws the page through pDoc.PreviewPage with dashed margin lines, the mouse
 * handlers let those lines be dragged and turn them back into margins, and PDFIt_Click renders
 * every page to a bitmap for the PDF control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using wPDF;
using SendFileTo;
using QuabeLix.Utils;


namespace QuabeLix.PrintManager
{
	/// <summary>
	/// Keeps pD for its whole life and writes orientation, paper, margins and page range straight
	/// into its DefaultPageSettings and PrinterSettings, so those changes remain in the caller's
	/// document after the form closes.
	/// </summary>
	public class frmPDFPreview : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.RadioButton LandBut;
		private System.Windows.Forms.RadioButton PortraitBut;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label PrintPageOfLbl;
		private System.Windows.Forms.RadioButton RinkOnly;
		private System.Windows.Forms.RadioButton FullTempl;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label showingPageLbl;
		private System.Windows.Forms.Panel PreviewPanel;
		private System.Windows.Forms.Panel prevMaxBox;
        private wPDF.PDFControl pdfControl1;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		
		/// <summary>
		/// Size of the prevMaxBox frame that the preview panel is fitted into, read in the
		/// constructor after InitializeComponent has applied the designer layout.
		/// </summary>
		private int   prevMaxHeight=1, prevMaxWidth=1;
		private Form_Print pDoc;
		private System.Windows.Forms.ToolTip ToolTip1;
		/// <summary>
		/// Set for the whole of updateFormContent; the orientation handlers act only while it is
		/// false.
		/// </summary>
		private bool ignoreButChange = false;
		/// <summary>
		/// Preview pixels per page unit (PageSettings bounds are in hundredths of an inch). Paint,
		/// drag clamping and the mouse-up conversion all depend on it.
		/// </summary>
		private float prevBoxScale;
		/// <summary>
		/// Margin line positions in panel pixels. Paint recomputes them from the margins while the
		/// lines are shown, and dragging overwrites them until mouse up converts them back.
		/// </summary>
		private float leftMarPos=0, rightMarPos=0, topMarPos=0, botMarPos=0;
		/// <summary>
		/// Set on mouse down within 3 pixels of a line and cleared on mouse up. Several can be set
		/// at once: pressing where the left and top lines cross drags both.
		/// </summary>
		private bool dragLeftMar=false, dragRightMar=false, dragTopMar=false, dragBotMar=false;
		/// <summary>
		/// Last mouse position of a drag; a move that leaves the relevant coordinate unchanged
		/// redraws nothing.
		/// </summary>
		private Point lastDragPos = new Point(0,0);
		/// <summary>
		/// One-based number of the page shown in the preview, kept at or below numOfPages by
		/// updateFormContent.
		/// </summary>
		private int previewPage=1;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.ComboBox comboBox1;
		private bool practicePlan;
		/// <summary>
		/// Holds the mail attachment path in mail mode, otherwise the name suggested in the save
		/// dialog.
		/// </summary>
		private string emailFileName;
		private DevExpress.XtraEditors.SimpleButton PrevPageBut;
		private DevExpress.XtraEditors.SimpleButton NextPageBut;
		private DevExpress.XtraEditors.SimpleButton resetMargins;
		private System.Windows.Forms.Label MarginDragLbl;
		private DevExpress.XtraEditors.SimpleButton CancelBut;
		private DevExpress.XtraEditors.SimpleButton PDFIt;
		private System.Windows.Forms.GroupBox gBPageHeader;
		private System.Windows.Forms.GroupBox groupBox7;
        private DevExpress.XtraEditors.CheckEdit cEdShowTitle;
		private DevExpress.XtraEditors.CheckEdit cEdShowDate;
		private DevExpress.XtraEditors.CheckEdit cEdShowPageOf;
		private DevExpress.XtraEditors.CheckEdit cEdShowHead;
		private bool toEmail;
		private DevExpress.XtraEditors.CheckEdit cEdShowMarg;
		/// <summary>
		/// Stays false until Load has copied the saved header options into the check boxes, so the
		/// change events raised there do not each refresh the form.
		/// </summary>
		private bool readyToDisplay = false;
		/// <summary>
		/// Set only by the five-argument constructor; Activated then exports without waiting for
		/// the button.
		/// </summary>
		private bool autoPdf;

		public frmPDFPreview()
		{
			InitializeComponent();
			ToolTip1 = new System.Windows.Forms.ToolTip();
		}

		public frmPDFPreview(Form_Print pD, bool pract, string emailFile, string toFileFilename)
		{
			InitializeComponent();
			ToolTip1 = new System.Windows.Forms.ToolTip();

			// Only the empty string selects file mode, so any other value, null included, turns on
			// mail mode.
			if(emailFile!="")
			{
				toEmail = true;
				emailFileName = emailFile;
			}
			else
			{
				toEmail = false;
				emailFileName = toFileFilename;
			}
			
			// The PDF control is set up in writer mode with text enabled before PDFIt_Click calls
			// BeginDoc on it.
			pdfControl1 = new wPDF.PDFControl();
			pdfControl1.PDFMode = eDevMode.pdfWriterMode;
			pdfControl1.PDFOptions = ePDFOptions.pdfTextEnabled;
			openFileDialog = new System.Windows.Forms.OpenFileDialog();

			pDoc = pD;
			practicePlan = pract;
			
			// Read here because InitializeComponent has just applied the resource layout that
			// sizes prevMaxBox.
			prevMaxWidth = prevMaxBox.Width;
			prevMaxHeight = prevMaxBox.Height;
			
			groupBox1.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.NumOfPagesBox_Text");
			groupBox2.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.OrientationBox_Text");
			groupBox3.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.previewBox_Text");
			groupBox4.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.FullRinkOnlyBox_Text");
			groupBox6.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.PaperSizeBox_Text");

			comboBox1.Items.Clear();
			comboBox1.DisplayMember = "PaperName";
			// PaperSize dimensions are in hundredths of an inch: 850 by 1100 is 8.5 by 11 inches.
			PaperSize pSize1 = new PaperSize(PrintManager_Ressource.getStringValue("frmPDFPreview.LetterSize_Text"), 850,1100);
			comboBox1.Items.Add(pSize1);
			PaperSize pSize2 = new PaperSize(PrintManager_Ressource.getStringValue("frmPDFPreview.LegalSize_Text"), 850,1400);
			comboBox1.Items.Add(pSize2);
			PaperSize pSize3 = new PaperSize(PrintManager_Ressource.getStringValue("frmPDFPreview.11X17Size_Text"), 1100,1700);
			comboBox1.Items.Add(pSize3);
			PaperSize pSize4 = new PaperSize(PrintManager_Ressource.getStringValue("frmPDFPreview.A5Size_Text"), 582,826);
			comboBox1.Items.Add(pSize4);
			PaperSize pSize5 = new PaperSize(PrintManager_Ressource.getStringValue("frmPDFPreview.A4Size_Text"), 826,1169);
			comboBox1.Items.Add(pSize5);
			PaperSize pSize6 = new PaperSize(PrintManager_Ressource.getStringValue("frmPDFPreview.B5Size_Text"), 692,984);
			comboBox1.Items.Add(pSize6);

			gBPageHeader.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.PageHeadGroup_Text");
			cEdShowHead.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.CheckShowHead_Text");
			groupBox7.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.HeadItemGroup_Text");
			cEdShowTitle.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.CheckHeadTitle_Text");
			cEdShowDate.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.CheckHeadDate_Text");
			cEdShowPageOf.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.CheckHeadPage_Text");
			cEdShowMarg.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.CheckShowMarg_Text");

			// Matches by the localized display name. FindStringExact yields -1 when the saved name
			// is not in the list, and Letter is used instead. A selection change raises
			// comboBox1_SelectedIndexChanged, which already applies the paper to pDoc and
			// refreshes, so pDoc must be assigned before this line.
			comboBox1.SelectedIndex = comboBox1.FindStringExact(PrintManagerPrefs.LastUsedPDFPaperSize.PaperName);
			if(comboBox1.SelectedIndex==-1)
			{
				comboBox1.SelectedItem = pSize1;
			}

			FullTempl.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.FullTempl_Text");
			RinkOnly.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.RinkOnly_Text");
			PortraitBut.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.PortraitBut_Text");
			LandBut.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.LandBut_Text");
			if(toEmail)
			{
				PDFIt.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.EmailIt_Text");
			}
			else
			{
				PDFIt.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.PDFIt_Text");
			}
			CancelBut.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.CancelBut_Text");
			MarginDragLbl.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.MarginDragLbl_Text");
			resetMargins.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.resetMarginsBut_Text");


			ToolTip1.SetToolTip(this.PrevPageBut,PrintManager_Ressource.getStringValue("frmPDFPreview.PrevPageBut_ToolTip"));
			ToolTip1.SetToolTip(this.NextPageBut,PrintManager_Ressource.getStringValue("frmPDFPreview.NextPageBut_ToolTip"));

			// If the state changes, FullTempl_CheckedChanged clears DispRinkOnly and refreshes.
			FullTempl.Checked = true;
			// The cursor reset handlers on the surrounding areas put back the default cursor once
			// the pointer leaves the preview panel.
			PreviewPanel.Paint += new System.Windows.Forms.PaintEventHandler(PreviewPanel_Paint);
			PreviewPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(PreviewPanel_MouseMove);
			PreviewPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(PreviewPanel_MouseDown);
			PreviewPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(PreviewPanel_MouseUp);
			this.Load += new System.EventHandler(this.frmPDFPreview_Load);
			this.groupBox3.MouseMove += new System.Windows.Forms.MouseEventHandler(ResetCurcor_MouseMove);
			this.prevMaxBox.MouseMove += new System.Windows.Forms.MouseEventHandler(ResetCurcor_MouseMove);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(ResetCurcor_MouseMove);
			
			// Initial print range covers every page, and the preview opens on page 1.
			pDoc.numOfPages = pDoc.NumOfPagesReq(true);
			pDoc.PrinterSettings.MinimumPage = 1;
			pDoc.PrinterSettings.MaximumPage = pDoc.numOfPages;
			pDoc.PrinterSettings.FromPage = 1;
			pDoc.PrinterSettings.ToPage = pDoc.numOfPages;
			pDoc.currentPage = 1;
			previewPage = 1;
			this.updateFormContent(pDoc);
		}

		public frmPDFPreview(Form_Print pD, bool pract, string emailFile, bool auto, string toFileFilename) : 
					this(pD, pract, emailFile, toFileFilename)
		{
			// Assigned only after the chained constructor has run completely.
			autoPdf = auto;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPDFPreview));
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.RinkOnly = new System.Windows.Forms.RadioButton();
			this.FullTempl = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.LandBut = new System.Windows.Forms.RadioButton();
			this.PortraitBut = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.cEdShowMarg = new DevExpress.XtraEditors.CheckEdit();
			this.MarginDragLbl = new System.Windows.Forms.Label();
			this.NextPageBut = new DevExpress.XtraEditors.SimpleButton();
			this.PrevPageBut = new DevExpress.XtraEditors.SimpleButton();
			this.prevMaxBox = new System.Windows.Forms.Panel();
			this.PreviewPanel = new System.Windows.Forms.Panel();
			this.showingPageLbl = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.PrintPageOfLbl = new System.Windows.Forms.Label();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.resetMargins = new DevExpress.XtraEditors.SimpleButton();
			this.CancelBut = new DevExpress.XtraEditors.SimpleButton();
			this.PDFIt = new DevExpress.XtraEditors.SimpleButton();
			this.gBPageHeader = new System.Windows.Forms.GroupBox();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.cEdShowTitle = new DevExpress.XtraEditors.CheckEdit();
			this.cEdShowDate = new DevExpress.XtraEditors.CheckEdit();
			this.cEdShowPageOf = new DevExpress.XtraEditors.CheckEdit();
			this.cEdShowHead = new DevExpress.XtraEditors.CheckEdit();
			this.groupBox4.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowMarg.Properties)).BeginInit();
			this.prevMaxBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.gBPageHeader.SuspendLayout();
			this.groupBox7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowTitle.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowDate.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowPageOf.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowHead.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.RinkOnly);
			this.groupBox4.Controls.Add(this.FullTempl);
			this.groupBox4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// RinkOnly
			// 
			resources.ApplyResources(this.RinkOnly, "RinkOnly");
			this.RinkOnly.Name = "RinkOnly";
			this.RinkOnly.CheckedChanged += new System.EventHandler(this.RinkOnly_CheckedChanged);
			// 
			// FullTempl
			// 
			resources.ApplyResources(this.FullTempl, "FullTempl");
			this.FullTempl.Name = "FullTempl";
			this.FullTempl.CheckedChanged += new System.EventHandler(this.FullTempl_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.groupBox5);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.LandBut);
			this.groupBox5.Controls.Add(this.PortraitBut);
			this.groupBox5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// LandBut
			// 
			resources.ApplyResources(this.LandBut, "LandBut");
			this.LandBut.Name = "LandBut";
			this.LandBut.Click += new System.EventHandler(this.LandBut_Click);
			// 
			// PortraitBut
			// 
			resources.ApplyResources(this.PortraitBut, "PortraitBut");
			this.PortraitBut.Name = "PortraitBut";
			this.PortraitBut.Click += new System.EventHandler(this.PortraitBut_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.cEdShowMarg);
			this.groupBox3.Controls.Add(this.MarginDragLbl);
			this.groupBox3.Controls.Add(this.NextPageBut);
			this.groupBox3.Controls.Add(this.PrevPageBut);
			this.groupBox3.Controls.Add(this.prevMaxBox);
			this.groupBox3.Controls.Add(this.showingPageLbl);
			this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// cEdShowMarg
			// 
			resources.ApplyResources(this.cEdShowMarg, "cEdShowMarg");
			this.cEdShowMarg.Name = "cEdShowMarg";
			this.cEdShowMarg.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cEdShowMarg.Properties.Appearance.Options.UseFont = true;
			this.cEdShowMarg.Properties.Caption = resources.GetString("cEdShowMarg.Properties.Caption");
			this.cEdShowMarg.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cEdShowMarg.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.cEdShowMarg.CheckedChanged += new System.EventHandler(this.cEdShowMarg_CheckedChanged);
			// 
			// MarginDragLbl
			// 
			this.MarginDragLbl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.MarginDragLbl, "MarginDragLbl");
			this.MarginDragLbl.ForeColor = System.Drawing.Color.Blue;
			this.MarginDragLbl.Name = "MarginDragLbl";
			// 
			// NextPageBut
			// 
			this.NextPageBut.Image = ((System.Drawing.Image)(resources.GetObject("NextPageBut.Image")));
			resources.ApplyResources(this.NextPageBut, "NextPageBut");
			this.NextPageBut.LookAndFeel.UseDefaultLookAndFeel = false;
			this.NextPageBut.LookAndFeel.UseWindowsXPTheme = true;
			this.NextPageBut.Name = "NextPageBut";
			this.NextPageBut.Click += new System.EventHandler(this.NextPageBut_Click);
			// 
			// PrevPageBut
			// 
			this.PrevPageBut.Image = ((System.Drawing.Image)(resources.GetObject("PrevPageBut.Image")));
			resources.ApplyResources(this.PrevPageBut, "PrevPageBut");
			this.PrevPageBut.LookAndFeel.UseDefaultLookAndFeel = false;
			this.PrevPageBut.LookAndFeel.UseWindowsXPTheme = true;
			this.PrevPageBut.Name = "PrevPageBut";
			this.PrevPageBut.Click += new System.EventHandler(this.PrevPageBut_Click);
			// 
			// prevMaxBox
			// 
			this.prevMaxBox.Controls.Add(this.PreviewPanel);
			resources.ApplyResources(this.prevMaxBox, "prevMaxBox");
			this.prevMaxBox.Name = "prevMaxBox";
			// 
			// PreviewPanel
			// 
			this.PreviewPanel.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.PreviewPanel, "PreviewPanel");
			this.PreviewPanel.Name = "PreviewPanel";
			// 
			// showingPageLbl
			// 
			resources.ApplyResources(this.showingPageLbl, "showingPageLbl");
			this.showingPageLbl.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.showingPageLbl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.showingPageLbl.Name = "showingPageLbl";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.PrintPageOfLbl);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// PrintPageOfLbl
			// 
			this.PrintPageOfLbl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.PrintPageOfLbl, "PrintPageOfLbl");
			this.PrintPageOfLbl.Name = "PrintPageOfLbl";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.comboBox1);
			this.groupBox6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox6, "groupBox6");
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.TabStop = false;
			// 
			// comboBox1
			// 
			resources.ApplyResources(this.comboBox1, "comboBox1");
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// resetMargins
			// 
			this.resetMargins.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resetMargins.Appearance.Options.UseFont = true;
			resources.ApplyResources(this.resetMargins, "resetMargins");
			this.resetMargins.LookAndFeel.UseDefaultLookAndFeel = false;
			this.resetMargins.LookAndFeel.UseWindowsXPTheme = true;
			this.resetMargins.Name = "resetMargins";
			this.resetMargins.Click += new System.EventHandler(this.resetMargins_Click);
			// 
			// CancelBut
			// 
			this.CancelBut.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CancelBut.Appearance.Options.UseFont = true;
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.CancelBut, "CancelBut");
			this.CancelBut.LookAndFeel.UseDefaultLookAndFeel = false;
			this.CancelBut.LookAndFeel.UseWindowsXPTheme = true;
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.Click += new System.EventHandler(this.CancelBut_Click);
			// 
			// PDFIt
			// 
			this.PDFIt.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PDFIt.Appearance.Options.UseFont = true;
			this.PDFIt.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.PDFIt, "PDFIt");
			this.PDFIt.LookAndFeel.UseDefaultLookAndFeel = false;
			this.PDFIt.LookAndFeel.UseWindowsXPTheme = true;
			this.PDFIt.Name = "PDFIt";
			this.PDFIt.Click += new System.EventHandler(this.PDFIt_Click);
			// 
			// gBPageHeader
			// 
			this.gBPageHeader.Controls.Add(this.groupBox7);
			this.gBPageHeader.Controls.Add(this.cEdShowHead);
			this.gBPageHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.gBPageHeader, "gBPageHeader");
			this.gBPageHeader.Name = "gBPageHeader";
			this.gBPageHeader.TabStop = false;
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.cEdShowTitle);
			this.groupBox7.Controls.Add(this.cEdShowDate);
			this.groupBox7.Controls.Add(this.cEdShowPageOf);
			this.groupBox7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox7, "groupBox7");
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.TabStop = false;
			// 
			// cEdShowTitle
			// 
			resources.ApplyResources(this.cEdShowTitle, "cEdShowTitle");
			this.cEdShowTitle.Name = "cEdShowTitle";
			this.cEdShowTitle.Properties.Caption = resources.GetString("cEdShowTitle.Properties.Caption");
			this.cEdShowTitle.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cEdShowTitle.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.cEdShowTitle.CheckedChanged += new System.EventHandler(this.cEdShowTitle_CheckedChanged);
			// 
			// cEdShowDate
			// 
			resources.ApplyResources(this.cEdShowDate, "cEdShowDate");
			this.cEdShowDate.Name = "cEdShowDate";
			this.cEdShowDate.Properties.Caption = resources.GetString("cEdShowDate.Properties.Caption");
			this.cEdShowDate.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cEdShowDate.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.cEdShowDate.CheckedChanged += new System.EventHandler(this.cEdShowDate_CheckedChanged);
			// 
			// cEdShowPageOf
			// 
			resources.ApplyResources(this.cEdShowPageOf, "cEdShowPageOf");
			this.cEdShowPageOf.Name = "cEdShowPageOf";
			this.cEdShowPageOf.Properties.Caption = resources.GetString("cEdShowPageOf.Properties.Caption");
			this.cEdShowPageOf.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cEdShowPageOf.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.cEdShowPageOf.CheckedChanged += new System.EventHandler(this.cEdShowPageOf_CheckedChanged);
			// 
			// cEdShowHead
			// 
			resources.ApplyResources(this.cEdShowHead, "cEdShowHead");
			this.cEdShowHead.Name = "cEdShowHead";
			this.cEdShowHead.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cEdShowHead.Properties.Appearance.Options.UseFont = true;
			this.cEdShowHead.Properties.Caption = resources.GetString("cEdShowHead.Properties.Caption");
			this.cEdShowHead.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cEdShowHead.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.cEdShowHead.CheckStateChanged += new System.EventHandler(this.cEdShowHead_CheckStateChanged);
			// 
			// frmPDFPreview
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.CancelBut;
			this.Controls.Add(this.gBPageHeader);
			this.Controls.Add(this.PDFIt);
			this.Controls.Add(this.CancelBut);
			this.Controls.Add(this.resetMargins);
			this.Controls.Add(this.groupBox6);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox4);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPDFPreview";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Activated += new System.EventHandler(this.frmPDFPreview_Activated);
			this.groupBox4.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowMarg.Properties)).EndInit();
			this.prevMaxBox.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.gBPageHeader.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cEdShowTitle.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowDate.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowPageOf.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cEdShowHead.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Copies the saved header options into the check boxes while readyToDisplay is still
		/// false, then refreshes once. groupBox7 is enabled explicitly because no change event
		/// fires if a box already had the saved state.
		/// </summary>
		private void frmPDFPreview_Load(object sender, System.EventArgs e)
		{				
			cEdShowTitle.Checked = PrintManagerPrefs.PrintPageTitle;
			cEdShowDate.Checked = PrintManagerPrefs.PrintPageDate;
			cEdShowPageOf.Checked = PrintManagerPrefs.PrintPageOf;
			cEdShowHead.Checked = PrintManagerPrefs.PrintPageHead;
			groupBox7.Enabled = cEdShowHead.Checked;
			cEdShowMarg.Checked = true;
			readyToDisplay = true;
			updateFormContent(pDoc);
		}

		/// <summary>
		/// Page count and full print range are rebuilt after orientation changes and margin drags,
		/// because both can alter how many pages the document needs.
		/// </summary>
		public void resetFromTo()
		{
			pDoc.numOfPages = pDoc.NumOfPagesReq(true);
			pDoc.PrinterSettings.MinimumPage = 1;
			pDoc.PrinterSettings.MaximumPage = pDoc.numOfPages;
			pDoc.PrinterSettings.FromPage = 1;
			pDoc.PrinterSettings.ToPage = pDoc.numOfPages;
		}

		/// <summary>
		/// The parameter hides the field of the same name; every caller in this form passes the
		/// field. The page count is set first because the clamps, the page label and the navigation
		/// buttons all read it.
		/// </summary>
		public void updateFormContent(Form_Print pDoc)
		{
			this.Cursor = Cursors.WaitCursor;
			ignoreButChange = true;
			if(practicePlan)
			{
				groupBox4.Enabled = false;
			}
			else
			{
				groupBox4.Enabled = true;
			}
						
			pDoc.numOfPages = pDoc.NumOfPagesReq(true);
			pDoc.PrinterSettings.MinimumPage = 1;
			pDoc.PrinterSettings.MaximumPage = pDoc.numOfPages;
			// A range past the new end is pulled back: with 5 pages shrinking to 3, a range of 4
			// to 5 becomes 1 to 3.
			if(pDoc.PrinterSettings.FromPage>pDoc.numOfPages)
			{
				pDoc.PrinterSettings.FromPage = 1;
			}
			if(pDoc.PrinterSettings.ToPage>pDoc.numOfPages)
			{
				pDoc.PrinterSettings.ToPage = pDoc.numOfPages;
			}
			if(previewPage>pDoc.numOfPages)
			{
				previewPage = pDoc.numOfPages;
			}

			PrintPageOfLbl.Text = pDoc.PrinterSettings.MaximumPage.ToString()+PrintManager_Ressource.getStringValue("frmPDFPreview.PrintPageOfLbl_1_Text");
						
			// Get page orientation
			if(pDoc.DefaultPageSettings.Landscape)
			{
				// Set while ignoreButChange is true, so the orientation handlers do not act on it.
				LandBut.Checked = true;
			}
			else
			{
				PortraitBut.Checked = true;
			}


			showingPageLbl.Text = PrintManager_Ressource.getStringValue("frmPDFPreview.showingPageLbl_Text")+previewPage.ToString();
			if(previewPage<=1)
			{
				this.PrevPageBut.Enabled = false;
			}
			else
			{
				this.PrevPageBut.Enabled = true;
			}
			if(previewPage>= pDoc.numOfPages)
			{
				this.NextPageBut.Enabled = false;
			}
			else
			{
				this.NextPageBut.Enabled = true;
			}


			// ---------- Calculate height and width of preview panel
			Rectangle pSize = pDoc.DefaultPageSettings.Bounds;
						
			// Fits width first, then height if it overflows. With a 300 by 300 frame and Letter
			// portrait (850 by 1100): 300/850 = 0.353 gives 388 px of height, too tall, so the
			// scale becomes 300/1100 = 0.2727 and the panel is 231 by 300. Landscape (1100 by 850)
			// keeps 0.2727 and gives 300 by 231.
			prevBoxScale = (float)prevMaxWidth/pSize.Width;
			if(pSize.Height*prevBoxScale>prevMaxHeight)
			{
				prevBoxScale = (float)prevMaxHeight/pSize.Height;
				PreviewPanel.Height = prevMaxHeight;
				PreviewPanel.Width = (int)(pSize.Width*prevBoxScale);
			}
			else
			{
				PreviewPanel.Height = (int)(pSize.Height*prevBoxScale);
				PreviewPanel.Width = prevMaxWidth;
			}

			// Centers the panel inside the frame.
			PreviewPanel.Left = (prevMaxBox.Width-PreviewPanel.Width)/2;
			PreviewPanel.Top = (prevMaxBox.Height-PreviewPanel.Height)/2;


			// Refresh repaints immediately, so the margin pixel positions are rebuilt with the new
			// scale before any mouse event reads them.
			PreviewPanel.Refresh();

			// Saves the current settings to the preferences on every refresh.
			PrintManagerPrefs.StoredPDFPrintSettings = pDoc.PrinterSettings;
			PrintManagerPrefs.StoredPDFPageSettings = pDoc.DefaultPageSettings;				
			if(cEdShowMarg.Checked)
			{
				MarginDragLbl.Visible = true;
			}
			else
			{
				MarginDragLbl.Visible = false;
			}

			ignoreButChange = false;
			this.Cursor = Cursors.Default;
		}

		private void PortraitBut_Click(object sender, System.EventArgs e)
		{
			if(!ignoreButChange)
			{
				if(((RadioButton)sender).Checked)
				{
					pDoc.DefaultPageSettings.Landscape = false;
				}
				else
				{
					pDoc.DefaultPageSettings.Landscape = true;
				}
				resetFromTo();
				updateFormContent(pDoc);
			}
			// Cleared even when the click was skipped.
			ignoreButChange = false;
		}


		/// <summary>
		/// Mirror of PortraitBut_Click: the checked state of the clicked button decides the
		/// orientation.
		/// </summary>
		private void LandBut_Click(object sender, System.EventArgs e)
		{
			if(!ignoreButChange)
			{
				if(((RadioButton)sender).Checked)
				{
					pDoc.DefaultPageSettings.Landscape = true;
				}
				else
				{
					pDoc.DefaultPageSettings.Landscape = false;
				}
				resetFromTo();
				updateFormContent(pDoc);
			}
			ignoreButChange = false;
		}



		private void PreviewPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Drawing2D.GraphicsContainer	container;
	
			// The container confines any transform or clip that PreviewPage sets, so the margin
			// lines below are drawn in plain panel pixels.
			container = e.Graphics.BeginContainer();

			pDoc.PreviewPage(e.Graphics, previewPage, prevBoxScale);

			e.Graphics.EndContainer(container);

			System.Drawing.Pen gridPen = new System.Drawing.Pen(Color.Blue, 2);
			float[] dashVals = {1, 1};
			gridPen.DashPattern = dashVals;

			if(cEdShowMarg.Checked)
			{
				// Right and bottom are measured back from the page edges. With a 100 margin at
				// scale 0.2727, the left line sits at 27.3 px and the right at (850 - 100) ×
				// 0.2727 = 204.5 px.
				leftMarPos = pDoc.DefaultPageSettings.Margins.Left	*prevBoxScale;
				rightMarPos = (pDoc.DefaultPageSettings.Bounds.Width-pDoc.DefaultPageSettings.Margins.Right)*prevBoxScale;
				topMarPos = pDoc.DefaultPageSettings.Margins.Top	*prevBoxScale;
				botMarPos = (pDoc.DefaultPageSettings.Bounds.Height-pDoc.DefaultPageSettings.Margins.Bottom)*prevBoxScale;
				e.Graphics.DrawLine(gridPen, new PointF(leftMarPos, 0), new PointF(leftMarPos, PreviewPanel.Height));
				e.Graphics.DrawLine(gridPen, new PointF(rightMarPos, 0), new PointF(rightMarPos, PreviewPanel.Height));
				e.Graphics.DrawLine(gridPen, new PointF(0,topMarPos), new PointF(PreviewPanel.Width, topMarPos));
				e.Graphics.DrawLine(gridPen, new PointF(0,botMarPos), new PointF(PreviewPanel.Width, botMarPos));
			}
			gridPen.Dispose();
		}



		/// <summary>
		/// Draws straight onto the panel's window outside any paint event; white erases and black
		/// redraws. With fullLenght false only the parts above the top line and below the bottom
		/// line are drawn, leaving the stretch between them untouched.
		/// </summary>
		private void drawMargLinesLeft(Color col, bool fullLenght)
		{
			System.Drawing.Pen gridPen = new System.Drawing.Pen(new System.Drawing.SolidBrush(col), 1);
			float[] dashVals = {1, 1};
			gridPen.DashPattern = dashVals;
			if(fullLenght)
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(leftMarPos, 0), new PointF(leftMarPos, PreviewPanel.Height));
			}
			else
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(leftMarPos, 0), new PointF(leftMarPos, topMarPos));
				gfxPreview.DrawLine(gridPen, new PointF(leftMarPos, botMarPos), new PointF(leftMarPos, PreviewPanel.Height));
			}
		}



		/// <summary>
		/// Same as drawMargLinesLeft, for the right line.
		/// </summary>
		private void drawMargLinesRight(Color col, bool fullLenght)
		{
			System.Drawing.Pen gridPen = new System.Drawing.Pen(new System.Drawing.SolidBrush(col), 1);
			float[] dashVals = {1, 1};
			gridPen.DashPattern = dashVals;
			if(fullLenght)
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(rightMarPos, 0), new PointF(rightMarPos, PreviewPanel.Height));
			}
			else
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(rightMarPos, 0), new PointF(rightMarPos, topMarPos));
				gfxPreview.DrawLine(gridPen, new PointF(rightMarPos, botMarPos), new PointF(rightMarPos, PreviewPanel.Height));
			}
		}



		/// <summary>
		/// Horizontal counterpart: with fullLenght false only the parts left of the left line and
		/// right of the right line are drawn.
		/// </summary>
		private void drawMargLinesTop(Color col, bool fullLenght)
		{
			System.Drawing.Pen gridPen = new System.Drawing.Pen(new System.Drawing.SolidBrush(col), 1);
			float[] dashVals = {1, 1};
			gridPen.DashPattern = dashVals;
			if(fullLenght)
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(0,topMarPos), new PointF(PreviewPanel.Width, topMarPos));
			}
			else
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(0,topMarPos), new PointF(leftMarPos, topMarPos));
				gfxPreview.DrawLine(gridPen, new PointF(rightMarPos,topMarPos), new PointF(PreviewPanel.Width, topMarPos));
			}
		}



		/// <summary>
		/// Same as drawMargLinesTop, for the bottom line.
		/// </summary>
		private void drawMargLinesBot(Color col, bool fullLenght)
		{
			System.Drawing.Pen gridPen = new System.Drawing.Pen(new System.Drawing.SolidBrush(col), 1);
			float[] dashVals = {1, 1};
			gridPen.DashPattern = dashVals;
			if(fullLenght)
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(0,botMarPos), new PointF(PreviewPanel.Width, botMarPos));
			}
			else
			{
				Graphics gfxPreview = Graphics.FromHwnd(PreviewPanel.Handle);
				gfxPreview.DrawLine(gridPen, new PointF(0,botMarPos), new PointF(leftMarPos, botMarPos));
				gfxPreview.DrawLine(gridPen, new PointF(rightMarPos,botMarPos), new PointF(PreviewPanel.Width, botMarPos));
			}
		}


		private void PDFIt_Click(object sender, System.EventArgs e)
		{		
			string Filename;				
			// 72 points per inch divided by 100 gives 0.72 points per hundredth of an inch;
			// pdfScale doubles the bitmap size relative to the PDF page.
			float pointsPerHundredthInch = 0.72f, pdfScale = 2;
			if(toEmail)
			{
				Filename = emailFileName;
			}
			else
			{
				Filename = getDelFilename();
			}

			// The license and BeginDoc run only when a file name exists. If any of the three
			// checks fails, nothing is written, but the form still closes below.
			if(Filename!=null&&Filename!=""&&
				pdfControl1.SetLicense("LICENSE_NAME", "LICENSE_KEY", 0u)&&
				pdfControl1.BeginDoc(Filename))
			{
				// Paper size and the left and top margins are scaled by 0.72 * 2 before any page
				// is drawn, so the bitmap is twice the PDF page size. Letter: 850 * 1.44 = 1224
				// pixels wide, and StartPage gets 1224 / 2 = 612. Right and bottom margins are not
				// scaled here. Copies are scaled: the paper and margins shared with the paper list
				// and the preferences get their own objects back after the export.
				PaperSize paperSize = pDoc.DefaultPageSettings.PaperSize;
				Margins margins = pDoc.DefaultPageSettings.Margins;
				pDoc.DefaultPageSettings.PaperSize = new PaperSize(paperSize.PaperName, paperSize.Width, paperSize.Height);
				pDoc.DefaultPageSettings.Margins = (Margins)margins.Clone();
				pDoc.DefaultPageSettings.PaperSize.Width = (int)(pDoc.DefaultPageSettings.PaperSize.Width*pointsPerHundredthInch*pdfScale);
				pDoc.DefaultPageSettings.PaperSize.Height = (int)(pDoc.DefaultPageSettings.PaperSize.Height*pointsPerHundredthInch*pdfScale);
				pDoc.DefaultPageSettings.Margins.Left = (int)(pDoc.DefaultPageSettings.Margins.Left*pointsPerHundredthInch*pdfScale);
				pDoc.DefaultPageSettings.Margins.Top = (int)(pDoc.DefaultPageSettings.Margins.Top*pointsPerHundredthInch*pdfScale);

				Bitmap bmp;
				// Exports every page from 1 to numOfPages; FromPage and ToPage are not read here.
				for(int page=1; page<=pDoc.numOfPages; page++)
				{
					// Landscape swaps width and height. Letter landscape gives a 1584 by 1224
					// bitmap and a 792 by 612 page.
					if(pDoc.DefaultPageSettings.Landscape)
					{
						bmp = new Bitmap(
							pDoc.DefaultPageSettings.PaperSize.Height, 
							pDoc.DefaultPageSettings.PaperSize.Width);
						pdfControl1.StartPage(	(int)(pDoc.DefaultPageSettings.PaperSize.Height/pdfScale), 
												(int)(pDoc.DefaultPageSettings.PaperSize.Width/pdfScale), 
												false);
					}
					else
					{
						bmp = new Bitmap(
							pDoc.DefaultPageSettings.PaperSize.Width, 
							pDoc.DefaultPageSettings.PaperSize.Height);
						pdfControl1.StartPage(	(int)(pDoc.DefaultPageSettings.PaperSize.Width/pdfScale), 
												(int)(pDoc.DefaultPageSettings.PaperSize.Height/pdfScale), 
												false);
					}

					Graphics g = Graphics.FromImage(bmp);
					// A new bitmap starts transparent, so it is filled white before the page is
					// drawn on it.
					g.FillRectangle(new SolidBrush(Color.White), 0,0, bmp.Width, bmp.Height);
					pDoc.PDFPage(g, page);

					Bitmap PDFBmp = new Bitmap(bmp);
					pdfControl1.DrawImage(PDFBmp);
					PDFBmp.Dispose();

					pdfControl1.EndPage();

					g.Dispose();
					bmp.Dispose();
					// Counts exported pages in the global preferences, stopping at 100.
					int savedPDFCnt = GlobalPrefs.SavedPDFCnt;
					if(savedPDFCnt<100)
					{
						GlobalPrefs.SavedPDFCnt=savedPDFCnt+1;
					}
				}
				// The document is closed before the original paper and margin objects are put
				// back.
				pdfControl1.EndDoc();
				pDoc.DefaultPageSettings.PaperSize = paperSize;
				pDoc.DefaultPageSettings.Margins = margins;

				if(toEmail)
				{
					MAPI newMessage = new MAPI ();
					newMessage.AddAttachment(Filename);
					newMessage.SendMailPopup("", "");
				}

			}
			// Runs whether or not anything was exported.
			Close();
		}

		/// <summary>
		/// Returns the chosen path after deleting any existing file there, or "" when the dialog is
		/// cancelled or the delete fails, with an error message in the second case. The dialog
		/// starts with emailFileName.
		/// </summary>
		private string getDelFilename()
		{
			SaveFileDialog sdFile = new SaveFileDialog();
			sdFile.Title = "Enter filename of PDF file";
			sdFile.Filter = "pdf files(.pdf)|*.pdf";
			sdFile.DefaultExt = "pdf";
			sdFile.FileName = emailFileName;
			sdFile.AddExtension = true;
			if (sdFile.ShowDialog()==DialogResult.OK)
			{
				try
				{
					if(File.Exists(sdFile.FileName))
					{
						File.Delete(sdFile.FileName);
					}
				}
				catch 
				{
					MessageBox.Show(PrintManager_Ressource.getStringValue("frmPDFPreview.ErrorFileDelete.text"), "",
												MessageBoxButtons.OK, MessageBoxIcon.Error);
					return "";
				}
				return sdFile.FileName;
			}
			return "";
		}

		

		/// <summary>
		/// Bounds are checked here as well, although updateFormContent disables the buttons at
		/// either end.
		/// </summary>
		private void NextPageBut_Click(object sender, System.EventArgs e)
		{
			if(previewPage<pDoc.numOfPages)
			{
				previewPage++;
				updateFormContent(pDoc);
			}
		}

		private void PrevPageBut_Click(object sender, System.EventArgs e)
		{
			if(previewPage>1)
			{
				previewPage--;
				updateFormContent(pDoc);
			}
		}

		private void PreviewPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Each dragged line has only its ends erased in white, then moves and is drawn in
			// black. The other three lines are redrawn at full length because the erase may have
			// cut through them.
			if (e.Button==MouseButtons.Left)
			{// Left mouse button pressed
				// Drag the margin lines around
				if(dragLeftMar&&(lastDragPos.X!=e.X))
				{
					drawMargLinesLeft(Color.White, false);
					leftMarPos = e.X;
					// Left and top stay at 1 px or more. Right and bottom stay 3 px inside the
					// scaled page edge: a 231.8 px wide page stops the right line at 228.8.
					leftMarPos = Math.Max(leftMarPos, 1);
					lastDragPos.X = e.X;
					lastDragPos.Y = e.Y;
					drawMargLinesLeft(Color.Black, false);
					drawMargLinesRight(Color.Black, true);
					drawMargLinesTop(Color.Black, true);
					drawMargLinesBot(Color.Black, true);
				}

				if(dragRightMar&&(lastDragPos.X!=e.X))
				{
					float width = 
						pDoc.DefaultPageSettings.Bounds.Width*prevBoxScale - 3;
					drawMargLinesRight(Color.White, false);
					rightMarPos = e.X;
					rightMarPos = Math.Min(rightMarPos, width);
					lastDragPos.X = e.X;
					lastDragPos.Y = e.Y;
					drawMargLinesRight(Color.Black, false);
					drawMargLinesLeft(Color.Black, true);
					drawMargLinesTop(Color.Black, true);
					drawMargLinesBot(Color.Black, true);
				}

				if(dragTopMar&&(lastDragPos.Y!=e.Y))
				{
					drawMargLinesTop(Color.White, false);
					topMarPos = e.Y;
					topMarPos = Math.Max(topMarPos, 1);
					lastDragPos.X = e.X;
					lastDragPos.Y = e.Y;
					drawMargLinesTop(Color.Black, false);
					drawMargLinesLeft(Color.Black, true);
					drawMargLinesRight(Color.Black, true);
					drawMargLinesBot(Color.Black, true);
				}

				if(dragBotMar&&(lastDragPos.Y!=e.Y))
				{
					float height = 
						pDoc.DefaultPageSettings.Bounds.Height*prevBoxScale - 3;
					drawMargLinesBot(Color.White, false);
					botMarPos = e.Y;
					botMarPos = Math.Min(botMarPos, height);
					lastDragPos.X = e.X;
					lastDragPos.Y = e.Y;
					drawMargLinesBot(Color.Black, false);
					drawMargLinesLeft(Color.Black, true);
					drawMargLinesRight(Color.Black, true);
					drawMargLinesTop(Color.Black, true);
				}
			}
			else
			{// Left mouse button NOT pressed
				// Change cursor is just over a margin line
				this.Cursor = Cursors.Default;
				// Hovering within 3 px (exclusive) shows a resize cursor. The tests run in order,
				// so where lines cross, the later vertical-resize test wins.
				if(( e.X>(leftMarPos-3)) &&(e.X<(leftMarPos+3)))
				{
					this.Cursor = Cursors.SizeWE;
				}
				if(( e.X>(rightMarPos-3)) &&(e.X<(rightMarPos+3)))
				{
					this.Cursor = Cursors.SizeWE;
				}
				if(( e.Y>(topMarPos-3)) &&(e.Y<(topMarPos+3)))
				{
					this.Cursor = Cursors.SizeNS;
				}
				if(( e.Y>(botMarPos-3)) &&(e.Y<(botMarPos+3)))
				{
					this.Cursor = Cursors.SizeNS;
				}
			}

		}

		/// <summary>
		/// Responds to any mouse button. Lines within 3 px are marked for dragging and erased at
		/// full length before the move handler draws them again.
		/// </summary>
		private void PreviewPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			lastDragPos.X = e.X;
			lastDragPos.Y = e.Y;
			if(( e.X>(leftMarPos-3)) &&(e.X<(leftMarPos+3)))
			{
				dragLeftMar = true;
				drawMargLinesLeft(Color.White, true);
			}
			if(( e.X>(rightMarPos-3)) &&(e.X<(rightMarPos+3)))
			{
				dragRightMar = true;
				drawMargLinesRight(Color.White, true);
			}
			if(( e.Y>(topMarPos-3)) &&(e.Y<(topMarPos+3)))
			{
				dragTopMar = true;
				drawMargLinesTop(Color.White, true);
			}
			if(( e.Y>(botMarPos-3)) &&(e.Y<(botMarPos+3)))
			{
				dragBotMar = true;
				drawMargLinesBot(Color.White, true);
			}
		}



		private void PreviewPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(dragLeftMar||dragRightMar||dragTopMar||dragBotMar)
			{
				// The range is rebuilt only after a drag, since new margins can change the page
				// count.
				this.resetFromTo();
			}
			drawMargLinesLeft(Color.Black, true);
			drawMargLinesRight(Color.Black, true);
			drawMargLinesTop(Color.Black, true);
			drawMargLinesBot(Color.Black, true);

			// Convert the dragged preview positions back to page units by dividing by the preview
			// scale, rounded so that a line let go where it was keeps its margin; only a dragged
			// line sets its margin. Right and bottom are measured from the page edges, of the
			// bounds the lines were drawn in: they are set first, since under Mono the bounds leave
			// the margins out.
			if(dragRightMar)
				pDoc.DefaultPageSettings.Margins.Right = (int)Math.Round(pDoc.DefaultPageSettings.Bounds.Width - (rightMarPos/prevBoxScale));
			if(dragBotMar)
				pDoc.DefaultPageSettings.Margins.Bottom = (int)Math.Round(pDoc.DefaultPageSettings.Bounds.Height -(botMarPos/prevBoxScale));
			if(dragLeftMar)
				pDoc.DefaultPageSettings.Margins.Left = (int)Math.Round(leftMarPos/prevBoxScale);
			if(dragTopMar)
				pDoc.DefaultPageSettings.Margins.Top = (int)Math.Round(topMarPos/prevBoxScale);
			dragLeftMar=false;
			dragRightMar=false;
			dragTopMar=false;
			dragBotMar=false;

			// The repaint rebuilds the line positions from the stored margins.
			this.updateFormContent(pDoc);
		}

		/// <summary>
		/// Attached to the preview group box, the frame and the form itself.
		/// </summary>
		private void ResetCurcor_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Only the button that became checked acts, so one toggle causes a single refresh.
		/// </summary>
		private void FullTempl_CheckedChanged(object sender, System.EventArgs e)
		{
			if(FullTempl.Checked)
			{
				pDoc.DispRinkOnly = false;
				updateFormContent(pDoc);
			}
		}

		private void RinkOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			if(RinkOnly.Checked)
			{
				pDoc.DispRinkOnly = true;
				updateFormContent(pDoc);
			}
		}

		/// <summary>
		/// Sets the margins to 50, 50, 25 and 50 hundredths of an inch. The pixel positions set
		/// here last only until the next paint recomputes them from those margins while the lines
		/// are shown.
		/// </summary>
		private void resetMargins_Click(object sender, System.EventArgs e)
		{
			// resetting margins values
			leftMarPos = 500;
			rightMarPos = 500;
			topMarPos = 250;
			botMarPos = 500;
			
			pDoc.DefaultPageSettings.Margins.Left = 50;
			pDoc.DefaultPageSettings.Margins.Right = 50;
			pDoc.DefaultPageSettings.Margins.Top = 25;
			pDoc.DefaultPageSettings.Margins.Bottom = 50;

			updateFormContent(pDoc);

		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The list's own PaperSize object is shared with pDoc and the preferences.
			pDoc.DefaultPageSettings.PaperSize = (PaperSize)comboBox1.SelectedItem;
			PrintManagerPrefs.LastUsedPDFPaperSize = (PaperSize)comboBox1.SelectedItem;
			updateFormContent(pDoc);
		}

		private void CancelBut_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Enables the header item group and saves the preference at once, including during Load;
		/// the refresh waits for readyToDisplay.
		/// </summary>
		private void cEdShowHead_CheckStateChanged(object sender, System.EventArgs e)
		{
			groupBox7.Enabled = cEdShowHead.Checked;
			PrintManagerPrefs.PrintPageHead = cEdShowHead.Checked;
			if(readyToDisplay)
			{
				updateFormContent(pDoc);
			}
		}

		private void cEdShowTitle_CheckedChanged(object sender, System.EventArgs e)
		{
			// Saved immediately; refreshes only once the form has loaded.
			PrintManagerPrefs.PrintPageTitle = cEdShowTitle.Checked;
			if(readyToDisplay)
			{
				updateFormContent(pDoc);
			}
		}

		private void cEdShowDate_CheckedChanged(object sender, System.EventArgs e)
		{
			PrintManagerPrefs.PrintPageDate = cEdShowDate.Checked;
			if(readyToDisplay)
			{
				updateFormContent(pDoc);
			}
		}

		private void cEdShowPageOf_CheckedChanged(object sender, System.EventArgs e)
		{
			PrintManagerPrefs.PrintPageOf = cEdShowPageOf.Checked;
			if(readyToDisplay)
			{
				updateFormContent(pDoc);
			}
		}

		/// <summary>
		/// The label visibility and the lines follow the check box through updateFormContent and
		/// the repaint it triggers.
		/// </summary>
		private void cEdShowMarg_CheckedChanged(object sender, System.EventArgs e)
		{
			if(readyToDisplay)
			{
				updateFormContent(pDoc);
			}
		}

		private void frmPDFPreview_Activated(object sender, System.EventArgs e)
		{
			// Activated is raised on every activation. DoEvents lets pending messages run first;
			// in auto mode toEmail is forced on, so the export uses emailFileName and mails it.
			// PDFIt_Click always closes the form.
			Application.DoEvents();
			if(autoPdf)
			{
				toEmail = true;
				PDFIt_Click(null, new EventArgs());
				toEmail = false;
			}
		}

	}
}
