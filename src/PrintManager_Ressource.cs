using QuabeLix.DrawTools.Utils;
using QuabeLix.Utils;

namespace QuabeLix.PrintManager
{
	/// <summary>
	/// Gives access to the print manager's localized strings.
	/// </summary>
	
	public class PrintManager_Ressource : RessourceMng
	{
		static PrintManager_Ressource instance;

		public PrintManager_Ressource()
		{
		}

		/// <summary>
		/// The single instance is made once here, before the first string lookup.
		/// </summary>
		static PrintManager_Ressource()
		{
			instance = new PrintManager_Ressource();
		}

		public static string getStringValue(string name)
		{
			return instance.getString(name);
		}
	}
}
