/*
 * Handles the waiter device's hall-level commands. Each handler passes its body to Answer as a
 * lambda over the parsed request and returns a ClientResponse built by Reply, by Error with a
 * numeric code, or by Write. The handlers read shared plug-in state (Plugin.Sections, AllOrders,
 * Banquets, the revision counters, waiterCreds, Notifications) and call the host through
 * PluginContext.Operations. Lists that concurrent requests can change are locked: waiterCreds in
 * GetSections01 and GetWaiters63, Notifications, and ProductsList through
 * InternalConfig.LockProduct. SendProdImage42 and ReferencesRequest48 write raw bytes to the
 * network stream, and their response's num or id tells the client the length or revision of those
 * bytes.
 */
namespace OrderFilters
{
    using SmartOrderPlugin;
    using Resto.Front.Api;
    using Resto.Front.Api.Data.Organization.Sections;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using static OrderSyncCore.OrderDataExchange;

    internal partial class OrderFilters2
    {
        /// <summary>
        /// A waiter's login by PIN (str): signed in once through the host, then kept in waiterCreds.
        /// </summary>
        internal ClientResponse GetSections01(ClientRequest rqst) => Answer(rqst, request =>
        {
            // The lock covers both the lookup and the add. Two logins with the same new PIN
            // therefore cannot both call AuthenticateByPin and add two entries.
            WaiterCredentials cred;
            lock (Plugin.waiterCreds)
            {
                cred = Plugin.waiterCreds.FirstOrDefault(c => c.Pin == request.Text);
                if (cred == null)
                {
                    // Only a PIN not yet in the cache reaches the host. A null result answers
                    // error 136 and caches nothing.
                    var credentials = PluginContext.Operations.AuthenticateByPin(request.Text);
                    if (credentials == null)
                        return Error(136);
                    Plugin.waiterCreds.Add(cred = new WaiterCredentials { Credentials = credentials, Waiter = credentials.User, Pin = request.Text });
                }
            }
            // Stamped on every call, for cached and new entries alike, so it records the latest
            // contact rather than the first login.
            cred.Connected = DateTime.Now;
            // Keeps only the sections whose Waiters include this waiter. Tables and menu revisions
            // come from these sections alone, while Reserves below lists every banquet.
            var sections = Plugin.Sections.Where(s => s.Waiters.Any(w => w.Id == cred.Waiter.Id)).ToList();
            // A banquet without PreorderTime is sent with default(DateTime). LastZReport goes out
            // as DateTime ticks, not as a date.
            return Reply(new WaiterData
            {
                Id = cred.Waiter.Id,
                Name = cred.Waiter.Name,
                Revision = Plugin.TotalRevision,
                Sections = sections.Select(s => new Sect { Id = s.SectionId, Name = s.SectionName, Menu = s.MenuRevision }).ToList(),
                Tables = sections.SelectMany(s => s.Tables).Select(TableOf).ToList(),
                Reserves = Plugin.Banquets.Select(b => new ReserveElement
                {
                    Id = b.Id, ReservedAt = b.PreorderTime ?? default, HoldDuration = b.Duration, TableIds = b.Tables.Select(t => t.Id).ToList(), Note = b.Contacts?.Name
                }).ToList(),
                SousChef = Plugin.SousChef.FirstOrDefault(s => s.WaiterId == cred.Waiter.Id)?.SousChef,
                Logo = Plugin.logo?.Url,
                Como = Plugin.ComoConnected,
                LastZReport = Plugin.LastZReport.Ticks
            });
        });

