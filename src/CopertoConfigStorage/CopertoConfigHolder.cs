using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Xml.Serialization;
using System.Reactive.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Coperto;
using SmartOrder.Plugin.Base.Util;
using SmartOrderPlugin;
namespace IniFiles
{
	/// <summary>
	/// Класс для обращения к Native Win API
	/// </summary>
	class IniFile
	{
		/// <summary>
		/// The path is read once per instance from PKJManager under the key "IniManager_CONFIGS";
		/// the constructor argument, when given, replaces it.
		/// </summary>
		private readonly object filePath = PKJManager.GetValueOrDefault<string>("IniManager_CONFIGS");

		/// <summary>
		/// WritePrivateProfileString in kernel32 takes a null key to remove a whole section and a
		/// null value to remove a single key.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

		/// <summary>
		/// GetPrivateProfileString copies at most size characters, terminator included, into
		/// retVal, so the buffer must be allocated to that capacity before the call.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
		private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

		/// <summary>
		/// Конструктор, принимающий путь к INI-файлу
		/// </summary>
		public IniFile(string iniPath = null)
		{
			filePath = iniPath ?? filePath;
		}

		/// <summary>
		/// The file's lines, the section's header and end, and the key's line (-1 when absent);
		/// names compare case-insensitively, lines starting with ';' are comments.
		/// </summary>
		private List<string> Find(string section, string key, out int start, out int end, out int at)
		{
			var lines = File.Exists((string)filePath) ? File.ReadAllLines((string)filePath).ToList() : new List<string>();
			start = end = at = -1;
			for (int i = 0; i < lines.Count && end < 0; i++)
			{
				var line = lines[i].Trim();
				if (line.StartsWith("["))
				{
					if (start >= 0) end = i;
					else if (string.Equals(line.Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase)) start = i;
				}
				else if (start >= 0 && at < 0 && !line.StartsWith(";") && line.Contains("=") &&
					string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase)) at = i;
			}
			if (end < 0) end = lines.Count;
			return lines;
		}

		/// <summary>
		/// Чтение данных из INI-файла
		/// </summary>
		public string Read(string section, string key = null)
		{
			var lines = Find(section, key, out _, out _, out int at);
			return at < 0 ? "" : lines[at].Substring(lines[at].IndexOf('=') + 1).Trim();
		}

		/// <summary>
		/// Запись данных в INI-файл
		/// </summary>
		public void Write(string section, string key, string value = null)
		{
			if (section == null) return;
			var lines = Find(section, key, out int start, out int end, out int at);
			if (key == null) { if (start >= 0) lines.RemoveRange(start, end - start); }
			else if (value == null) { if (at >= 0) lines.RemoveAt(at); }
			else if (at >= 0) lines[at] = key + "=" + value;
			else if (start >= 0) lines.Insert(end, key + "=" + value);
			else lines.AddRange(new[] { "[" + section + "]", key + "=" + value });
			File.WriteAllLines((string)filePath, lines);
		}

		/// <summary>
		/// Удаление ключа из INI-файла
		/// </summary>
		public void DeleteKey(string section, string key = null)
		{
			Write(section, key, null);
		}

		/// <summary>
		/// Удаление целой секции
		/// </summary>
		public void DeleteSection(string section = null)
		{
			Write(section, null, null);
		}

		/// <summary>
		/// Проверка существования ключа в INI-файле
		/// </summary>
		public bool KeyExists(string section, string key = null)
		{
			return Read(section, key).Length > 0;
		}
	}
}
namespace CopertoConfigStorage
{
	/// <summary>
	/// Класс управления конфигурацией кейтеринга
	/// </summary>
	internal abstract class CopertoConfigHolder
	{
		private static readonly object serializer;
		private static CopertoConfig copertoConfig;

		/// <summary>
		/// Возвращает конфигурацию кейтеринга
		/// </summary>
		public static CopertoConfig GetConfig()
		{
			return copertoConfig;
		}

		/// <summary>
		/// Общий метод обработки события об изменении файла конфигурации
		/// </summary>
		private static void CopertoConfigHandler(object args)
		{
			ReloadCopertoConfig();
		}

		/// <summary>
		/// Подписка на изменения в файле конфигурации
		/// </summary>
		public static IDisposable BeginWatch()
		{
			var folder = Path.GetDirectoryName(Plugin.CopertoCfg);
			Directory.CreateDirectory(folder);
			var watcher = new FileSystemWatcher(folder, Path.GetFileName(Plugin.CopertoCfg)) { EnableRaisingEvents = true };
			return new CompositeDisposable(watcher,
				new[] { "Changed", "Created", "Deleted", "Renamed" }.Select(e => Observable.FromEventPattern(watcher, e)).Merge()
					.Throttle(TimeSpan.FromMilliseconds(200)).Subscribe(e => CopertoConfigHandler(e.EventArgs)),
				PluginContext.Notifications.ProductChanged.Subscribe(p => CopertoProductChanged(p.Entity)));
		}

		/// <summary>A product of the config changed: the refilled config gets a new revision.</summary>
		private static void CopertoProductChanged(Resto.Front.Api.Data.Assortment.IProduct product)
		{
			var (config, cache) = (copertoConfig, copertoConfig.ApiProducts);
			config.CopertoChangeProduct(product);
			if (config.ApiProducts != cache)
				Moved(config);
		}

		/// <summary>
		/// Перезагрузка конфигурации кейтеринга
		/// </summary>
		private static void ReloadCopertoConfig()
		{
			Moved(copertoConfig = LoadCopertoConfig());
		}

		private static void Moved(CopertoConfig config)
		{
			config.Revision = ++Plugin.CopertoRevision;
			Plugin.GetRevisions();
		}

		/// <summary>
		/// Загрузка конфигурации кейтеринга
		/// </summary>
		private static CopertoConfig LoadCopertoConfig()
		{
			try
			{
				return FileSystemContext(Plugin.CopertoCfg);
			}
			catch (Exception e)
			{
				if (File.Exists(Plugin.CopertoCfg)) Plugin.Log("CopertoConfigHolder::LoadCopertoConfig Error: " + e.Message);
				return CopertoConfig.CreateDefault();
			}
		}

		/// <summary>
		/// Начинаем наблюдать за папкой 
		/// </summary>
		private static CopertoConfig FileSystemContext(object args)
		{
			using (var stream = File.OpenRead((string)args))
			{
				var config = (CopertoConfig)((XmlSerializer)serializer).Deserialize(stream);
				config.CopertoFillCache();
				return config;
			}
		}

        /// <summary>
        /// The static constructor runs once, before the first member access, and builds the
        /// serializer before the first load.
        /// </summary>
        static CopertoConfigHolder()
        {
            serializer = new XmlSerializer(
                typeof(CopertoConfig)
            );
            // If loading throws here, the type initializer fails and every later access throws
            // TypeInitializationException.
            copertoConfig = LoadCopertoConfig();
        }
	}
}
