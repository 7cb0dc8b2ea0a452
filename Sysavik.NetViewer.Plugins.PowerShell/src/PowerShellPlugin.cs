using System.Collections.Generic;
using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.PowerShell
{
	/// <summary>Класс скрипт плагина</summary>
	public class PowerShellPlugin : Plugin
	{
		#region Свойства

		/// <summary>Наименование плагина</summary>
		public override string Name { get { return "PowerShell"; } }

		#endregion

		#region Методы

		/// <summary>Создает объект хранения опций, наследник ScannerOptions</summary>
		/// <param name="loader">Загрузчик</param>
		/// <returns>Объект опций</returns>
		public override ScannerOptions LoadOptions(IOptionsLoader loader)
		{
			return new PowerShellOptions(loader);
		}

		/// <summary>Создать сканер</summary>
		/// <param name="address">Адрес</param>
		/// <param name="login">Данные-доступа</param>
		/// <param name="attributes">Атрибуты</param>
		/// <param name="options">Опции сканера</param>
		/// <param name="callback">Функция завершения</param>
		/// <param name="userObject">Объект пользователя</param>
		/// <returns>Сканер</returns>
		public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
		{
			// The cast assumes the options came from this plugin's LoadOptions; any other options
			// type throws InvalidCastException.
			return new PowerShellScanner(address, login, attributes, (PowerShellOptions)options, callback, userObject);
		}

		/// <summary>Список редакторов плагина</summary>
		/// <returns>Редактор</returns>
		public override IEnumerable<IPluginEditor> GetEditors()
		{
			// Editors are yielded in this order, and each enumeration creates new instances.
			yield return new PowerShellPluginEditor();
			yield return new ValuePluginEditor();
			yield return new GeneralPluginEditor();
		}

		#endregion

		#region Свойства

		/// <summary>Требуется авторизация</summary>
		public override bool IsLoginRequired { get { return true; } }

		#endregion
	}
}