        /// <summary>The table's tile: its open order's state (read from the host order as GetOrder10 does), or empty.</summary>
        private static TableElement TableOf(ITable table)
        {
            // Takes the first order whose host order sits at this table and skips orders with no
            // OrderIn. Every table triggers its own scan of all orders.
            var o = Plugin.AllOrders.FirstOrDefault(x => x.OrderIn != null && GetTable(x.OrderIn)?.Id == table.Id);
            if (o == null)
                return new TableElement { Guid = table.Id, Name = table.Name, Type = TableStatus.Empty };
            var h = o.OrderIn;
            // Course states come from Threads. Only a status of New is then replaced by what
            // Threads.GetOrderStatus derives from the host order; any other status is kept.
            var v = new Order(h) { Courses = Threads.GetCoursesStatus(h) };
            if (v.Status == OrdStatus.New) v.Status = Threads.GetOrderStatus(h);
            // Sum is net of discounts and FullSum is gross. For example, Sum 100 and DiscountSum
            // 15 send Sum 85 and FullSum 100.
            return new TableElement
            {
                Guid = table.Id, Name = table.Name, Type = MapTableStatus(v.Status), Orderid = o.Id, Ordnumb = o.Number,
                Courses = v.Courses.Select(c => GetCourseStatus(v, c)).ToList(), Guests = h.Guests.Count,
                Opened = o.OpenTime, Sum = h.Sum - h.DiscountSum, FullSum = h.Sum, Waiter = o.WaiterName, IsBanquet = Toolz.OrderIsBanquet(h), BanquetTime = h.Reserve?.PreorderTime
            };
        }

        /// <summary>num: the total revision; json: every revision, unless the client's (nt) is already the total.</summary>
        internal ClientResponse CheckRevision02(ClientRequest rqst) => Answer(rqst, request =>
        {
            // If the client's Rank equals the total revision, the reply has no body. Otherwise the
            // body maps each part's name to its own revision, so the client can compare them one
            // by one.
            var response = request.Rank == Plugin.TotalRevision ? new ClientResponse() : Reply(new Dictionary<string, int>
            {
                { "Coperto", Plugin.CopertoRevision }, { "Discounts", Plugin.DiscountsRevision }, { "PriceCategories", Plugin.PriceCategoriesRevision },
                { "RemovalTypes", Plugin.RemovalTypesRevision }, { "Banquets", Plugin.BanquetsRevision }, { "StopList", Plugin.StopListRevision },
                { "Options", Plugin.OptionsRevision }, { "DeliverySettings", Plugin.DeliverySettingsRevision }, { "SousChef", Plugin.SousChefRevision }
            });
            // Set on both paths, so the client always receives the current total.
            response.num = Plugin.TotalRevision;
            return response;
        });

        internal ClientResponse GetSettings03(ClientRequest rqst) => Answer(rqst, request => Reply(Plugin.FrontSettings));

        /// <summary>
        /// The removal types are read from the host on each call and are not cached.
        /// </summary>
        internal ClientResponse GetRemovalTypes09(ClientRequest rqst) => Answer(rqst, request =>
            Reply(PluginContext.Operations.GetRemovalTypes().Select(t => new RemovalType { Id = t.Id, Name = t.Name }).ToList()));

        /// <summary>The plug-in's log of the day, zipped (json), with the device's licence bytes (Data).</summary>
        internal ClientResponse GetLogFile11(ClientRequest rqst, byte[] bytes) => Answer(rqst, request =>
        {
            string file;
            byte[] log;
            // LogLock is held only while the file is read, so a writer holding the same lock is
            // never interleaved with the read. Zipping happens after the lock is released.
            lock (Plugin.LogLock) log = File.ReadAllBytes(file = Plugin.LogFile);
            // ZipMS receives the log bytes under the log's file name. The resulting zip bytes
            // become the reply body.
            var response = Reply(ZipMS(null, Path.GetFileName(file), new MemoryStream(log), false).ToArray());
            // Data carries the bytes the caller passed in, unchanged.
            response.Data = bytes;
            return response;
        });

        /// <summary>
        /// Also replaces Plugin.OrderTypes with the host's current list before mapping it to Id and
        /// Name pairs.
        /// </summary>
        internal ClientResponse GetOrderTypes21(ClientRequest rqst) => Answer(rqst, request =>
            Reply((Plugin.OrderTypes = PluginContext.Operations.GetOrderTypes()).Select(t => new OrderType { Id = t.Id, Name = t.Name }).ToList()));

        /// <summary>num: the order's revision.</summary>
        internal ClientResponse CheckRevision22(ClientRequest rqst) => Answer(rqst, request =>
            !OrderExists(request.OrderId) ? OrderNotFound(request.OrderId, 22)
                : new ClientResponse { num = Plugin.OrderRevisions.TryGetValue(request.OrderId, out var n) ? n : 0 });

