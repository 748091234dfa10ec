/*
 * Keeps the plugin's in-memory order list in step with the front API, pushes orders out for
 * upload, and on a timer saves product and group images to disk and refreshes the stop list.
 * Orders from EnqueueOrder go into OrdersQueue, and a single UploadQueue thread runs GetOrder on
 * each one; OrdersStat under LockUploadQueue makes sure only one such thread starts. GetOrder
 * rebuilds a DeliveryOrder, replaces its entry in InternalConfig.OrdersList, and then sends it,
 * queues it or updates per-device counters. StartRefsTimer runs RefsThread and then StopListThread
 * on a one-shot timer that restarts itself after each pass. All shared lists live in
 * InternalConfig and are guarded by LockOrders, LockProduct and LockGroups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Windows;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.View;
using OrderElement = SmartOrderPlugin.OrderElement;
using System.Timers;
using System.Collections;

namespace SmartOrderPlugin
{
	/// <summary>
	/// Основной класс плагина с потоками
	/// </summary>

	public partial class Threads
	{
		/// <summary>
		/// The timer that is currently active. Start and Stop replace it or set it to null, and a
		/// running Elapsed handler compares its own timer against this field to decide whether it
		/// is still current.
		/// </summary>
		public static System.Timers.Timer RefsTimer;
		/// <summary>
		/// Guards the enqueue together with the OrdersStat check in EnqueueOrder, and guards the
		/// dequeue in UploadQueue.
		/// </summary>
		public static readonly object LockUploadQueue = new object();
		/// <summary>
		/// Orders waiting for upload. UploadQueue peeks at the head and dequeues it only after
		/// GetOrder has run. GetOrder also enqueues here when an uploader is busy.
		/// </summary>
		public static Queue<IOrder> OrdersQueue = new Queue<IOrder>();

		/// <summary>
		/// Rebuild full Orders and Aggregator lists after paired device authorization
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OrdersListRebuild()
		{
			// Full rebuild with no final count logged: every live order goes through GetOrder
			// rather than GetOrderLight.
			OrdersListRebuild(false);
		}

		/// <summary>
		/// Rebuild full Orders and Aggregator lists after paired device authorization
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OrdersListRebuild(bool logIt, bool light = false)
		{
			// The whole pass holds LockOrders. GetOrder takes the same lock again on the same
			// thread, which is allowed because Monitor locks are reentrant.
			lock (InternalConfig.LockOrders)
			{
				var orders = PluginContext.Operations.GetOrders();
				Logging.Trace("OrdersListRebuild " + orders.Count());
				for (int i = 0; i < orders.Count(); i++)
				{
					// Deleted and canceled orders are skipped entirely, so any entries they
					// already have in OrdersList are left as they are.
					if (!orders[i].Deleted && !orders[i].Canceled)
					{
						try
						{
							if (!light)
							{
								GetOrder(orders[i].Id);
							}
							else
								GetOrderLight(orders[i]);
						}
						catch (Exception e)
						{
							Logging.Error("OrdersListRebuild getOrder " + orders[i].Number + (orders[i].DeletedWithWriteoff ? " deleted" : " not deleted") + (orders[i].Developer != null ? " " + orders[i].Developer.Name : "") + (orders[i].Commands().Last().LastExecutionResult == null ? "" : orders[i].Commands().Last().LastExecutionResult.Message) + "\r\n" + e);
							// An order whose rebuild failed also skips the prepay stamping below.
							continue;
						}

						// A prepaid order that has no pay time yet gets its OrdersList entry
						// stamped now. If GetOrder did not keep the order (closed or pre-cheque
						// printed), FindIndex returns -1, the indexer throws, and the catch logs
						// it.
						if (orders[i].PrepayInfo != null && orders[i].ReadyPayTime == null)
						{
							try
							{
								var order = InternalConfig.OrdersList[InternalConfig.OrdersList.FindIndex(o => o.Id == orders[i].Id)];
								order.ReadyPayTime = DateTime.Now;
							}
							catch (Exception e)
							{
								Logging.Error("OrdersListRebuild preproccessing read time " + orders[i].Number + " " + e);
							}
						}
					}
				}
				if (logIt)
					Logging.Trace("OrdersListRebuild " + InternalConfig.OrdersList.Count);
			}
		}
		/// <summary>
		/// Запись в файлы изображений продуктов и групп
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveImages()
		{
			// Each group's chosen image Id is stored on the GroupsList entry whose Code equals the
			// first 30 characters of the group Guid. A default Guid string has 36 characters, so
			// the last six hex digits are cut off before comparing.
			foreach (KeyValuePair<Guid, IProductGroup> prod in PluginContext.Operations.GetProductGroups())
			{
				{
					var image = GetGroupImage(prod.Value);
					if (image != null)
					{
						lock (InternalConfig.LockGroups)
						{
							var group = InternalConfig.GroupsList.Find(i => i.Code == prod.Key.ToString().Substring(0, 30));
							if (group != null)
								group.Image = image;
						}
					}
				}
			}

			{
				// A product is added with its image only if ProductsList has no entry with that Id
				// yet. Products already listed keep their earlier image.
				foreach (var product in PluginContext.Operations.GetProducts())
				{
					{
						{
							// Each call may download over the network, so this loop is the slow
							// part of a refresh pass.
							var image = GetProductImage(product);
							if (image != null)
							{
								lock (InternalConfig.LockProduct)
								{
									if (InternalConfig.ProductsList.Find(p => p.Id == product.Id.ToString()) == null)
										InternalConfig.ProductsList.Add(new Product()
										{ Id = product.Id.ToString(), DisplayName = product.DisplayName, Image = image });
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Запись в файл изображения продукта полученного через SmartOrder
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetProductImage(IProduct prod)
		{
			var client = new WebClient();
			byte[] image;
			// Images are walked chunk by chunk, and within each chunk from the last image to the
			// first. The first image that passes the checks and downloads successfully wins.
			var newlists = InternalConfig.SplitList<IImage>(prod.Images.ToList(), 50);
			foreach (var list in newlists)
			{
				for (int i = list.Count - 1; i >= 0; i--)
				{
					// Images without bytes are skipped because both the proportion check and the
					// size check need those bytes.
					if (list[i].Bytes == null)
						continue;
					int isize = list[i].Bytes.Length;
					ImageProportion iprop;
					try
					{
						// If MImage cannot read the bytes, that image is skipped instead of
						// failing the whole product.
						using (var img = new MImage(list[i].Bytes))
							iprop = img.IsNineSixteen;
					}
					catch
					{
						continue;
					}
					// Only images matching the configured proportion and no larger than ImageSize
					// bytes are accepted. For example, with ImageSize 300000 a 9:16 image of
					// 310000 bytes is passed over.
					if (iprop == InternalConfig.ImageMode && isize <= InternalConfig.ImageSize)
					{
						try
						{
							// The download fails the whole product: it returns null and no
							// remaining images are tried.
							image = client.DownloadData(list[i].Url);
						}
						catch
						{
							Logging.Error("GetProductImage error " + prod.DisplayName + "/" + prod.Id.ToString() + "/" + OrdersBase.MyBaseUrl + list[i].GetUrl());
							return null;
						}
						if (list[i] != null && image != null)
						{
							string url;
							// SaveImage uses only the Id and the bytes; the key list and the URI
							// are passed but not read.
							url = SaveImage(list[i].Id, image, new List<string> { "C4QR", "SMARTORDER", "COMO", "PRODIMGEX" }, OrdersBase.MyBaseUrl + list[i].GetUrl() + ".o7igm");
							if (url != null)
							{
								// m stays 0 if the URL is new and becomes -1 if it is already
								// listed. Because the URL comes only from the image Id, this
								// avoids recording the same image twice.
								int m = 0;
								for (int k = 0; k < InternalConfig.ProdImages.Count; k++)
								{
									if (InternalConfig.ProdImages[k].Url == url)
									{
										m = -1;
										break;
									}
								}
								if (m == 0)
									InternalConfig.ProdImages.Add(new ProdImage() { Id = list[i].Id, Url = url, Size = image.Length });
							}
							// The image Id is returned even when saving to disk failed and nothing
							// was recorded.
							return list[i].Id.ToString();
						}
					}
				}
			}
			// Reached when no image has bytes, the right proportion and an acceptable size.
			return null;
		}
		/// <summary>
		/// Запись в файл изображения группы полученного через SmartOrder
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetGroupImage(IProductGroup grp)
		{
			var client = new WebClient();
			byte[] image;
			// Same selection rules as GetProductImage. The differences are that the download URL
			// is built from MyBaseUrl and the result goes into GroupImages.
			var newlists = InternalConfig.SplitList<IImage>(grp.Images.ToList(), 50);
			foreach (var list in newlists)
			{
				for (int i = list.Count - 1; i >= 0; i--)
				{
					if (list[i].Bytes == null)
						continue;
					int isize = list[i].Bytes.Length;
					ImageProportion iprop;
					try
					{
						using (var img = new MImage(list[i].Bytes))
							iprop = img.IsNineSixteen;
					}
					catch
					{
						continue;
					}
					if (iprop == InternalConfig.ImageMode && isize <= InternalConfig.ImageSize)
					{
						try
						{
							image = client.DownloadData(OrdersBase.MyBaseUrl + list[i].GetUrl());
						}
						catch
						{
							Logging.Error("GetGroupImage error " + grp.DisplayName + "/" + OrdersBase.MyBaseUrl + list[i].GetUrl());
							// Any single download failure gives up on the group.
							return null;
						}
						if (list[i] != null && image != null)
						{
							string url;
							url = SaveImage(list[i].Id, image, new List<string> { }, OrdersBase.MyBaseUrl + list[i].GetUrl());
							if (url != null)
							{
								int m = 0;
								for (int k = 0; k < InternalConfig.GroupImages.Count; k++)
								{
									if (InternalConfig.GroupImages[k].Url == url)
									{
										m = -1;
										break;
									}
								}
								// The image is recorded in GroupImages only if its URL is not
								// already listed.
								if (m == 0)
									InternalConfig.GroupImages.Add(new ProdImage() { Id = list[i].Id, Url = url, Size = image.Length });
							}
							return list[i].Id.ToString();
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Запись в файл изображений с идентификаторами ресурсов
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SaveImage(Guid guid, byte[] image, List<string> keys, string uri)
		{
			try
			{
				// The file name is the Guid appended straight to ImagePath, so ImagePath must
				// already end with a directory separator.
				File.WriteAllBytes(InternalConfig.ImagePath + guid, image);
			}
			catch { return null; }
			// This is the URL that GetImages later downloads from, so a saved image can be fetched
			// back by its Guid.
			return OrdersBase.MyBaseUrl + "/ProdImage/" + guid;
		}
		/// <summary>
		/// Загрузка изображений на ресурс Cloud Como
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ComoImageLoad(List<string> keys, string uri)
		{
			return null;
		}
		/// <summary>
		/// Потоки для работы с изображениями
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefsThread1()
        {
			RefsThread();
        }
		/// <summary>
		/// RefsTimer every period: RefsThread1, then StopListThread1 (errors logged); a stopped timer runs no further pass
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartRefsTimer(double period)
		{
			StopRefsTimer();
			// AutoReset is false and the handler restarts the timer itself. As a result passes
			// never overlap, and each period is counted from the end of the previous pass.
			var timer = RefsTimer = new System.Timers.Timer(period) { AutoReset = false };
			timer.Elapsed += (s, e) =>
			{
				// Locking on the timer lets StopRefsTimer's Dispose wait until a pass that is
				// already running has finished.
				lock (timer)
				{
					// A timer that has been replaced or stopped returns here without doing work
					// and without restarting.
					if (RefsTimer != timer) return;
					try { RefsThread1(); StopListThread1(); }
					catch (Exception x) { Logging.Error("Threads RefsTimer " + x); }
					// Restarted even after an error, so a failing pass does not stop later
					// refreshes.
					timer.Start();
				}
			};
			timer.Start();
		}
		/// <summary>
		/// Stops RefsTimer, waiting for a pass under way
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopRefsTimer()
		{
			var timer = RefsTimer;
			// The field is cleared before taking the lock. A handler that fires after this point
			// then sees RefsTimer != timer and exits.
			RefsTimer = null;
			if (timer != null) lock (timer) timer.Dispose();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RefsThread(IProduct prod = null)
		{
			if (prod == null)
			{
				// When both lists are empty, server images are loaded first so that files already
				// on the server are reused and not downloaded again.
				if (InternalConfig.GroupImages.Count == 0 && InternalConfig.ProductsList.Count == 0)
					GetProdImageList();

				// The byte budget is CacheSize when MyBaseSize is set and ImageSize otherwise.
				var maxImageSize = OrdersBase.MyBaseSize ? InternalConfig.CacheSize : InternalConfig.ImageSize;
				// SaveImages runs in development mode, or when either image total is under budget.
				// For example, with a 10 MB budget, groups at 12 MB and products at 3 MB still
				// trigger it.
				if (OrdersUpload.Development || InternalConfig.GroupImages.Sum(i => i.Size) < maxImageSize
					|| InternalConfig.ProdImages.Sum(i => i.Size) < maxImageSize)
					SaveImages();
				// The current image lists are copied into the upload config and saved, so they
				// persist after the pass.
				OrdersUpload.Config.GroupImages = InternalConfig.GroupImages;
				OrdersUpload.Config.ProdImages = InternalConfig.ProdImages;
				OrdersUpload.SaveConfig();
			}
			else
			{
				// With a single product, the group codes are only logged and then that one
				// product's image is fetched.
				var groups = PluginContext.Operations.GetProductGroups();
				var codes = "";
				foreach (var group in groups)
				{
					codes += group.Value.Code + " ";
				}
				Logging.Trace("GroupImages ProductGroup " + groups.Count() + ": " + codes);
				GetProductImage(prod);
			}
		}
		/// <summary>
		/// Загрузка с сервера изображений, использованных другими плагинами
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetProdImageList()
		{
			// Both server-image lists start empty, so the whole set is rebuilt from MyData.
			OrdersBase.GroupImages.Clear();
			OrdersBase.ProdImages.Clear();
			var max = OrdersBase.MyData.Count;
			int k = 0;
			while (k < max)
			{
				// Products are processed in batches of 50. For example, 120 entries give batches
				// of 50, 50 and 20, because k advances inside the inner loop.
				var maxcount = max - k < 50 ? max - k : 50;
				var imgs = new List<string>();
				for (int i = 0; i < maxcount; i++)
				{
					var prod = PluginContext.Operations.GetProductById(Guid.Parse(OrdersBase.MyData[k++].Id));
					if (prod != null)
					{
						var imgIds = new List<Guid>();
						foreach (var img in prod.Images.ToList())
							imgIds.Add(img.Id);
						// GetImageIds drops Ids already in ProdImages. Since GetImages adds to
						// ProdImages after each batch, an image shared between batches is
						// downloaded only once.
						if (imgIds.Count > 0)
							imgs.AddRange(GetImageIds(imgIds));
					}
				}
				if (imgs.Count > 0)
					GetImages(imgs);
			}
			Logging.Trace("GroupImages GroupImages " + OrdersBase.GroupImages.Count + " DataImages " + OrdersBase.MyData.Count + "/" + Toolz.GetImageSize(OrdersBase.MyData) + 
				" ProdImages " + OrdersBase.ProdImages.Count + " " + Toolz.GetImageSize(OrdersBase.ProdImages));
		}
		/// <summary>
		/// Потоки
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void StopListThread1()
		{
			StopListThread();
		}
		/// <summary>
		/// Поток обновления стоп-листа
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopListThread()
		{
			// && binds tighter than ||. The update therefore runs while FirstCycleStopList is
			// false, and after that only when OrdersList has entries.
			if (InternalConfig.OrdersList != null && InternalConfig.OrdersList.Count > 0 || !InternalConfig.FirstCycleStopList)
			{
				try
				{
					StopListPlugin.UpdateStopList();
				}
				catch (Exception e)
				{
					Logging.Error("Threads StopList " + e);
				}
			}
			// Set after the first pass, so later passes with no open orders skip the update.
			InternalConfig.FirstCycleStopList = true;
		}

		/// <summary>
		/// Разделение комбо на компоненты
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<OrderElement> CompoundComponent(IOrderCompoundItem compound, bool primary, OrderItemStatus status, Guid guestId, Guid comboId, int ndx)
		{
			// Flattens one compound item into one OrderElement per product, cooking or service
			// root item. Nested compounds and any other item types are skipped.
			var compoundComponent = new List<OrderElement>();
			foreach (IOrderRootItem item in compound.RootItems)
			{
				switch (item.ItemType)
				{
					case OrderItemType.Compound:
						break;
					case OrderItemType.Product:
						var product = ((IOrderProductItem)item).Product;
						var modifiers = ((IOrderProductItem)item).ModifiersItems;
						// ndx++ numbers the elements one after another. Because GetOrder passes
						// the running list count, a second compound continues at 3 after a first
						// compound produced 0, 1 and 2. A null quantity is counted as 1.
						compoundComponent.Add(new OrderElement(status, guestId, DateTime.Now, Guid.Empty, comboId, ndx++, 0, 0,
							false, product.Id, ((IOrderProductItem)item).Quantity ?? 1, item.Id, OrderElementImages(product, modifiers),
							GetGuid(product.ParentGroup), product.DisplayName, item.Amount, ((IOrderProductItem)item).Weight, OrderElementSizes(product, modifiers)));
						break;
					case OrderItemType.Cooking:
						IProduct cookingProduct = ((IOrderCookingItem)item).Product;
						var cookingModifiers = ((IOrderCookingItem)item).ModifiersItems;
						// Cooking items pass their quantity unchanged, with no default of 1.
						compoundComponent.Add(new OrderElement(status, guestId, DateTime.Now, Guid.Empty, comboId, ndx++, 0, 0,
							false, cookingProduct.Id, ((IOrderCookingItem)item).Quantity, item.Id, OrderElementImages(cookingProduct, cookingModifiers),
							GetGuid(cookingProduct.ParentGroup), cookingProduct.DisplayName, item.Amount, ((IOrderCookingItem)item).Weight, OrderElementSizes(cookingProduct, cookingModifiers)));
						break;
					case OrderItemType.Service:
						IServiceRegisterItemParams service = ((IOrderServiceItem)item).Product;
						var serviceModifiers = ((IOrderServiceItem)item).ModifiersItems;
						// Services pass a weight of 0.
						compoundComponent.Add(new OrderElement(status, guestId, DateTime.Now, Guid.Empty, comboId, ndx++, 0, 0,
							false, service.Id, ((IOrderServiceItem)item).Quantity ?? 1, item.Id, OrderElementImages(service, serviceModifiers),
							GetGuid(service.ParentGroup), service.DisplayName, item.Amount, 0, OrderElementSizes(service, serviceModifiers)));
						break;
				}
			}

			return compoundComponent;
		}
		/// <summary>
		/// Поток формирования заказа и его передача в Базу Заказов
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OrdersThread1(IOrder order)
		{
			OrdersThread(order);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static OrdStatus GetOrderStatus(IOrder order)
		{
			var list = new List<int> { 2, 2, 2, 2 };
			var guestList = order.Items.GroupBy(p => p.TrainingGroup);
			if (list.Count < guestList.Count())
			{
				var indx = new int[guestList.Count()];
				for (int i = 0; i < list.Count; i++)
				{
					indx[i] = list[i];
				}
				list = new List<int>(indx);
				for (int i = 0; i < list.Count; i++)
				{
					indx[i] = 2;
				}
			}

			// Items are grouped into courses by TrainingGroup, and each course takes the lowest
			// WorkflowStatus among its items. Groups appear in the order of their first item.
			var coursesList = order.Items.GroupBy(p => p.TrainingGroup).Select(g => g.GroupBy(p => p.WorkflowStatus).Min(p => p.Key)).ToList();

			ItemGroupStatus[] courses;
			// One to four courses map one to one. No items, or more than four courses, collapse
			// into a single New course; for example, five courses give New.
			switch (coursesList.Count)
			{
				case 1:
					courses = new ItemGroupStatus[] { new ItemGroupStatus(coursesList[0]) };
					break;
				case 2:
					courses = new ItemGroupStatus[] { new ItemGroupStatus(coursesList[0]), new ItemGroupStatus(coursesList[1]) };
					break;
				case 3:
					courses = new ItemGroupStatus[] { new ItemGroupStatus(coursesList[0]), new ItemGroupStatus(coursesList[1]), new ItemGroupStatus(coursesList[2]) };
					break;
				case 4:
					courses = new ItemGroupStatus[] { new ItemGroupStatus(coursesList[0]), new ItemGroupStatus(coursesList[1]), new ItemGroupStatus(coursesList[2]), new ItemGroupStatus(coursesList[3]) };
					break;
				default:
					courses = new ItemGroupStatus[] { new ItemGroupStatus(OrderItemStatus.New)};
					break;
			}
			OrdStatus ordStatus;
			switch (courses.Length)
			{
				case 1:
					ordStatus = ItemGroupStatus.ToOrdStatus(courses[0]);
					break;
				case 2:
					ordStatus = ItemGroupStatus.ToOrdStatus(courses[0], courses[1]);
					break;
				case 3:
					ordStatus = ItemGroupStatus.ToOrdStatus(courses[0], courses[1], courses[2]);
					break;
				case 4:
					ordStatus = ItemGroupStatus.ToOrdStatus(courses[0], courses[1], courses[2], courses[3]);
					break;
				default:
					ordStatus = ItemGroupStatus.ToOrdStatus(courses[0]);
					break;
			}
			return ordStatus;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<int> GetCoursesStatus(IOrder order)
		{
			// Four slots default to 2, and the first four courses overwrite them. For example, two
			// courses with statuses s0 and s1 give [s0, s1, 2, 2], and a fifth course is dropped.
			var list = new List<int> { 2, 2, 2, 2 };
			var coursesList = order.Items.GroupBy(p => p.TrainingGroup).Select(g => g.GroupBy(p => p.WorkflowStatus).Min(p => p.Key)).ToList();
			for (int i = 0; i < Math.Min(coursesList.Count, list.Count); i++)
			{
				list[i] = (int)coursesList[i];
			}
			return list;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Order GetOrderLight(IOrder order)
		{
			// Builds an Order straight from the IOrder, without the table lookup, the duplicate
			// removal or any change to OrdersList.
			StaffMember opening = null;
			if (order.CreationDevice != null)
			{
				opening = order.CreationDevice.Employee;
			}

			Guid table_guid = Guid.Empty;
			// BillId is the Id of the first item whose product Id is Guid.Empty, or Guid.Empty if
			// there is none.
			Guid guid = (from p in order.Items
						 where p.Product.Id == Guid.Empty
						 select p).FirstOrDefault<IOrderRootItem>()?.Id ?? Guid.Empty;
			// A CloseTime with year 1 means the order is not closed. Since 1 < 1900, such an order
			// is also marked Voided.
			return new Order
			{
				OrderIn = order,
				OrderGuid = order.Id,
				Items = order.Items.ToList<IOrderRootItem>(),
				Status = GetOrderStatus(order),
				OpeningTime = order.OpenTime,
				ClosingTime = order.CloseTime,
				Number = order.Number,
				Opening = opening,
				Developer = order.Developer,
				Operator = PluginContext.Operations.GetDefaultOperator(),
				Waiter = null,
				IsDelivery = false,
				EmployeeClosed = order.Closer,
				Open = (order.CloseTime.UtcDateTime.Year == 1),
				Deleted = (order.DeletedWithWriteoff || order.Deleted || order.DeletedWithoutWriteoffDate != null),
				Voided = (order.CloseTime.UtcDateTime.Year < 1900),
				TableGuid = table_guid,
				BillId = guid
			};
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DeliveryOrder GetOrder(Guid orderId)
		{
			IOrder order = null;
			// If the front API cannot return the order, the method logs and returns null, leaving
			// OrdersList untouched.
			try
			{
				order = PluginContext.Operations.GetOrderById(orderId);
			} catch
			{
				Logging.Error("GetOrder " + orderId);
				return null;
			}

			Order ord;
			// The previous entry is read under the lock. It supplies ReadyPayTime and the fields
			// that are carried over below.
			lock (InternalConfig.LockOrders) ord = InternalConfig.OrdersList.Find(i => i.Id == orderId);

			// The first time a prepayment is seen, the old entry is stamped with the current time.
			if (ord != null && ord.ReadyPayTime == null && order.PrepayInfo != null)
			{
				ord.ReadyPayTime = DateTime.Now;
			}

			RemoveOrderDoubles(orderId);

			TableSmallInfo table = null;
			// The last normal table in the current section, among the tables under the session's
			// main table, becomes the order's table.
			var tables = PluginContext.Operations.GetTablesUnderSessionMainTable(order.Session);
			foreach (var tbl in tables)
			{
				if (tbl.State == EntityState.Normal && tbl.Section.Id == PluginContext.Operations.CurrentSectionId)
				{
					table = tbl;
				}
			}

			string table_name = "";
			Guid table_id = Guid.Empty;
			Guid guid = (from p in order.Items
						 where p.Product.Id == Guid.Empty
						 select p).FirstOrDefault<IOrderRootItem>()?.Id ?? Guid.Empty;
			if (table != null)
			{
				table_id = table.Id;
				table_name = "Стол " + table.Name;
			}

			StaffMember opening = null;
			if (order.CreationDevice != null)
			{
				opening = order.CreationDevice.Employee;
			}

			// Next(1, 100) returns a value from 1 to 99.
			var rnd = new Random();
			var newOrder = new Order
			{
				OrderIn = order,
				OrderGuid = order.Id,
				Items = order.Items.ToList(),
				Status = GetOrderStatus(order),
				OpeningTime = order.OpenTime,
				ClosingTime = order.CloseTime,
				Number = order.Number,
				Opening = opening,
				Developer = order.Developer,
				Operator = PluginContext.Operations.GetDefaultOperator(),
				Waiter = null,
				IsDelivery = false,
				EmployeeClosed = order.Closer,
				Open = order.CloseTime.UtcDateTime.Year == 1,
				Deleted = order.DeletedWithWriteoff || order.Deleted || order.DeletedWithoutWriteoffDate != null || order.IsPreliminary,
				Voided = order.CloseTime.UtcDateTime.Year < 1900,
				TableGuid = table_id,
				BillId = guid,
				RnD = rnd.Next(1, 100),
			};
			DeliveryOrder deliveryOrder;
			// An existing entry is cloned through a JSON round trip, so its stored fields such as
			// ReadyPayTime survive. Only the live fields are then refreshed from the IOrder.
			if (ord != null)
			{
				newOrder.ReadyPayTime = ord.ReadyPayTime;
				var json = ord.ToJSON();
				deliveryOrder = DeliveryOrder.FromJSON(json);
				deliveryOrder.OrderIn = order;
				deliveryOrder.Items = order.Items.ToList();
				deliveryOrder.Status = GetOrderStatus(order);
				deliveryOrder.ClosingTime = order.CloseTime;
				deliveryOrder.Deleted = order.DeletedWithWriteoff || order.Deleted || order.DeletedWithoutWriteoffDate != null || order.IsPreliminary;
				deliveryOrder.Voided = order.CloseTime.UtcDateTime.Year < 1900;
				deliveryOrder.TableGuid = table_id;
			}
			else
			{
				try
				{
					// A new order is turned into a DeliveryOrder through JSON, and a serialization
					// failure returns null.
					var json = newOrder.ToJSON();
					deliveryOrder = DeliveryOrder.FromJSON(json);
					deliveryOrder.Items = newOrder.Items;
				}
				catch (Exception e)
				{
					Logging.Error("GetOrder " + e + "/n" + newOrder.ToJSON());
					return null;
				}
			}
			deliveryOrder.Courses = GetCoursesStatus(order);
			// All compound items are flattened into OrderItems, with indexes continuing across
			// compounds through l.Count.
			deliveryOrder.OrderItems = order.Items.OfType<IOrderCompoundItem>().Aggregate(new List<OrderElement>(), (l, c) => { l.AddRange(CompoundComponent(c, true, c.WorkflowStatus, c.Guest?.Id ?? Guid.Empty, c.Id, l.Count)); return l; });
			// OrdersList is Plugin.AllOrders: by its rule it holds open orders only.
			lock(InternalConfig.LockOrders)
			{ InternalConfig.OrdersList.RemoveAll(i => i.Id == orderId); if (order.DeletedWithWriteoff == DeletionType.NotDeleted && order.PrechequeInfo.PrechequePrintDate == null
				&& order.Status != OrderStatus.Closed && order.Status != OrderStatus.Deleted) InternalConfig.OrdersList.Add(deliveryOrder); }
			// From here on ord is never null. It supplies Number, OrderType and OpenTime for the
			// device bookkeeping.
			ord = ord ?? deliveryOrder;

			// Orders without a pay time, and preliminary orders, go through the size and device
			// checks. The rest are removed from the list and sent directly.
			if (deliveryOrder.ReadyPayTime == null || order.IsPreliminary)
			{
				byte[] bytes;
				try
				{
					// Unicode encoding is UTF-16, about two bytes per character. A JSON of
					// 4,194,304 characters therefore reaches the 8,388,608-byte limit.
					bytes = System.Text.Encoding.Unicode.GetBytes(deliveryOrder.ToJSON());
				}
				catch
				{
					Logging.Error("GetOrder serialize error");
					return deliveryOrder;
				}
				Logging.Trace("GetOrder PreOpenOrder: " + order.IsPreliminary + " Number: " + deliveryOrder.Number + " Id: " + deliveryOrder.Id + (deliveryOrder.IsPreliminary ? " " + deliveryOrder.ReadyPayTime : "") + " Bytes: " + bytes.Length
					+ " Toppings: " + deliveryOrder.Items.Sum(a => a.ModifiersItems.Sum(b => b.ModifierType == ModifierType.Set || b.ModifierType == ModifierType.Modifier ? 1 : 0)));
				// l = 1 allows sending, multi = -1 marks an oversize order, and reMark = -1 marks
				// a match in DevStoped.
				int l = 1;
				int multi = 0;
				int reMark = 0;
				if (bytes.Length >= 8388608) { multi = -1; l = 0; }
				for (int i = 0; i < InternalConfig.DevStoped.Count; i++)
				{
					if (bytes.Length >= 8388608)
					{
						multi = -1;
						l = 0;
						break;
					}
					// A DevStoped entry for this order from an earlier day allows sending again.
					// An entry from today takes its Remark as the decision.
					if (InternalConfig.DevStoped[i].Element == "GetOrder" + orderId.ToString() + "/" + InternalConfig.DevStoped[i].OrderType)
					{
						l = 0;
						reMark = -1;
						if (InternalConfig.DevStoped[i].Date.Date < DateTime.Now.Date)
						{
							l = 1;
							break;
						}
						l = InternalConfig.DevStoped[i].Remark;
						break;
					}
				}
				// A matching entry exists only if the order was re-added above, that is, if it is
				// still open.
				lock (InternalConfig.LockOrders)
				for (int k = 0; k < InternalConfig.OrdersList.Count; k++)
				{
					if (InternalConfig.OrdersList[k].Id == orderId && InternalConfig.OrdersList[k].Id == deliveryOrder.Id)
					{
						// Oversize orders get a device record, a DevStoped entry when they were
						// opened within the last two days and are not yet flagged, a resend
						// request, and removal from the list.
						if (multi == -1)
						{
							var deviceOrd = InternalConfig.DevicesList.Find(j => j.Id == ord.Number);
							if (deviceOrd == null)
								InternalConfig.DevicesList.Add(new DevicesList { Id = ord.Number, MaxOrders = 1, OrderType = ord.OrderType, OpenTime = DateTime.Now });
							if (ord.OpenTime.Date >= DateTime.Now.Date.AddDays(-2) && !Toolz.CheckDevStop("GetOrder Multiple order over 8MB: ", "GetOrder" + orderId.ToString() + "/" + ord.OrderType))
								InternalConfig.DevStoped.Add(new DevIssues { Date = DateTime.Now, Element = "GetOrder" + orderId.ToString() + "/" + ord.OrderType + "/" + "NumberLarge", Remark = 0 });
							Logging.Debug("GetOrder Multiple order over 8MB: " + orderId + " Number: " + ord.Number + " Bytes: " + bytes.Length + " Order Maximum Size: 8388608 bytes.");
							OrdersBase.ReSendOrder(orderId);
							InternalConfig.OrdersList.RemoveAt(k);
							Logging.Trace("GetOrder InternalConfig.OrdersList");
						}
						else if (l == 1 && order.CloseTime.Year == 1 || reMark == -1)
						{
							// The order is sent directly when no uploader is running or when this
							// is the uploader thread. Otherwise it is queued for the uploader and
							// null is returned.
							if (Threads.OrdersStat == 1 || Thread.CurrentThread.Name == nameof(UploadQueue))
								OrdersUpload.SendOrder(deliveryOrder.ToString());
							else
							{
								Threads.OrdersQueue.Enqueue(order);
								return null;
							}
						}
						else
						{
							// Other cases only update per-device counters keyed by order Number.
							var deviceOrd = InternalConfig.DevicesList.Find(j => j.Id == ord.Number);
							if (deviceOrd == null)
								InternalConfig.DevicesList.Add(new DevicesList { Id = ord.Number, MaxOrders = 1, OrderType = ord.OrderType, OpenTime = DateTime.Now });
							else if (order.CloseTime.Year > 1)
							{
								// Closed orders are counted per day: the count increases if
								// ReadyTime is today, and otherwise resets to 1 with ReadyTime set
								// to now.
								if (deviceOrd.ReadyTime.Date == DateTime.Now.Date)
									InternalConfig.DevicesList[InternalConfig.DevicesList.FindIndex(c => c.Id == ord.Number)].MaxOrders++;
								else
								{
									InternalConfig.DevicesList[InternalConfig.DevicesList.FindIndex(c => c.Id == ord.Number)].MaxOrders = 1;
									InternalConfig.DevicesList[InternalConfig.DevicesList.FindIndex(c => c.Id == ord.Number)].ReadyTime = DateTime.Now;
								}
								OrdersBase.MyDevStat = string.Format("{0:HH:mm:ss dd.MM}", DateTime.Now) + " " + OrdersBase.MyDevStat;
								// The status text gets a new timestamp at the front and is cut to
								// 100 characters, so only the newest entries are kept.
								if (OrdersBase.MyDevStat.Length > 100)
									OrdersBase.MyDevStat = OrdersBase.MyDevStat.Substring(0, 100);
								// A fourth closed order from the same device on the same day, for
								// an order opened within the last two days, is flagged once in
								// DevStoped.
								if (InternalConfig.DevicesList[InternalConfig.DevicesList.FindIndex(c => c.Id == ord.Number)].MaxOrders > 3 && ord.OpenTime.Date >= DateTime.Now.Date.AddDays(-2) && !Toolz.CheckDevStop("GetOrder More than one closed orders: ", "GetOrder" + orderId.ToString() + "/" + ord.OrderType))
								{
									InternalConfig.DevStoped.Add(new DevIssues { Date = DateTime.Now, Element = "GetOrder" + orderId.ToString() + "/" + ord.OrderType + "/" + "NumberMax", Remark = 0 });
									Logging.Error("GetOrder More than 3 closed orders are transferred from the i-Restoran device: " + ord.OrderType + " " + ord.Number + " " + ord.OpenTime + " " + ord.CloseTime);
									Logging.Trace("GetOrder InternalConfig.OrdersList");
								}
							}
						}
					}
				}
			}
			else
			{
				lock (InternalConfig.LockOrders)
				for (int k = 0; k < InternalConfig.OrdersList.Count; k++)
				{
					if (InternalConfig.OrdersList[k].Id == orderId && InternalConfig.OrdersList[k].Id == ord.Id)
						InternalConfig.OrdersList.RemoveAt(k);
				}
				// ord is the earlier list entry when there was one, otherwise the freshly built
				// order.
				OrdersUpload.SendOrder(ord.ToString());
			}
			return deliveryOrder;
		}
		/// <summary>
		/// Удаление дубликатов
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveOrderDoubles(Guid Id)
		{
			try
			{
				int k = 0;
				lock (InternalConfig.LockOrders)
				if (InternalConfig.OrdersList != null)
				{
					foreach (var o in InternalConfig.OrdersList)
					{
						if (o.Id == Id)
							k += 1;
					}
					// Runs only when the Id appears more than once. It keeps the copy whose item
					// Amounts add up to the highest positive total. With totals 100, 250 and 250
					// at indexes 3, 7 and 9, index 7 is kept because only a strictly larger total
					// replaces the pick.
					while (k > 1)
					{
						int[] numbers = new int[InternalConfig.OrdersList.Count];
						decimal max = 0;
						int l = 0;
						for (int i = 0; i < InternalConfig.OrdersList.Count; i++)
						{
							if (InternalConfig.OrdersList[i].Id == Id)
							{
								l += 1;
								if (max < InternalConfig.OrdersList[i].Items.Sum(j => j.Amount))
								{
									max = InternalConfig.OrdersList[i].Items.Sum(j => j.Amount);
									numbers[0] = i;
								}
							}
						}
						// This check is what ends the loop once only one copy is left; the recount
						// below leaves k at 2.
						if (l < 2) break;
						// Removal walks backward so that lower indexes stay valid while entries
						// after the kept one are removed.
						for (int i = InternalConfig.OrdersList.Count - 1; i > 0; i--)
						{
							if (InternalConfig.OrdersList[i].Id == Id && i > numbers[0])
								InternalConfig.OrdersList.RemoveAt(i);
						}
						// Then every copy before the kept index is removed.
						for (int i = numbers[0] - 1; i >= 0; i--)
						{
							if (InternalConfig.OrdersList[i].Id == Id)
								InternalConfig.OrdersList.RemoveAt(i);
						}
						if (InternalConfig.OrdersList != null)
						{
							foreach (var o in InternalConfig.OrdersList)
							{

								if (o.Id == Id)
									k = 2;
								if (k < 2)
									k = 0;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Logging.Error("RemoveOrderDoubles " + e);
			}
		}
		/// <summary>
		/// Добавление заказа в очередь на передачу
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EnqueueOrder(IOrder order)
		{
			Logging.Diag("EnqueueOrder " + order.Number + " " + Toolz.OrderIsBanquet(order) + " " + Toolz.OrderIsDelivery(order));
			if (!Toolz.OrderIsBanquet(order))
			{
				// The enqueue and the OrdersStat check are locked together, so one uploader starts.
				lock(LockUploadQueue)
				{
					Threads.OrdersQueue.Enqueue(order);
					// OrdersStat 1 means no uploader is running, and 10 means one is running.
					// UploadQueue sets it back to 1 when the queue is empty.
					if (OrdersStat == 1)
					{
						OrdersStat = 10;
						// The thread name lets GetOrder recognise the uploader and send directly
						// instead of queueing again.
						new Thread(UploadQueue) { Name = nameof(UploadQueue) }.Start();
					}
				}
			}
			else
				if (!Toolz.CheckDevStop("Custom order for OrderBot Demo ID: ", order.Id.ToString()))
				Logging.Error("Custom order for OrderBot Demo ID: " + order.Id);
		}
		/// <summary>
		/// Передача заказов из очереди
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UploadQueue()
		{
			while (Threads.OrdersQueue.Count > 0)
			{
				// Peek keeps the order at the head while GetOrder runs. It is dequeued only after
				// GetOrder returns.
				var order = Threads.OrdersQueue.Peek();
				GetOrder(order.Id);
				lock (LockUploadQueue)
				{
					// The order is removed from the queue once GetOrder has run: OrdersList is the hall's
					// list of open orders (Plugin.AllOrders) and may rightly be empty.
					if (InternalConfig.OrdersList != null)
					{
						Threads.OrdersQueue.Dequeue();
					}
				}
			}
			// Only the uploader thread resets the flag, so a later EnqueueOrder can start a new
			// uploader.
			OrdersStat = 1;
		}
		/// <summary>
		/// Поток формирования заказа и его передача в Базу Заказов
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OrdersThread(IOrder order)
		{
			GetOrder(order.Id);
		}
		/// <summary>
		/// Удаление дубликатов брони
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveBanquetsDoubles(Guid Id)
		{
			try
			{
				int k = 0;
				// Walks backward and keeps the last occurrence. With matches at 2, 5 and 8, index
				// 8 is kept and 5 and 2 are removed. Going backward keeps the remaining lower
				// indexes valid after each removal.
				for (int i = InternalConfig.TableList.Count - 1; i >= 0 ; i--)
				{
					if (InternalConfig.TableList[i].Id == Id)
						k += 1;
					if (k > 1) InternalConfig.TableList.RemoveAt(i);
				}
			} 
			catch  (Exception e)
			{
				Logging.Error("RemoveBanquetsDoubles " + e);
			}
		}
		/// <summary>
		/// Поток формирования брони и ее передача в Базу Заказов
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReserveThread(IReserve reserve)
		{
			// Reserves are not uploaded; this call only logs, as CheckDevStop allows.
			if (!Toolz.CheckDevStop("Custom order for OrderBot Demo ID: ", reserve.Id.ToString()))
				Logging.Error("Custom order for OrderBot Demo ID: " + reserve.Id);
		}
		/// <summary>
		/// Поток формирования и передачи информации о пользователе
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UserThread(IUser user)
		{
			Logging.Diag("UserThread" + user.Name);
		}

		/// <summary>
		/// Разделение заказа
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OnOrderSplitByCashRegisters(Guid oldId, Guid[] newIds)
		{
			// The list is rebuilt first so that the new child orders are present before ParentId
			// is set.
			OrdersListRebuild();
			foreach (var o in InternalConfig.OrdersList)
			{
				if (o.Id == oldId)
				{
					InternalConfig.OrdersList.Remove(o);
					// The loop breaks right after Remove, because changing a list while
					// enumerating it with foreach throws.
					break;
				}
			}
			foreach (var o in InternalConfig.OrdersList)
			{
				foreach (var i in newIds)
				{
					if (o.Id == i)
						o.ParentId = oldId;
				}
			}
			try
			{
				Logging.Trace("OnOrderSplitByCashRegisters OldId: " + oldId);
				foreach (var newId in newIds)
					Logging.Trace("OnOrderSplitByCashRegisters NewId: " + newId);
				foreach (var o in InternalConfig.OrdersList)
				{
					foreach (var i in newIds)
					{
						if (o.Id == i)
						{
							SplittedOrder split = new SplittedOrder
							{
								ParentId = oldId,
								ChildId = i,
								OrderType = o.OrderType,
								Number = o.Number
							};
							var split1 = new List<SplittedOrder>
							{
								split
							};
							// Each child is sent as its own one-element split list.
							OrdersUpload.SendOrderSplit(split1);
							Logging.Trace("OnOrderSplitByCashRegisters ChildId: " + i + ",ParentId: " + oldId);
						}
					}
				}
			} catch(Exception e)
			{
				Logging.Error("OnOrderSplitByCashRegisters " + e);
			}
		}
		/// <summary>
		/// Поток формирования печатного счета
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CashCheque OnCashChequePrinting(Guid guid)
		{
			return null;
		}
		/// <summary>
		/// Поток формирования расчетного чека
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BillCheque OnBillChequePrinting(Guid guid)
		{
			return null;

		}

		/// <summary>
		/// Upload state shared by EnqueueOrder, UploadQueue and GetOrder: 1 when no uploader is
		/// running, 10 while one is running.
		/// </summary>
		public static int OrdersStat = 1;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<string> GetImageIds(List<Guid> ids)
		{
			// Lazily filters out Ids already in OrdersBase.ProdImages. The filter is evaluated
			// when the caller enumerates the result.
			return ids.Where(id => !OrdersBase.ProdImages.Exists(p => p.Id == id)).Select(id => id.ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetImages(List<string> ids)
		{
			var client = new WebClient();
			foreach (var id in ids)
			{
				try
				{
					// The URL pattern is the one SaveImage returns, so images saved under the same
					// Guid on another machine can be fetched here.
					var uri = OrdersBase.MyBaseUrl + "/ProdImage/" + id;
					var image = client.DownloadData(uri);
					// Failures, including a malformed Id, are logged per Id, and the remaining Ids
					// are still downloaded.
					var url = SaveImage(Guid.Parse(id), image, new List<string>(), uri);
					if (url != null)
						OrdersBase.ProdImages.Add(new ProdImage() { Id = Guid.Parse(id), Url = url, Size = image.Length });
				}
				catch (Exception e)
				{
					Logging.Error("GetImages error " + id + " " + e.Message);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string> OrderElementImages(IProduct product, IReadOnlyList<IOrderModifierItem> modifiers)
		{
			return OrderElementImages(product.Id, modifiers);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string> OrderElementImages(IServiceRegisterItemParams product, IReadOnlyList<IOrderModifierItem> modifiers)
		{
			return OrderElementImages(product.Id, modifiers);
		}

		/// <summary>
		/// Изображения продукта и его модификаторов из ProductsList
		/// </summary>
		private static List<string> OrderElementImages(Guid id, IReadOnlyList<IOrderModifierItem> modifiers)
		{
			// Looks up the product's own Id together with its modifiers' product Ids. Images come
			// back in ProductsList order, and a product with no saved image adds nothing.
			var ids = modifiers.Select(m => m.Product?.Id.ToString()).Concat(new[] { id.ToString() }).ToList();
			lock (InternalConfig.LockProduct)
				return InternalConfig.ProductsList.Where(p => ids.Contains(p.Id)).Select(p => p.Image).ToList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Guid OrderElementSizes(IProduct product, IReadOnlyList<IOrderModifierItem> modifiers)
		{
			// Returns Guid.Empty when OrderItemEdits.Size gives no size.
			return OrderFilters.OrderItemEdits.Size(product, Guid.Empty)?.Id ?? Guid.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Guid OrderElementSizes(IServiceRegisterItemParams product, IReadOnlyList<IOrderModifierItem> modifiers)
		{
			return OrderElementSizes(product.Id);
		}

		/// <summary>
		/// Размер по умолчанию из шкалы размеров продукта
		/// </summary>
		private static Guid OrderElementSizes(Guid id)
		{
			// Takes the first scale for this product and its default size. It falls back to
			// Guid.Empty when there is no scale or no default size.
			return PluginContext.Operations.GetProductsScales(false).FirstOrDefault(s => s.Product?.Id == id)?.Sizes.FirstOrDefault(z => z.IsDefault)?.Id ?? Guid.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Guid GetGuid(IProductGroup group)
		{
			// A product without a parent group gets Guid.Empty.
			return group?.Id ?? Guid.Empty;
		}
	}
}
