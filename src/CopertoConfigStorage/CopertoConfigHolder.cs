using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Xml.Serialization;
using System.Reactive.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Coperto;
using SmartOrderPlugin;
namespace CopertoConfigStorage
{
	/// <summary>
	/// Класс управления конфигурацией кейтеринга
	/// </summary>
	internal abstract class CopertoConfigHolder
	{
		private static readonly XmlSerializer serializer;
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
				NewRevision(config);
		}

		/// <summary>
		/// Перезагрузка конфигурации кейтеринга
		/// </summary>
		private static void ReloadCopertoConfig()
		{
			NewRevision(copertoConfig = LoadCopertoConfig());
		}

		private static void NewRevision(CopertoConfig config)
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
				return ReadCopertoConfig(Plugin.CopertoCfg);
			}
			catch (Exception e)
			{
				if (File.Exists(Plugin.CopertoCfg)) Plugin.Log("CopertoConfigHolder::LoadCopertoConfig Error: " + e.Message);
				return CopertoConfig.CreateDefault();
			}
		}

		/// <summary>
		/// Чтение файла конфигурации
		/// </summary>
		private static CopertoConfig ReadCopertoConfig(string path)
		{
			using (var stream = File.OpenRead(path))
			{
				var config = (CopertoConfig)serializer.Deserialize(stream);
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