        /// <summary>
        /// The waiter (id) posts a notification when the request holds a Msg (to the waiter named in Waitername, or to all),
        /// and gets those addressed to him that he has not had yet.
        /// </summary>
        internal ClientResponse SendNotification40(ClientRequest rqst) => Answer(rqst, request =>
        {
            // The user list is fetched once. It is used both to check that the sender (request.id)
            // is a host user and to find the addressee by name.
            var users = PluginContext.Operations.GetUsers();
            if (users.All(u => u.Id != request.id))
                return Error(136);
            // The Notification is deserialized from the raw request JSON, not from the parsed
            // request.
            var post = JsonDeserializeObject<Notification>(rqst.request);
            var to = users.FirstOrDefault(u => u.Name == post.Waitername);
            // A Waitername that matches no user is refused. A null Waitername leaves to as null
            // and makes the post a broadcast.
            if (post.Waitername != null && to == null)
                return Error(136);
            // Adding, selecting and marking all happen under one lock. Two polls by the same
            // waiter therefore cannot both receive the same notification.
            lock (Plugin.Notifications)
            {
                if (!string.IsNullOrEmpty(post.Msg))
                {
                    // A null Waiterid marks a broadcast. The sender goes into Received at once, so
                    // his own post is never returned to him.
                    post.Waiterid = to?.Id;
                    post.DateTime = DateTime.Now;
                    post.Received = new List<Guid> { request.id };
                    Plugin.Notifications.Add(post);
                }
                // A notification belongs to the caller when it is addressed to him, or when its
                // Waiterid is null and so falls back to his id, and he is not yet in Received.
                // Example: A broadcasts and Received is {A}. B polls, gets it, and Received
                // becomes {A, B}, so B's next poll does not return it.
                var mine = Plugin.Notifications.Where(n => (n.Waiterid ?? request.id) == request.id && !n.Received.Contains(request.id)).ToList();
                // Marked as received before the reply is sent, so a notification is handed out
                // only once per waiter.
                mine.ForEach(n => n.Received.Add(request.id));
                return Reply(mine);
            }
        });

        /// <summary>The stored image of the product (pid), as Threads registered it, written to the stream.</summary>
        internal ClientResponse SendProdImage42(NetworkStream netStream, ClientRequest rqst) => Answer(rqst, request =>
        {
            string imageId;
            // ProductsList entries have string ids, so the Guid ProductId is compared through
            // ToString while LockProduct is held.
            lock (InternalConfig.LockProduct)
                imageId = InternalConfig.ProductsList.Find(p => p.Id == request.ProductId.ToString())?.Image;
            // The file is sent only when its image id is also registered in ProdImageList. A
            // product with no image, or with an unregistered one, answers error 60.
            return Plugin.ProdImageList.Any(i => i.Id.ToString() == imageId) ? Write(netStream, File.ReadAllBytes(InternalConfig.ImagePath + imageId)) : Error(60);
        });

        /// <summary>Bytes a command sends before the answers; num is their length.</summary>
        private static ClientResponse Write(NetworkStream netStream, byte[] bytes)
        {
            // No length prefix is written. The receiver learns how many bytes came only from num
            // in the response.
            netStream.Write(bytes, 0, bytes.Length);
            return new ClientResponse { num = bytes.Length };
        }

        internal ClientResponse SendClients43(ClientRequest rqst) => Answer(rqst, request =>
        {
            // Plugin.ClientElements.List is handed to GetClients before the reply is built from
            // that same list.
            GetClients(Plugin.ClientElements.List);
            return Reply(GetClientElements(Plugin.ClientElements.List, true));
        });

        /// <summary>The zipped menu of the section (sct), built once and kept in the Section, written to the stream; id is its revision.</summary>
        internal ClientResponse ReferencesRequest48(NetworkStream netStream, ClientRequest rqst) => Answer(rqst, request =>
        {
            // An unknown section id answers error 51.
            var section = Plugin.Sections.FirstOrDefault(s => s.SectionId == request.SectionId);
            if (section == null)
                return Error(51);
            // The zipped menu is built on the first request for the section and kept in
            // ProdMsZipped. Later calls send the stored bytes without rebuilding.
            if (section.ProdMsZipped == null)
                Plugin.BuildReferences(section);
            var response = Write(netStream, section.ProdMsZipped.ToArray());
            // id carries MenuRevision, the same value GetSections01 reports as Menu for each
            // section.
            response.id = section.MenuRevision;
            return response;
        });

