/*
 * Answers XML batch requests that arrive over a TCP network stream. ProcessMsg parses the message
 * into a list of ClientRequest objects and passes it to ProcessRequest. ProcessRequest has
 * ProcessResponse route each request by its command text to a numbered handler, then serializes
 * all the answers as one XML document and writes it back, zipped by default. The static
 * TransactionTimerTimer is a timer callback that closes one of five numbered transaction slots
 * once it expires, and it notifies all clients.
 */
namespace OrderFilters
{
    using Newtonsoft.Json;
    using PaymentTerminals;
    using Resto.Front.Api;
    using Resto.Front.Api.Data.Assortment;
    using Resto.Front.Api.Data.Brd;
    using Resto.Front.Api.Data.Common;
    using Resto.Front.Api.Data.Delivery;
    using Resto.Front.Api.Data.Localization;
    using Resto.Front.Api.Data.Orders;
    using Resto.Front.Api.Data.Organization;
    using Resto.Front.Api.Data.Payments;
    using Resto.Front.Api.Editors;
    using SmartOrderPlugin;
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net.Sockets;
    using System.Reactive.Linq;
    using System.Text;
    using System.Xml;


    /// <summary>
    /// The order service.
    /// </summary>
    internal partial class OrderFilters2
    {
        private object sessionState;
        private object pendingOrder;
        private List<string> messageLog;
        internal static object SharedContext;

