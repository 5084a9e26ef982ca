using System.Resources;

namespace QuabeLix.DrawTools.Utils
{
	/// <summary>
	/// Looks strings up in the string table embedded under the subclass's full name.
	/// </summary>
	public class RessourceMng
	{
		private ResourceManager table;

		public string getString(string name)
		{
			if (table == null)
				table = new ResourceManager(GetType());
			return table.GetString(name);
		}
	}
}
