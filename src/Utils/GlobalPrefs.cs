using System.Globalization;
using QuabeLix.DrawTools.Utils;

namespace QuabeLix.Utils
{
	/// <summary>
	/// Program-wide counts kept with the user's preferences.
	/// </summary>
	public class GlobalPrefs : UtilsPref
	{
		public static int SavedPDFCnt
		{
			get { return readCount("SavedPDFCnt"); }
			set { setUserPref("SavedPDFCnt", value); }
		}

		/// <summary>
		/// Lowers the stored count of prints left by one.
		/// </summary>
		public static void DecNumPrintLeft()
		{
			setUserPref("NumPrintLeft", readCount("NumPrintLeft") - 1);
		}

		private static int readCount(string name)
		{
			int count;
			int.TryParse(getUserPref(name, 0).ToString(), NumberStyles.Integer, XmlGenUtils.XMLCulture, out count);
			return count;
		}
	}
}
