using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SmartOrder.Plugin.Base.Util;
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
		private readonly string filePath = PKJManager.GetValueOrDefault<string>("IniManager_CONFIGS");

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
			var lines = File.Exists(filePath) ? File.ReadAllLines(filePath).ToList() : new List<string>();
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
			File.WriteAllLines(filePath, lines);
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
