/*
 * Support types for the Threads side of the plug-in. InternalConfig and OrdersBase expose shared
 * lists, some of them Plugin's own lists, and InternalConfig holds the lock objects that callers
 * take around those lists. Toolz and MImage answer small questions about orders and image files.
 * OrdersUpload posts orders and splits to the address in OrdersBase.MyBaseUrl. ItemGroupStatus
 * turns course states into one order state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using OrderSyncCore;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
	public partial class Threads
	{
		/// <summary>
		/// Продукт с изображением (InternalConfig.ProductsList, OrdersBase.MyData)
		/// </summary>
		public class Product
		{
			/// <summary>
			/// Ids are strings, so a lookup by Guid must compare through ToString, as
			/// SendProdImage42 does.
			/// </summary>
			public string Id { get; set; }
			public string DisplayName { get; set; }
			/// <summary>
			/// A file name under InternalConfig.ImagePath. GetImageSize adds up the size of each
			/// such file that exists.
			/// </summary>
			public string Image { get; set; }
		}

		/// <summary>
		/// Группа с изображением (InternalConfig.GroupsList)
		/// </summary>
		public class ImageGroup
		{
			public string Code { get; set; }
			public string Image { get; set; }
		}
	}

	/// <summary>
	/// OrdersList, TableList and ProdImages are properties that return Plugin's own lists on every
	/// read, so changes made through them change Plugin's state. The other lists belong to this
	/// class.
	/// </summary>
	public static class InternalConfig
	{
		/// <summary>
		/// Nothing in this class takes these locks. Callers do, for example SendProdImage42 holds
		/// LockProduct while it searches ProductsList.
		/// </summary>
		public static readonly object LockOrders = new object();
		public static readonly object LockGroups = new object();
		public static readonly object LockProduct = new object();

		public static List<Order> OrdersList => Plugin.AllOrders;
		public static List<IReserve> TableList => Plugin.Banquets;
		/// <summary>
		/// GroupsList and ProductsList are public fields that can be replaced wholesale. A caller
		/// that kept a reference still sees the old list.
		/// </summary>
		public static List<Threads.ImageGroup> GroupsList = new List<Threads.ImageGroup>();
		public static List<Threads.Product> ProductsList = new List<Threads.Product>();
		public static List<ProdImage> ProdImages => Plugin.ProdImageList;
		public static List<ProdImage> GroupImages = new List<ProdImage>();
		public static List<DevIssues> DevStoped = new List<DevIssues>();
		public static List<DevicesList> DevicesList = new List<DevicesList>();

		/// <summary>
		/// Ends with the path separator, so a file name can be appended directly, as in ImagePath +
		/// imageId.
		/// </summary>
		public static string ImagePath => Plugin.ImagesPath + Path.DirectorySeparatorChar;
		public static ImageProportion ImageMode = ImageProportion.NineSixteen;
		public static int ImageSize = 1048576;
		public static int CacheSize = 104857600;
		public static bool FirstCycleStopList;

		/// <summary>
		/// Lazily yields consecutive slices, each a copy made by GetRange; for example, 5 items
		/// with size 2 give [0,1], [2,3] and [4]. An empty list yields nothing. A size of zero
		/// yields empty slices without end, and a negative size throws from GetRange.
		/// </summary>
		public static IEnumerable<List<T>> SplitList<T>(List<T> list, int size)
		{
			for (int i = 0; i < list.Count; i += size)
				yield return list.GetRange(i, Math.Min(size, list.Count - i));
		}
	}

	public static class Logging
	{
		/// <summary>
		/// Each level only adds a prefix and writes to the same Plugin.Log; no level is filtered
		/// out.
		/// </summary>
		public static void Trace(string msg) { Plugin.Log("Trace: " + msg); }
		public static void Error(string msg) { Plugin.Log("Error: " + msg); }
		public static void Debug(string msg) { Plugin.Log("Debug: " + msg); }
		public static void Diag(string msg) { Plugin.Log("Diag: " + msg); }
	}

	public static class Toolz
	{
		/// <summary>
		/// true, если проблема с этим ключом уже записана в DevStoped
		/// </summary>
		public static bool CheckDevStop(string msg, string key)
		{
			// Matches by prefix, so the key "Dev1" also matches an entry for "Dev10". Entries with
			// a null Element are skipped.
			return InternalConfig.DevStoped.Exists(d => d.Element != null && d.Element.StartsWith(key));
		}

		public static long GetImageSize(List<ProdImage> images)
		{
			// Adds the recorded Size of each entry without touching the disk. The overload below
			// measures the actual files instead.
			return images.Sum(i => i.Size);
		}

		public static long GetImageSize(List<Threads.Product> products)
		{
			// A product whose image file is missing counts 0. A null Image leaves only the folder
			// path, which File.Exists reports as false, so it also counts 0.
			return products.Sum(p => File.Exists(InternalConfig.ImagePath + p.Image) ? new FileInfo(InternalConfig.ImagePath + p.Image).Length : 0);
		}

		public static bool OrderIsBanquet(IOrder order)
		{
			// An order counts as a banquet exactly when a Reserve is attached to it.
			return order.Reserve != null;
		}

		public static bool OrderIsDelivery(IOrder order)
		{
			// Decided only by whether the order's runtime type implements IDeliveryOrder.
			return order is IDeliveryOrder;
		}
	}

	public static class OrdersBase
	{
		/// <summary>
		/// Copied from Plugin.CloudServer when the class is first used. A later change to
		/// CloudServer is not seen here.
		/// </summary>
		public static string MyBaseUrl = Plugin.CloudServer;
		public static bool MyBaseSize;
		public static List<ProdImage> GroupImages = new List<ProdImage>();
		public static List<ProdImage> ProdImages = new List<ProdImage>();
		public static List<Threads.Product> MyData = new List<Threads.Product>();
		public static string MyDevStat = "";

		/// <summary>
		/// Заказ сверх 8 МБ передаётся заново в облегчённом виде
		/// </summary>
		public static void ReSendOrder(Guid orderId)
		{
			// Fetches the order from the host by id and builds it through Threads.GetOrderLight.
			// Its string form is then posted to /Order.
			OrdersUpload.SendOrder(Threads.GetOrderLight(PluginContext.Operations.GetOrderById(orderId)).ToString());
		}
	}

	/// <summary>
	/// Передача в Базу Заказов
	/// </summary>
	public static class OrdersUpload
	{
		public class CacheConfig
		{
			public List<ProdImage> GroupImages { get; set; } = new List<ProdImage>();
			public List<ProdImage> ProdImages { get; set; } = new List<ProdImage>();
		}

		public static bool Development => Plugin.DebugMode;
		/// <summary>
		/// One shared instance. SaveConfig writes whatever it holds at the moment of the call.
		/// </summary>
		public static CacheConfig Config = new CacheConfig();

		public static void SaveConfig()
		{
			// Overwrites cash.json under EntitiesStoragePath with Config's JSON on every call.
			File.WriteAllText(Path.Combine(Plugin.EntitiesStoragePath, "cash.json"), OrderDataExchange.JsonSerializeObject(Config));
		}

		public static void SendOrder(string order)
		{
			Post("/Order", order);
		}

		public static void SendOrderSplit(List<SplittedOrder> splits)
		{
			Post("/OrderSplit", OrderDataExchange.JsonSerializeObject(splits));
		}

		/// <summary>
		/// База Заказов по адресу OrdersBase.MyBaseUrl; ошибка передачи только пишется в лог
		/// </summary>
		private static void Post(string path, string body)
		{
			// Any failure, including a bad URL, a network error or an error status that WebClient
			// raises as WebException, is caught and only logged with the path. Callers never see
			// an exception and cannot tell whether the post succeeded.
			try
			{
				// Each post uses a new WebClient that is disposed afterwards. UTF-8 encodes the
				// body exactly as the JSON text.
				using (var client = new WebClient { Encoding = Encoding.UTF8 })
					client.UploadString(OrdersBase.MyBaseUrl + path, body);
			}
			catch (Exception e)
			{
				Logging.Error("cash " + path + " " + e.Message);
			}
		}
	}

	public enum ImageProportion
	{
		Other = 0,
		NineSixteen = 1
	}

	/// <summary>
	/// Размеры изображения из заголовка PNG (IHDR) или JPEG (SOFn); иное не изображение
	/// </summary>
	public class MImage : IDisposable
	{
		private readonly int _width, _height;

		public MImage(byte[] b)
		{
			// PNG check: the file signature starts with 0x89 'P' 'N' 'G'. The IHDR chunk holds
			// width and height as big-endian 32-bit values at offsets 16 and 20, which is why at
			// least 24 bytes are required.
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				_width = Number(b, 16, 4);
				_height = Number(b, 20, 4);
				return;
			}
			// JPEG check: after the FF D8 start marker, segments are walked from offset 2. Each
			// segment is FF, a marker byte and a big-endian length that counts itself, so the next
			// segment starts 2 + length further on. The walk stops at a byte that is not FF or
			// when fewer than ten bytes remain.
			for (int i = 2; i + 9 < b.Length && b[0] == 0xFF && b[1] == 0xD8 && b[i] == 0xFF; i += 2 + Number(b, i + 2, 2))
				if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xCF && b[i + 1] != 0xC4 && b[i + 1] != 0xC8 && b[i + 1] != 0xCC)
				{
					_height = Number(b, i + 5, 2);
					_width = Number(b, i + 7, 2);
					return;
				}
			// Anything else throws, including a JPEG whose walk ends before it reaches a frame
			// marker.
			throw new ArgumentException("MImage: not a PNG or JPEG image");
		}

		/// <summary>
		/// Reads count bytes from at, most significant first; for example, the bytes 01 E0 give
		/// 480.
		/// </summary>
		private static int Number(byte[] b, int at, int count)
		{
			int n = 0;
			for (int i = 0; i < count; i++)
				n = n << 8 | b[at + i];
			return n;
		}

		/// <summary>
		/// An exact ratio test by cross-multiplying. A 1080×1920 image gives 17280 on both sides
		/// and is NineSixteen, while 1920×1080 gives 30720 against 9720 and is Other. A 0×0 header
		/// also passes.
		/// </summary>
		public ImageProportion IsNineSixteen =>
			_width * 16 == _height * 9 ? ImageProportion.NineSixteen : ImageProportion.Other;

		/// <summary>
		/// Nothing is released here. Implementing IDisposable only lets callers wrap an MImage in a
		/// using block.
		/// </summary>
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// An entry of InternalConfig.DevStoped; CheckDevStop matches keys against the start of
	/// Element.
	/// </summary>
	public class DevIssues
	{
		public DateTime Date { get; set; }
		public string Element { get; set; }
		public int Remark { get; set; }
		public string OrderType { get; set; }
	}

	public class DevicesList
	{
		public int Id { get; set; }
		public int MaxOrders { get; set; }
		public string OrderType { get; set; }
		public DateTime OpenTime { get; set; }
		public DateTime ReadyTime { get; set; }
	}

	/// <summary>
	/// Serialized as a list by SendOrderSplit. A zero Number, an empty ChildId or an empty ParentId
	/// is left out of the JSON.
	/// </summary>
	[Serializable, DataContract]
	public class SplittedOrder
	{
		[DataMember(EmitDefaultValue = false)]
		public Guid ParentId { get; set; }

		[DataMember(EmitDefaultValue = false)]
		public Guid ChildId { get; set; }

		[DataMember(EmitDefaultValue = false)]
		public string OrderType { get; set; }

		[DataMember(EmitDefaultValue = false)]
		public int Number { get; set; }
	}

	public class ItemGroupStatus
	{
		public OrderItemStatus Status { get; set; }

		public ItemGroupStatus(OrderItemStatus status)
		{
			Status = status;
		}

		/// <summary>
		/// Статус заказа по статусам его курсов
		/// </summary>
		public static OrdStatus ToOrdStatus(params ItemGroupStatus[] courses)
		{
			// Заказ не дальше своего наименее продвинутого курса
			switch (courses.Min(c => c.Status))
			{
				// Min compares OrderItemStatus by its numeric value. Called with no courses, Min
				// throws InvalidOperationException.
				case OrderItemStatus.Cooking:
					return OrdStatus.Cooking;
				case OrderItemStatus.Cooked:
					return OrdStatus.Ready;
				case OrderItemStatus.Served:
					return OrdStatus.Served;
				// Any minimum status not listed above maps to Create.
				default:
					return OrdStatus.Create;
			}
		}
	}

	public static class StopListPlugin
	{
		public static void UpdateStopList()
		{
			// Only delegates to Plugin.GetRemainingAmounts, passing true.
			Plugin.GetRemainingAmounts(true);
		}
	}
}
