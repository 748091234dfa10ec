/*
 * Talks to a loyalty-card web service over JSON. Each public method builds a data-contract
 * request, sends it through PostRequest and deserializes the reply with
 * DataContractJsonSerializer. Authorize stores the guest's card number in TempData under the order
 * id, and UpdateOrder and GetPayments read it back as the credential. UpdateOrder also caches its
 * raw reply under UpdateResponseKey plus the order id for GetPayments to reuse. A bearer token is
 * kept in the static cachedAccessToken: of these methods only GetPayments fetches it up front, and
 * any POST whose error body has fault reason 401–403 refreshes it and retries once. Update replies
 * pass through ProcessUpdateResponse, which appends derived top-up results and fills the static
 * BonusPrograms and DepositPrograms lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
        public partial class iikoCard
    {
                [DataContract, Serializable]
        public class UserWalletsRequest
        {
            public UserWalletsRequest()
            {
            }
            [DataMember(EmitDefaultValue = false)]
            public Request request { get; set; }

            [DataContract, Serializable]
            public class Request
            {
                public Request()
                {
                }
                [DataMember(EmitDefaultValue = false)]
                public AuthData authData
                {
                    get;
                    set;
                }
                /// <summary>
                /// UserWallets never sets orderId, so it stays Guid.Empty, and EmitDefaultValue =
                /// false leaves it out of the JSON.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid orderId
                {
                    get;
                    set;
                }
                [DataContract, Serializable]
                public class AuthData
                {
                    public AuthData()
                    {
                    }
                    [DataMember(EmitDefaultValue = false)]
                    public string credential { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public SearchScope searchScope { get; set; }
                }
            }

        }
        [DataContract, Serializable]
        public partial class GetCertificateInfoRequest
        {
            public GetCertificateInfoRequest()
            {
            }
            /// <summary>
            /// Authorize sets orderId and phoneNumber on this nested object.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Request request { get; set; }
        }

        /// <summary>
        /// Body of a failed HTTP call as read by PostRequest. Only FaultReason drives behaviour: a
        /// value from 401 to 403 on the first attempt refreshes the token and retries, and when the
        /// field is absent it stays 0 and no retry happens.
        /// </summary>
        [DataContract, Serializable]
        private class ErrorResponse
        {
            [DataMember(EmitDefaultValue = false)] public string FaultCode { get; set; }

            [DataMember(EmitDefaultValue = false)] public string errorMessage { get; set; }

            [DataMember(EmitDefaultValue = false)] public int FaultReason { get; set; }
        }
        /// <summary>
        /// Looks up the guest by phone for the given order and deserializes the reply as
        /// AuthorizeResponse. Network failures from PostRequest reach the caller. A reply that
        /// cannot be read returns null and leaves TempData untouched. On success the card number is
        /// written under the order id, where UpdateOrder and GetPayments later read it.
        /// </summary>
        public iikoCard.AuthorizeResponse Authorize(string phone, Guid orderId)
        {
            string responseText = PostRequest(CertificateInfoUrl, new iikoCard.GetCertificateInfoRequest() { request = new GetCertificateInfoRequest.Request() { orderId = orderId, phoneNumber = phone } });

            var SerializerAuthorize = new DataContractJsonSerializer(typeof(iikoCard.AuthorizeResponse), new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });
            try
            {
                var response = (iikoCard.AuthorizeResponse)SerializerAuthorize.ReadObject(new
                MemoryStream(Encoding.UTF8.GetBytes(responseText)));
                // The guest's card is the credential of the order's later updates.
                TempData.Write(orderId.ToString(), response.cardNumber);
                return response;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Reply of UserWalletsUrl. errorText has no DataMember, so under this DataContract the
        /// serializer never fills it and it stays null after ReadObject.
        /// </summary>
        [DataContract, Serializable]
        public class UserWalletsResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public UserData userData
            {
                get;
                set;
            }
            [DataMember(EmitDefaultValue = false)]
            public UserWallet[] userWallets
            {
                get;
                set;
            }
            public string errorText
            {
                get;
                set;
            }
            [DataContract, Serializable]
            public sealed class UserWallet
            {
                [DataMember(EmitDefaultValue = false)]
                public Guid id
                {
                    get;
                    set;
                }
                [DataMember(EmitDefaultValue = false)]
                public string name
                {
                    get;
                    set;
                }
                [DataMember(EmitDefaultValue = false)]
                public bool isInteger
                {
                    get;
                    set;
                }
                [DataMember(EmitDefaultValue = false)]
                public decimal balance
                {
                    get;
                    set;
                }
            }
        }
        /// <summary>
        /// Campaigns of type 3 collected by ProcessLoyaltyResult, one entry per pair of campaign id
        /// and wallet id, shared by every order in the process.
        /// </summary>
        public static List<UpdateResponse.ApplicableMarketingCampaignInfo> BonusPrograms = new List<UpdateResponse.ApplicableMarketingCampaignInfo>();
        /// <summary>
        /// Campaigns of type 2, stored with their type rewritten to 0, under the same replacement
        /// rule as BonusPrograms.
        /// </summary>
        public static List<UpdateResponse.ApplicableMarketingCampaignInfo> DepositPrograms = new List<UpdateResponse.ApplicableMarketingCampaignInfo>();

        /// <summary>
        /// Has no DataContract attribute, so the serializer maps its public properties by name.
        /// GetAccessToken treats it as expired once DateTime.Now reaches validTill.
        /// </summary>
        public class AccessToken
        {
            public string token { get; set; }
            public DateTime validTill { get; set; }
        }

        public class AccessTokenRequest
        {
            public string apiLogin { get; set; }
        }

        /// <summary>
        /// Built from Plugin.iikoCardAddress on each read, so a changed address applies to the next
        /// call.
        /// </summary>
        public static string AccessTokenUrl => Plugin.iikoCardAddress + "/access_token";
        public static string CertificateInfoUrl => Plugin.iikoCardAddress + "/get_certificate_info";
        public static string UserWalletsUrl => Plugin.iikoCardAddress + "/user_wallets";
        public static string UpdateUrl => Plugin.iikoCardAddress + "/update";
        /// <summary>
        /// Sent as orderTypeId by UpdateOrder and GetPayments.
        /// </summary>
        public static Guid OrderIikoCardTypeGuid;
        /// <summary>
        /// Prefix of the TempData key for UpdateOrder's raw reply; the full key is this text
        /// followed by the order's Guid.
        /// </summary>
        public const string UpdateResponseKey = "UpdateResponse";

        /// <summary>
        /// Process-wide token. It is null until GetAccessToken first succeeds, and while it is null
        /// PostRequest sends no Authorization header.
        /// </summary>
        private static iikoCard.AccessToken cachedAccessToken;

        /// <summary>
        /// Refreshes cachedAccessToken when forced, missing or past validTill, and otherwise does
        /// nothing. If the POST or the parse throws, the exception reaches the caller and the
        /// previous token stays cached. The token request itself carries the old bearer token when
        /// one exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetAccessToken(bool needUpdate = false)
        {
            bool valid = cachedAccessToken != null && DateTime.Now < cachedAccessToken.validTill;

            if (needUpdate || !valid)
            {
                var request = new iikoCard.AccessTokenRequest() { apiLogin = Plugin.iikoCardLogin };
                string response = PostRequest(AccessTokenUrl, request, false);   // a refused token request is not retried with a new token

                var SerializerAccessToken = new DataContractJsonSerializer(typeof(iikoCard.AccessToken), new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });
                cachedAccessToken = (iikoCard.AccessToken)SerializerAccessToken.ReadObject(new
               MemoryStream(Encoding.UTF8.GetBytes(response)));

            }
        }

        /// <summary>
        /// Sends a GET with Basic authentication: the base64 of the UTF-8 bytes of api_user, a
        /// colon and the password. It blocks on Result, so failures surface wrapped in an
        /// AggregateException. Each call creates its own handler and client.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetRequest(object url, object password)
        {
            var handler = new HttpClientHandler() { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate, UseDefaultCredentials = false, ClientCertificateOptions = ClientCertificateOption.Manual };
            var client = new HttpClient(handler);

            var byteArray = new UTF8Encoding().GetBytes("api_user:" + password);
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
            client.DefaultRequestHeaders.Add("Accept-Encoding", "gzip, deflate");
            return client.GetStringAsync(url.ToString()).Result;
        }
        /// <summary>
        /// Serializes request as JSON by its runtime type, POSTs it and returns the reply as UTF-8
        /// text. An UpdateRequest without a credential returns null and no call is made. Failures
        /// follow the retry and rethrow steps below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string PostRequest(object url, object request, bool firstTry = true)
        {
            UpdateRequest oRequest = request as UpdateRequest;
            if (oRequest != null)
            {
                UpdateRequest.RequestObject oRequestObject = oRequest.request;
                if ((oRequestObject.authData == null) || (oRequestObject.authData.credential == null))
                    return null;
            }
            var client = new ApiWebClient();
            client.Headers.Add("Content-Type", "application/json");
            client.Headers.Add("Accept-Encoding", "gzip");
            client.Headers.Add("charset", "utf-8");
            if (cachedAccessToken != null)
                client.Headers.Add("Authorization", "Bearer " + cachedAccessToken.token);
            client.Encoding = Encoding.UTF8;
            MemoryStream memStream = new MemoryStream();
            var SerializerRequest = new DataContractJsonSerializer(request.GetType(), new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });
            DataContractJsonSerializer oSerializerError = new DataContractJsonSerializer(typeof(ErrorResponse), new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });
            SerializerRequest.WriteObject(memStream, request);
            byte[] responseData;
            try
            {
                responseData = client.UploadData(url.ToString(), "POST", memStream.ToArray());
            }
            catch (System.Net.WebException e)
            {
                // A WebException without a response, such as a connection failure, goes straight
                // to the rethrow.
                if (e.Response != null)
                {
                    System.IO.Stream s = e.Response.GetResponseStream();
                    using (s)
                    {
                        ErrorResponse error = null;
                        // A body that is not the expected JSON leaves error null, which also falls
                        // through to the rethrow.
                        try { error = oSerializerError.ReadObject(s) as ErrorResponse; } catch (SerializationException) { }
                        if (firstTry && error != null)
                        {
                            int iFaultReason = error.FaultReason;
                            if ((401 <= iFaultReason) && (iFaultReason <= 403))
                            {
                                GetAccessToken(true);
                                // The retry returns its own result or throws its own exception.
                                // With firstTry false it cannot loop into another refresh.
                                return PostRequest(url, request, false);
                            }
                        }
                    }
                }
                // Rethrows the original exception with its stack trace; the error stream is
                // already disposed by the using block.
                throw;
            }
            return Encoding.UTF8.GetString(responseData, 0, responseData.Length);
        }

        /// <summary>
        /// The static constructor runs once before first use and sets TLS 1.2 on
        /// ServicePointManager, which affects every later connection in the process. GetWebRequest
        /// turns on automatic decompression, so a gzip reply, asked for by the Accept-Encoding
        /// header, reaches UploadData already inflated.
        /// </summary>
        private class ApiWebClient : WebClient
        {
            static ApiWebClient()
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                // The cast holds only for http and https addresses; any other scheme throws
                // InvalidCastException.
                var request = (HttpWebRequest)base.GetWebRequest(address);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                return request;
            }
        }
        /// <summary>
        /// Turns combo membership into extra order lines. A product joins a combo when one of the
        /// combo's items has the product's group, and it yields one line per such item. Each line
        /// takes the product's amount truncated to int, its RealSum and the group name. Its id is
        /// the product of the item's option whose ProductCategory equals DefaultIncluded, or else
        /// the combo's own product. Example: a product of group G with amount 2.0 and RealSum 300,
        /// in a combo with one G item, gives one line of amount 2, price 300, named after G.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static OrderItem[] BuildOrderItems(IEnumerable<IOrderProductItem> products, IReadOnlyList<IOrderCombo> combos)
        {
            if (combos.Count == 0)
                return new OrderItem[] { };
            // After into, the name combo is reused for the items of the grouped combo, and prs.Key
            // is the combo itself.
            var q = from product in products
                    from combo in combos
                    where combo.Items.Any(x => x.Group.Id == product.GroupId)
                    group product by combo into prs
                    from pr in prs
                    from combo in prs.Key.Items
                    where combo.Group.Id == pr.GroupId
                    select new OrderItem { amount = (int)pr.Amount, price = pr.RealSum, id = combo.Items.FirstOrDefault(x => x.ProductCategory == combo.DefaultIncluded)?.Product.Id ?? prs.Key.Product.Id, name = combo.Group.Name };
            return q.ToArray();
        }
        /// <summary>
        /// Sends the order to the update endpoint, using the card stored by Authorize as
        /// credential, and returns the processed reply. A parse or processing failure gives null
        /// and caches nothing, while network errors from PostRequest propagate. On success TempData
        /// keeps the raw reply text, not the processed object, so the entries added by
        /// ProcessUpdateResponse are not in it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UpdateResponse UpdateOrder(IOrder order, string coupon = null)
        {
            // A negative sum marks a refund, which sends preliminaryCalculated and income as
            // false.
            bool isRefund = order.Sum < 0;

            var request = new UpdateRequest();
            request.request.authData = new UpdateRequest.RequestObject.AuthData { credential = TempData.Read(order.Id.ToString()) };
            // Truncated toward zero: 199.99 becomes 199 and -50.5 becomes -50.
            int iOrderSum = (int)order.Sum;

            var productItems = from item in order.Items.OfType<IOrderProductItem>()
                               select new OrderItem()
                               {
                                   id = item.Product.Id,
                                   name = item.Name,
                                   amount = (int)item.Amount,
                                   price = item.RealSum
                               };
            OrderItem[] comboItems = BuildOrderItems(order.Items.OfType<IOrderProductItem>(), order.Items.OfType<IOrderCombo>().ToArray());
            // Combo lines go into items next to the plain product lines, so a product in a combo
            // group appears both as itself and as a combo line; the combos field below is always
            // empty.
            var orderItems = (productItems.Concat(comboItems)).ToArray();

            // discount is DiscountSum minus ChangeSum. A coupon becomes the only campaign id
            // requested; without one an empty array is sent.
            request.request.order = new UpdateRequest.RequestObject.RequestOrder()
            {
                discount = order.DiscountSum - order.ChangeSum,
                combos = new OrderItem[0],
                items = orderItems,
                preliminaryCalculated = !isRefund,
                applicableMarketingCampaigns = coupon != null ? new string[] { coupon } : new string[0],
                orderTypeId = OrderIikoCardTypeGuid,
                orderSum = iOrderSum,
                income = !isRefund
            };

            var responseText = PostRequest(UpdateUrl, request);
            var SerializerUpdate = new DataContractJsonSerializer(typeof(iikoCard.UpdateResponse), new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });

            UpdateResponse updateResponse = null;
            try
            {
                updateResponse = ProcessUpdateResponse((iikoCard.UpdateResponse)SerializerUpdate.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(responseText))));
                // Written only after processing succeeds, so a failed parse leaves any earlier
                // cached reply in place.
                TempData.Write(UpdateResponseKey + order.Id, responseText);
            }
            catch (Exception ex)
            {
            }
            return updateResponse;
        }

        /// <summary>
        /// Asks for the wallets of a credential within SearchScope.Internal. Errors from the HTTP
        /// call propagate; a reply that cannot be deserialized gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UserWalletsResponse UserWallets(string credential)
        {
            iikoCard.UserWalletsRequest.Request.AuthData authData = new iikoCard.UserWalletsRequest.Request.AuthData
            {
                credential = credential,
                searchScope = SearchScope.Internal
            };
            iikoCard.UserWalletsRequest.Request request = new iikoCard.UserWalletsRequest.Request
            {
                authData = authData
            };
            iikoCard.UserWalletsRequest walletsRequest = new iikoCard.UserWalletsRequest
            {
                request = request
            };
            var responseText = PostRequest(UserWalletsUrl, walletsRequest);
            var SerializerUserWallets = new DataContractJsonSerializer(typeof(iikoCard.UserWalletsResponse), new DataContractJsonSerializerSettings
            {
                UseSimpleDictionaryFormat = true
            });
            try
            {
                return (UserWalletsResponse)SerializerUserWallets.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(responseText)));
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Keeps every original loyalty result and appends one derived result for each original
        /// that ProcessLoyaltyResult accepts, in the original order. A null or empty loyaltyResults
        /// returns the response unchanged. Example: three results, of which only the second allows
        /// top-up with a running campaign, give four entries, the last one built from the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static UpdateResponse ProcessUpdateResponse(UpdateResponse response)
        {
            if ((response.loyaltyResults ?? new UpdateResponse.LoyaltyResult[0]).Length == 0)
                return response;
            List<UpdateResponse.LoyaltyResult> results = new List<UpdateResponse.LoyaltyResult>(response.loyaltyResults);
            foreach (var loyaltyResult in response.loyaltyResults)
            {
                var result = ProcessLoyaltyResult(loyaltyResult);
                if (result != null)
                    results.Add(result);
            }
            response.loyaltyResults = results.ToArray();
            return response;
        }
        /// <summary>
        /// Builds a top-up result from a loyalty result that allows card top-up. The new result has
        /// the same topupCardTypes, its single wallet wrapped in an array, and only the running
        /// campaigns whose giftofferdiscountratetype is 2 or 3. It returns null when top-up is not
        /// allowed, no campaigns exist or none pass the filter. Each passing campaign is also
        /// registered in DepositPrograms or BonusPrograms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static UpdateResponse.LoyaltyResult ProcessLoyaltyResult(UpdateResponse.LoyaltyResult loyaltyResult)
        {
            if (loyaltyResult.allowTopupCard != true)
                return null;
            var appMCamp = loyaltyResult.applicableMarketingCampaigns;
            if ((appMCamp ?? new UpdateResponse.ApplicableMarketingCampaignInfo[0]).Length == 0)
                return null;
            UpdateResponse.LoyaltyResult loyaltyResultNew = new UpdateResponse.LoyaltyResult()
            {
                topupCardTypes = loyaltyResult.topupCardTypes,
                wallets = new UpdateResponse.Wallet[] { loyaltyResult.wallet },
                allowTopupCard = true
            };
            List<UpdateResponse.ApplicableMarketingCampaignInfo> appMNew = new List<UpdateResponse.ApplicableMarketingCampaignInfo>();
            foreach (var amc in appMCamp)
            {
                // Keeps a campaign only if startDate is not after now and endDate is not before
                // now, so one that ended yesterday or has type 1 is skipped.
                if (amc.startDate > System.DateTime.Now || amc.endDate < System.DateTime.Now || !(amc.giftofferdiscountratetype == 2 || amc.giftofferdiscountratetype == 3))
                    continue;
                var appMCampCopy = amc.DeepCopy();
                if (amc.giftofferdiscountratetype == 2)
                {
                    appMCampCopy.giftofferdiscountratetype = 0;
                    // BonusPrograms and DepositPrograms are static and only filled here.
                    // They must be assigned before the first update response is processed, and
                    // a campaign of a wallet seen again replaces its earlier entry.
                    DepositPrograms.RemoveAll(p => p.id == amc.id && p.walletId == amc.walletId);
                    DepositPrograms.Add(appMCampCopy);
                }
                else
                {
                    BonusPrograms.RemoveAll(p => p.id == amc.id && p.walletId == amc.walletId);
                    BonusPrograms.Add(appMCampCopy);
                }
                // A second DeepCopy goes into the result and keeps type 2 or 3, while only the
                // copy stored in DepositPrograms has its type set to 0.
                appMNew.Add(amc.DeepCopy());
            }
            if (appMNew.Count == 0)
                return null;
            loyaltyResultNew.applicableMarketingCampaigns = appMNew.ToArray();
            return loyaltyResultNew;
        }
        /// <summary>
        /// Makes sure a token is cached, then picks a source by order state. With no payments or a
        /// zero sum it sends a minimal update with only plain product lines and the order type, and
        /// returns the processed reply without caching it; failures there propagate. Otherwise it
        /// returns the reply cached by UpdateOrder, or null when none is stored, and turns any read
        /// or parse failure into a PluginException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UpdateResponse GetPayments(IOrder order)
        {
            //проинициализируем cachedAccessToken
            GetAccessToken();
            //если такой случай того что мы не чего не списываем
            if (order.Payments.Count == 0 || order.Sum == 0)
            {
                var request = new UpdateRequest();
                request.request.authData = new UpdateRequest.RequestObject.AuthData { credential = TempData.Read(order.Id.ToString()) };

                var orderItems = (from item in order.Items.OfType<IOrderProductItem>()
                                  select new OrderItem()
                                  {
                                      id = item.Product.Id,
                                      name = item.Name,
                                      amount = (int)item.Amount,
                                      price = item.RealSum
                                  }).ToArray();

                request.request.order = new UpdateRequest.RequestObject.RequestOrder()
                {
                    items = orderItems,
                    orderTypeId = OrderIikoCardTypeGuid
                };

                var responseText = PostRequest(UpdateUrl, request);
                var SerializerUpdate = new DataContractJsonSerializer(typeof(iikoCard.UpdateResponse), new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });

                return ProcessUpdateResponse((iikoCard.UpdateResponse)SerializerUpdate.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(responseText))));
            }
            else
            {
                try
                {
                    string jsonUpdateResponse = TempData.Read(UpdateResponseKey + order.Id);
                    if (jsonUpdateResponse == null)
                        return null;
                    var updateResponse = jsonUpdateResponse.ParseJson<UpdateResponse>();

                    return updateResponse;
                }
                catch
                {
                    throw new PluginException("Я кря)))", "Попробуйте создать заказ из рабочей станции и повторить попытку");
                }
            }
        }
        public iikoCard()
        {
        }
    }
}