        /// <summary>The SumUp login: the config file's lines are client id, secret, user name, password and, optionally, the affiliate application and key.</summary>
        internal ClientResponse SumUpCredentials49(ClientRequest rqst) => Answer(rqst, request =>
        {
            var lines = File.ReadAllLines(Plugin.SumUpConfigPath);
            // Needs at least four lines. A shorter file makes the indexing throw, and Answer
            // receives the exception.
            var credentials = new OAuthCredentials(lines[0], lines[1], lines[2], lines[3]);
            // The affiliate pair at indexes 4 and 5 is used only when the file has six or more
            // lines.
            if (lines.Length > 5)
                credentials.SetAffiliate(lines[4], lines[5]);
            return Reply(credentials);
        });

        internal ClientResponse DiscountsRequest50(ClientRequest rqst) => Answer(rqst, request =>
        {
            // Each discount's price categories are sent as string ids. num carries
            // DiscountsRevision, the counter that CheckRevision02 lists under Discounts.
            var response = Reply(PluginContext.Operations.GetDiscountTypes().Select(d => new Discount
            {
                Id = d.Id, Name = d.Name, Fixed = d.Fixed, IsDeleted = d.IsDeleted, MinSum = d.MinSum, Percent = d.Percent,
                PriceCategories = d.PriceCategories.Select(p => p.Id.ToString()).ToArray()
            }).ToList());
            response.num = Plugin.DiscountsRevision;
            return response;
        });

        /// <summary>
        /// A waiter who appears in several sections is sent once, because waiters are grouped by
        /// Id.
        /// </summary>
        internal ClientResponse GetWaiters63(ClientRequest rqst) => Answer(rqst, request =>
            Reply(Plugin.Sections.SelectMany(s => s.Waiters).GroupBy(w => w.Id).Select(g =>
            {
                User user = GetUser(g.First());
                // Locked in the same way as GetSections01. IsSessionOpen is true when that login
                // cached a credential for this waiter.
                lock (Plugin.waiterCreds) user.IsSessionOpen = Plugin.waiterCreds.Any(c => c.Waiter?.Id == g.Key);
                return user;
            }).ToList()));

        /// <summary>The host's streets whose name holds the text (str).</summary>
        internal ClientResponse SearchStreets77(ClientRequest rqst) => Answer(rqst, request =>
            Reply(PluginContext.Operations.GetStreets().Where(s => s.Name.IndexOf(request.Text ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(s => GetStreet(s)).ToList()));

        /// <summary>Creates or changes the host client the request's ClientElement describes.</summary>
        internal ClientResponse ClientEdit78(ClientRequest rqst) => Answer(rqst, request =>
        {
            var element = JsonDeserializeObject<ClientElement>(rqst.request);
            // The element is read from the raw request JSON. Missing lists are passed as null, and
            // an address without a street gets Guid.Empty.
            var client = PluginContext.Operations.EditClient(element.Id, element.Name, element.Phones?.Select(p => p.PhoneNumber),
                element.Emails?.Select(e => e.Address), element.Addresses?.Select(a => (a.Street?.Id ?? Guid.Empty, a.House, a.Building, a.Room, a.Comment)));
            // Any cached element with the edited client's Id is removed before the list is handed
            // to GetClients again.
            Plugin.ClientElements.List.RemoveAll(c => c.Id == client.Id);
            GetClients(Plugin.ClientElements.List);
            return Reply(GetClientElement(client));
        });

        /// <summary>
        /// Regions are read from the host on each call.
        /// </summary>
        internal ClientResponse GetRegions81(ClientRequest rqst) => Answer(rqst, request =>
            Reply(PluginContext.Operations.GetRegions().Select(r => new Region { Id = r.Id, Name = r.Name }).ToList()));
    }
}
