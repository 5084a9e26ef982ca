// Stand-in for DevExpress's XtraEditors SimpleButton and CheckEdit (not served): a plain Windows
// Forms Button and CheckBox with only the members that frmPDFPreview sets.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
	public class AppearanceOptions
	{
		public bool UseFont;
	}

	/// <summary>
	/// Hands its font on to the control it belongs to.
	/// </summary>
	public class AppearanceObject
	{
		private Control owner;
		public AppearanceOptions Options = new AppearanceOptions();

		public AppearanceObject(Control owner)
		{
			this.owner = owner;
		}

		public Font Font
		{
			get { return owner.Font; }
			set { owner.Font = value; }
		}
	}

	public class UserLookAndFeel
	{
		public bool UseDefaultLookAndFeel = true;
		public bool UseWindowsXPTheme;
	}

	public class SimpleButton : Button
	{
		public AppearanceObject Appearance;
		public UserLookAndFeel LookAndFeel = new UserLookAndFeel();

		public SimpleButton()
		{
			Appearance = new AppearanceObject(this);
		}
	}

	public class CheckEditProperties : ISupportInitialize
	{
		private CheckBox owner;
		public AppearanceObject Appearance;
		public UserLookAndFeel LookAndFeel = new UserLookAndFeel();

		public CheckEditProperties(CheckBox owner)
		{
			this.owner = owner;
			Appearance = new AppearanceObject(owner);
		}

		public string Caption
		{
			get { return owner.Text; }
			set { owner.Text = value; }
		}

		public void BeginInit() { }

		public void EndInit() { }
	}

	public class CheckEdit : CheckBox
	{
		public CheckEditProperties Properties;

		public CheckEdit()
		{
			Properties = new CheckEditProperties(this);
		}
	}
}
