using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
	public partial class Threads
	{
		/// <summary>
		/// Продукт с изображением (InternalConfig.ProductsList, self.MyData)
		/// </summary>
		public class Product
		{
			public string Id { get; set; }
			public string DisplayName { get; set; }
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

	public static class InternalConfig
	{
		public static readonly object LockOrders = new object();
		public static readonly object LockGroups = new object();
		public static readonly object LockProduct = new object();

		public static List<Order> OrdersList => Plugin.AllOrders;
		public static List<IReserve> TableList => Plugin.Banquets;
		public static List<Threads.ImageGroup> GroupsList = new List<Threads.ImageGroup>();
		public static List<Threads.Product> ProductsList = new List<Threads.Product>();
		public static List<ProdImage> ProdImages => Plugin.ProdImageList;
		public static List<ProdImage> GroupImages = new List<ProdImage>();
		public static List<DevIssues> DevStoped = new List<DevIssues>();
		public static List<DevicesList> DevicesList = new List<DevicesList>();

		public static string ImagePath => Plugin.ImagesPath + Path.DirectorySeparatorChar;
		public static ImageProportion ImageMode = ImageProportion.NineSixteen;
		public static int ImageSize = 1048576;
		public static int CacheSize = 104857600;
		public static bool FirstCycleStopList;

		public static IEnumerable<List<T>> SplitList<T>(List<T> list, int size)
		{
			for (int i = 0; i < list.Count; i += size)
				yield return list.GetRange(i, Math.Min(size, list.Count - i));
		}
	}

	public static class Logging
	{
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
			return InternalConfig.DevStoped.Exists(d => d.Element != null && d.Element.StartsWith(key));
		}

		public static long GetImageSize(List<ProdImage> images)
		{
			return images.Sum(i => i.Size);
		}

		public static long GetImageSize(List<Threads.Product> products)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool OrderIsBanquet(IOrder order)
		{
			return order.Reserve != null;
		}

		public static bool OrderIsDelivery(IOrder order)
		{
			return order is IDeliveryOrder;
		}
	}

	public static class self
	{
		public static string MyBaseUrl = Plugin.CloudServer;
		public static bool MyBaseSize;
		public static List<ProdImage> GroupImages = new List<ProdImage>();
		public static List<ProdImage> ProdImages = new List<ProdImage>();
		public static List<Threads.Product> MyData = new List<Threads.Product>();
		public static string MyDevStat = "";

		public static void ReSendOrder(Guid orderId)
		{
			throw new NotImplementedException("issue 11");
		}
	}

	/// <summary>
	/// Передача в Базу Заказов
	/// </summary>
	public static class cash
	{
		public class CacheConfig
		{
			public List<ProdImage> GroupImages { get; set; } = new List<ProdImage>();
			public List<ProdImage> ProdImages { get; set; } = new List<ProdImage>();
		}

		public static bool Development => Plugin.DebugMode;
		public static CacheConfig Config = new CacheConfig();

		public static void SaveConfig()
		{
			throw new NotImplementedException("issue 11");
		}

		public static void SendOrder(string order)
		{
			throw new NotImplementedException("issue 11");
		}

		public static void SendOrderSplit(List<SplittedOrder> splits)
		{
			throw new NotImplementedException("issue 11");
		}
	}

	public enum ImageProportion
	{
		Other = 0,
		NineSixteen = 1
	}

	public class MImage : IDisposable
	{
		private readonly MemoryStream _stream;
		private readonly System.Drawing.Image _image;

		public MImage(byte[] bytes)
		{
			_stream = new MemoryStream(bytes);
			_image = System.Drawing.Image.FromStream(_stream);
		}

		public ImageProportion IsNineSixteen =>
			_image.Width * 16 == _image.Height * 9 ? ImageProportion.NineSixteen : ImageProportion.Other;

		public void Dispose()
		{
			_image.Dispose();
			_stream.Dispose();
		}
	}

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
				case OrderItemStatus.Cooking:
					return OrdStatus.Cooking;
				case OrderItemStatus.Cooked:
					return OrdStatus.Ready;
				case OrderItemStatus.Served:
					return OrdStatus.Served;
				default:
					return OrdStatus.Create;
			}
		}
	}

	public static class StopListPlugin
	{
		public static void UpdateStopList()
		{
			throw new NotImplementedException("issue 11");
		}
	}
}
