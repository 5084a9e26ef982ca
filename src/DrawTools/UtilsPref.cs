using System;
using System.Globalization;
using Microsoft.Win32;

namespace QuabeLix.DrawTools.Utils
{
	/// <summary>
	/// The culture that XML and stored preferences are written and read in.
	/// </summary>
	public class XmlGenUtils
	{
		public static readonly CultureInfo XMLCulture = CultureInfo.InvariantCulture;
	}

	/// <summary>
	/// The user's preferences, kept between runs under the current user's registry key, each
	/// value written as a string in XMLCulture.
	/// </summary>
	public class UtilsPref
	{
		public const string PrefKey = @"Software\QuabeLix";

		public static object getUserPref(string name, object defaultValue)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PrefKey))
			{
				return key == null ? defaultValue : key.GetValue(name, defaultValue);
			}
		}

		public static void setUserPref(string name, object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PrefKey))
			{
				key.SetValue(name, Convert.ToString(value, XmlGenUtils.XMLCulture));
			}
		}
	}
}