        /// <summary>
        /// Builds one ClientRequest for each Request element, taking its "request" attribute and
        /// its inner text, and answers the whole batch on the same stream. The answer is always
        /// zipped because the optional zip argument of ProcessRequest is left at true.
        /// </summary>
        public void ProcessMsg(NetworkStream _stream, string mstrMessage)
        {
            try
            {
                ClientRequest rqst;
                //parse received message to xml.
                XmlDocument xml = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources, such as a DTD or
                // external entities, while it parses the message.
                xml.XmlResolver = null;
                xml.LoadXml(mstrMessage);

                // GetElementsByTagName returns Request elements at any depth, in document order.
                // If there are none, the batch is empty and the reply is a serialized empty list.
                System.Xml.XmlNodeList xNodelst = xml.GetElementsByTagName("Request");
                List<ClientRequest> requestList = new List<ClientRequest>();

                foreach (XmlNode xn in xNodelst)
                {
                    rqst = new ClientRequest();
                    // Each Request element must carry a "request" attribute. If it is missing, the
                    // indexer yields null, reading Value throws, and the whole message fails with
                    // no reply.
                    rqst.request = xn.Attributes["request"].Value;
                    // InnerText joins the text of all descendants. The result must match a case
                    // label in ProcessResponse exactly, so surrounding whitespace or different
                    // casing means the request is silently skipped.
                    rqst.command = xn.InnerText;
                    requestList.Add(rqst);
                }

                ProcessRequest(_stream, requestList);
            }
            catch (Exception ex)
            {
                // Every parse or processing failure is written to the plugin log before it is
                // thrown again. The caller that owns the connection therefore still sees the
                // failure.
                PluginLogger.Write(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Builds an in-memory zip archive with a single UTF-8 entry named after filename. For
        /// example, ZipXml("Response", xml) produces one entry called "Response.xml". It returns a
        /// fresh stream positioned at 0 so callers can copy it straight away.
        /// </summary>
        public static MemoryStream ZipXml(string filename, string xml)
        {
            using (var stream = new MemoryStream())
            {
                // leaveOpen is true so that disposing the archive only finishes the zip, which
                // writes its central directory, and does not close the backing stream that is read
                // afterwards.
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    var entry = archive.CreateEntry($"{filename}.xml");
                    using (var entryStream = entry.Open())
                    using (var streamWriter = new StreamWriter(entryStream, Encoding.UTF8))
                    {
                        streamWriter.Write(xml);
                    }
                }
                // The bytes are read only after the archive's using block ends, so the zip is
                // complete. Wrapping them in a new stream keeps the result usable after the outer
                // stream is disposed.
                MemoryStream ms_zip = new MemoryStream(stream.ToArray());
                return ms_zip;
            }
        }

        /// <summary>
        /// Writes only an HTTP 200 status line, the no-cache and text/html headers and the blank
        /// line that ends the headers. Any body must be written to the stream after this call.
        /// </summary>
        private void WriteHttpHeader(NetworkStream _stream)
        {
            var response = "";
            response += "HTTP/1.1 200 OK\r\n";
            response += "Cache-Control: no-cache\r\n";
            response += "Content-Type: text/html\r\n";
            response += "\r\n";

            var respBuff = System.Text.Encoding.UTF8.GetBytes(response);
            _stream.Write(respBuff, 0, respBuff.Length);
        }

        /// <summary>
        /// Writes a complete HTTP 200 response whose HTML body shows the CustomVersion title,
        /// number and date and links to PluginSetting.doc and PluginSetting.help. No Content-Length
        /// header is sent, so a client reads the body until the connection closes.
        /// </summary>
        private void WriteInfoPage(NetworkStream _stream)
        {
            var response = "";
            response += "HTTP/1.1 200 OK\r\n";
            response += "Cache-Control: no-cache\r\n";
            response += "Content-Type: text/html\r\n";
            response += "\r\n";
            response += "<body>\r\n";
            response += $"<h1>{CustomVersion.Title} {CustomVersion.Number}</h1>\r\n";
            response += $"building date: {CustomVersion.Date}<br>\r\n";
            response += "<h3>Similar API methods are accessible through POST requests</h3>\r\n";
            response += "\r\n";
            response += "\r\n";
            response += $"<a href='{PluginSetting.doc}'>Documents</a>\r\n";
            response += "\r\n";
            response += "\r\n";
            response += $"<a href='{PluginSetting.help}'>Help</a>\r\n";
            response += "\r\n";
            response += "</body>\r\n";

            var respBuff = System.Text.Encoding.UTF8.GetBytes(response);
            _stream.Write(respBuff, 0, respBuff.Length);
        }

        /// <summary>
        /// Runs the requests in list order and collects one response for each recognised command.
        /// Duplicate commands run again each time. Unknown commands add nothing, so the result can
        /// be shorter than the input and cannot be matched to it by position.
        /// </summary>
        internal List<ClientResponse> ProcessResponse(NetworkStream netStream, List<ClientRequest> requestList)
        {
            var responseList = new List<ClientResponse>();

            foreach (ClientRequest rqst in requestList)
            {
                // Matching is ordinal and case-sensitive on the exact command text. A command
                // whose text differs from every label falls through to default.
                switch (rqst.command)
                {
                    case ("GetSections"):
                        responseList.Add(GetSections01(rqst));
                        break;

                    case ("CheckRevision"):
                        responseList.Add(CheckRevision02(rqst));
                        break;

                    case ("GetSettings"):
                        responseList.Add(GetSettings03(rqst));
                        break;

                    case ("PrintOrderItemProduct"):
                        responseList.Add(PrintOrderItemProduct04(rqst));
                        break;

                    case ("ConfirmTransaction"):
                        responseList.Add(ConfirmTransaction05(rqst));
                        break;

                    case ("ProlongTransaction"):
                        responseList.Add(ProlongTransaction06(rqst));
                        break;

                    case ("SetOpenPrice"):
                        responseList.Add(SetOpenPrice07(rqst));
                        break;

                    case ("GetCopertoConfig"):
                        responseList.Add(GetCopertoConfig08(rqst));
                        break;

                    case ("GetRemovalTypes"):
                        responseList.Add(GetRemovalTypes09(rqst));
                        break;

                    case ("GetOrder"):
                        // GetOrder and GetLogFile are the only commands that also receive a value
                        // read from licResp. A null anywhere along that member chain throws, and
                        // the whole batch then fails.
                        responseList.Add(GetOrder10(rqst, licResp.schk.devLic));
                        break;

                    case ("GetLogFile"):
                        responseList.Add(GetLogFile11(rqst, licResp.schk.devLic.bytes));
                        break;

                    case ("AddOrderGuest"):
                        responseList.Add(AddOrderGuest13(rqst));
                        break;

                    case ("ChangeComment"):
                        responseList.Add(ChangeComment14(rqst));
                        break;

                    case ("ChangeCourse"):
                        responseList.Add(ChangeCourse15(rqst));
                        break;

                    case ("MoveOrderItemProduct"):
                        responseList.Add(MoveOrderItemProduct16(rqst));
                        break;

                    case ("EditDiscount"):
                        responseList.Add(EditDiscount17(rqst));
                        break;

                    case ("SplitItem"):
                        responseList.Add(SplitItem18(rqst));
                        break;

                    case ("DeleteOrder"):
                        responseList.Add(DeleteOrder19(rqst));
                        break;

                    case ("GetOrderTypes"):
                        responseList.Add(GetOrderTypes21(rqst));
                        break;

                    case ("CheckRevision2"):
                        responseList.Add(CheckRevision22(rqst));
                        break;

                    case ("AddOrderItemProduct"):
                        responseList.Add(AddOrderItemProduct24(rqst));
                        break;

                    case ("MultiChangeOrderItemProductAmount"):
                        responseList.Add(MultiChangeOrderItemProductAmount25(rqst));
                        break;

                    case ("MultiDeleteOrderItemProduct"):
                        responseList.Add(MultiDeleteOrderItemProduct26(rqst));
                        break;

                    case ("ChangeModifiersAmount"):
                        responseList.Add(ChangeModifiersAmount27(rqst));
                        break;

                    case ("ChangeProdStatus"):
                        responseList.Add(ChangeProdStatus28(rqst));
                        break;

                    case ("StartCooking"):
                        responseList.Add(StartCooking29(rqst));
                        break;

                    case ("GetPayments"):
                        responseList.Add(GetPayments30(rqst));
                        break;

                    case ("EditPayment"):
                        responseList.Add(EditPayment31(rqst));
                        break;

                    case ("PayOrder"):
                        responseList.Add(PayOrder32(rqst));
                        break;

                    case ("GetBanquets"):
                        responseList.Add(GetBanquets33(rqst));
                        break;

                    case ("BanquetEdit"):
                        responseList.Add(BanquetEdit34(rqst));
                        break;

                    case ("StartBanquet"):
                        responseList.Add(StartBanquet35(rqst));
                        break;

                    case ("CancelReserve"):
                        responseList.Add(CancelReserve36(rqst));
                        break;

                    case ("PrintBanquet"):
                        responseList.Add(PrintBanquet37(rqst));
                        break;

                    case ("PrintTableReservedCheque"):
                        responseList.Add(PrintTableReservedCheque38(rqst));
                        break;

                    case ("SetOrderTypes"):
                        responseList.Add(SetOrderTypes39(rqst));
                        break;

                    case ("SendNotification"):
                        responseList.Add(SendNotification40(rqst));
                        break;

                    case ("SetProdSize"):
                        responseList.Add(SetProdSize41(rqst));
                        break;

                    case ("GetProdImage"):
                        // GetProdImage and RefreshReferences are the only handlers given the
                        // network stream itself, in addition to the request.
                        responseList.Add(SendProdImage42(netStream, rqst));
                        break;

                    case ("GetClients"):
                        responseList.Add(SendClients43(rqst));
                        break;

                    case ("AddOrderCombo"):
                        responseList.Add(AddOrderItemCompound45(rqst));
                        break;

                    case ("EditDonation"):
                        responseList.Add(EditDonation46(rqst));
                        break;

                    case ("AddPreliminaryOrder"):
                        responseList.Add(AddPreliminaryOrder47(rqst));
                        break;

                    case ("RefreshReferences"):
                        responseList.Add(ReferencesRequest48(netStream, rqst));
                        break;

                    case ("GetSumUp"):
                        responseList.Add(SumUpCredentials49(rqst));
                        break;

                    case ("GetDiscounts"):
                        responseList.Add(DiscountsRequest50(rqst));
                        break;

                    case ("GuestCheckIn"):
                        responseList.Add(GuestCheckIn51(rqst));
                        break;

                    case ("GuestCheckOut"):
                        responseList.Add(GuestCheckOut52(rqst));
                        break;

                    case ("GuestCardData"):
                        responseList.Add(GuestCardData53(rqst));
                        break;

                    case ("ChangeOrderTables"):
                        responseList.Add(ChangeOrderTables54(rqst));
                        break;

                    case ("CombineOrders"):
                        responseList.Add(CombineOrders55(rqst));
                        break;

                    case ("CancelBill"):
                        responseList.Add(CancelBill56(rqst));
                        break;

                    case ("ComoGuestCheckIn"):
                        responseList.Add(ComoGuestCheckIn58(rqst));
                        break;

                    case ("ComoGuestCheckOut"):
                        responseList.Add(ComoGuestCheckOut59(rqst));
                        break;

                    case ("ComoGuestSelection"):
                        responseList.Add(ComoGuestSelection60(rqst));
                        break;

                    case ("ComoGiftCodes"):
                        responseList.Add(ComoGiftCodes62(rqst));
                        break;

                    case ("AddCombo"):
                        // The two combo commands go to different handlers: "AddOrderCombo" goes to
                        // AddOrderItemCompound45 and "AddCombo" goes to AddOrderCombo61.
                        responseList.Add(AddOrderCombo61(rqst));
                        break;

                    case ("GetWaiters"):
                        responseList.Add(GetWaiters63(rqst));
                        break;

                    case ("ChangeOrderWaiter"):
                        responseList.Add(ChangeOrderWaiter64(rqst));
                        break;

                    case ("CustomScript"):
                        // The "CustomScript" command is answered by GetOrderSummary.
                        responseList.Add(GetOrderSummary(rqst));
                        break;

                    case ("GetDeliveries"):
                        responseList.Add(GetDeliveries71(rqst));
                        break;

                    case ("DeliveryEdit"):
                        responseList.Add(DeliveryEdit72(rqst));
                        break;

                    case ("DeliveryConfirm"):
                        responseList.Add(DeliveryConfirm73(rqst));
                        break;

                    case ("DeliveryReady"):
                        responseList.Add(DeliveryReady74(rqst));
                        break;

                    case ("DeliveryDispatch"):
                        responseList.Add(DeliveryDispatch75(rqst));
                        break;

                    case ("DeliveryDelivered"):
                        responseList.Add(DeliveryDelivered76(rqst));
                        break;

                    case ("SearchStreets"):
                        responseList.Add(SearchStreets77(rqst));
                        break;

                    case ("ClientEdit"):
                        responseList.Add(ClientEdit78(rqst));
                        break;

                    case ("SetPriceCategory"):
                        responseList.Add(SetPriceCategory79(rqst));
                        break;

                    case ("UnlockOrder"):
                        responseList.Add(UnlockOrder80(rqst));
                        break;

                    case ("GetRegions"):
                        responseList.Add(GetRegions81(rqst));
                        break;

                    case ("StartStopService"):
                        responseList.Add(StartStopService82(rqst));
                        break;

                    // Unrecognised commands are ignored without logging and produce no entry in
                    // the response list.
                    default:
                        break;
                }
            }
            return responseList;
        }

        /// <summary>
        /// Sends the whole batch's answers as one serialized list with no length prefix or HTTP
        /// header. The client therefore has to know from context whether to expect a zip archive or
        /// raw XML.
        /// </summary>
        public void ProcessRequest(NetworkStream netStream, List<ClientRequest> requestList, bool zip = true)
        {
            var responseList = ProcessResponse(netStream, requestList);
            // The whole list is serialized into a single XML string, which is used by both the
            // zipped and the plain branches.
            var xmlResponse = SerializationHelper.SerializeToString(responseList);
            var responseByte = System.Text.Encoding.UTF8.GetBytes(xmlResponse);

            if (zip)
            {
                // The zipped form is an archive whose only entry is "Response.xml", holding the
                // UTF-8 XML. CopyTo works from the start because ZipXml returns a stream at
                // position 0.
                var streamZ = ZipXml("Response", xmlResponse);
                streamZ.CopyTo(netStream);
            }

            else
            {
                // Without zipping, the UTF-8 bytes of the XML are written to the stream directly.
                netStream.Write(responseByte, 0, responseByte.Length);
            }
        }

        /// <summary>
        /// The timer callback that closes an expired transaction. The state must be a boxed int
        /// from 1 to 5 naming the slot; any other type makes the cast throw. Any other number
        /// selects no order, and reading TableId then throws.
        /// </summary>
        public static void TransactionTimerTimer(object state, object elapsedEventArgs)
        {
            int tr_Id = (int)state;
            PluginLogger.Write("Transaction: time to end: " + tr_Id);

            // The id picks one of five fixed slots. For example, tr_Id 3 selects order_transac3
            // here and trtimer3 below. The timer and the order must share the same slot number.
            var order_transac = (tr_Id == 1) ? order_transac1
                : (tr_Id == 2) ? order_transac2
                : (tr_Id == 3) ? order_transac3
                : (tr_Id == 4) ? order_transac4
                : (tr_Id == 5) ? order_transac5 : null;

            var trtimer = (tr_Id == 1) ? trtimer1
                : (tr_Id == 2) ? trtimer2
                : (tr_Id == 3) ? trtimer3
                : (tr_Id == 4) ? trtimer4
                : (tr_Id == 5) ? trtimer5 : null;

            // An order with a table only has its unsaved changes cancelled. An order with no table
            // is deleted with the reason "QR", looked up by the Guid text in Transaction.orderId.
            // When that text is null or empty, the deletion is skipped.
            if (order_transac.TableId != null)
            {
                PluginContext.Operations.CancelOrderChanges(order_transac);
            }
            else
            {
                if (!string.IsNullOrEmpty(Transaction.orderId))
                    PluginContext.Operations.DeleteOrder(PluginContext.Operations.GetOrderById(new Guid(Transaction.orderId)), "QR");
            }

            // The order is then set to Bill status and saved, in either branch.
            order_transac.Status = OrderStatus.Bill;
            PluginContext.Operations.SaveOrder(order_transac);
            // The same JSON payload, with code 0, is broadcast under "GeneralMessage" on both the
            // current and the legacy notification channels, so clients listening on either one
            // receive it.
            var config = new { code = 0, txt = "5_min_โผ๏ธ" };
            var json = JsonConvert.SerializeObject(config);
            PluginContext.Notifications.SendNotificationToAllClients("GeneralMessage", json);
            PluginContext.LegacyNotifications.SendNotificationToAllClients("GeneralMessage", json);
            // The slot's timer is disposed only at the end, so an exception in any earlier step
            // leaves it undisposed.
            trtimer.Dispose();
        }
    }
}
