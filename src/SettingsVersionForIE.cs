/*
 * Writes a per-user DWord registry value, named by the running exe's file name, that the embedded
 * WebBrowser control reads for its emulation mode. CreateSubKey also opens an existing key, so
 * repeat calls just overwrite the value.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GameSMClient
{
	/// <summary>
	/// 设置内嵌浏览器的IE版本
	/// </summary>
	public static class SettingsVersionForIE
	{
		/// <summary>
		/// 以本程序的exe文件名写入FEATURE_BROWSER_EMULATION，11001为IE11模式
		/// </summary>
		public static void ToSetIeVersion()
		{
			string exeName = Path.GetFileName(Application.ExecutablePath);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
			{
				key.SetValue(exeName, 11001, RegistryValueKind.DWord);
			}
		}
	}
}
