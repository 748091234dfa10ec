/*
 * Sends an order's loyalty requests to the HTTP service at Plugin.LoyaltySystemAddress and reads
 * the JSON replies into the data contract classes below. Each public method builds the order's
 * address with Url, sends through a RequestWebClient, and parses the reply with ParseJson. CheckIn
 * posts a code and waiter pin, and UncheckIn sends DELETE to the same checkin address. GetLoyalty
 * and GetPaymentLimits use GET. Only the POST path retries and turns a second failure into null;
 * GET and DELETE failures reach the caller as WebException.
 */
using System;
using System.Collections.Generic;

using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.Data.Cooking;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Payments;
using System.Security.Cryptography;

namespace SmartOrderPlugin
{   
    public class CustomLoyalty
    {
        /// <summary>
        /// WebClient subclass that adjusts every request it creates before it is sent.
        /// </summary>
        private class RequestWebClient : WebClient
        {
            bool useUTF8;
            public RequestWebClient(bool useUTF8 = false)
            {
                this.useUTF8 = useUTF8;
                // The UTF-8 setting covers both the uploaded body and the decoded reply. Only
                // PostRequest passes true, so GET and DELETE keep WebClient's default encoding.
                if (useUTF8) Encoding = System.Text.Encoding.UTF8;
            }

            protected override WebRequest GetWebRequest(System.Uri address)
            {
                var request = base.GetWebRequest(address);
                if (request.Method == "POST")
                {
                    request.ContentType = "application/json";
                }
                // A timed-out request raises WebException, which PostRequest catches to retry.
                request.Timeout = 10000; // 10000 миллисекунд, или 10 секунд

                return request;
            }
        }

        /// <summary>
        /// With EmitDefaultValue false, null properties are left out of the JSON, so UncheckIn's
        /// body holds only WaiterPin.
        /// </summary>
        [Serializable]
        [DataContract]
        public class CheckinRequest
        {
            [DataMember(EmitDefaultValue = false)]
            public string Value { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string WaiterPin { get; set; }
        }

        [Serializable]
        [DataContract]
        public class LoyaltyResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public List<string> ProductSKUs { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<ClientWallet> UserWallets { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string WaiterMessage { get; set; }
        }

        [Serializable]
        [DataContract]
        public class ClientWallet
        {
            [DataMember(EmitDefaultValue = false)]
            public Guid Id { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string Name { get; set; }

            /// <summary>
            /// A zero balance is omitted when serialized, and a missing member reads back as 0.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public decimal Balance { get; set; }
        }

        [Serializable]
        [DataContract]
        public class PaymentLimitsResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public decimal BonusSum { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public decimal DepositSum { get; set; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetRequest(object url)
        {
            // The client is disposed once the reply string has been read; the url argument is used
            // through ToString.
            using (var client = new RequestWebClient())
                return client.DownloadString(url.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DeleteRequest(object url, object request)
        {
            using (var client = new RequestWebClient())
                return client.UploadString(url.ToString(), "DELETE", OrderSyncCore.OrderDataExchange.JsonSerializeObject(request));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string PostRequest(Guid orderId, object url, object request, bool firstTry = true)
        {
            try
            {
                using (var client = new RequestWebClient(true))
                    return client.UploadString(url.ToString(), "POST", OrderSyncCore.OrderDataExchange.JsonSerializeObject(request));
            }
            catch (WebException e)
            {
                // One more try; a second failure gives null.
                Plugin.Log("CustomLoyalty order " + orderId + ": " + e.Message);
                // The first failure logs and calls again with firstTry false, and a second failure
                // logs and returns null. That gives at most two attempts and two log lines. Errors
                // other than WebException are not caught.
                return firstTry ? PostRequest(orderId, url, request, false) : null;
            }
        }

        /// <summary>The service's address for what an order asks (checkin, loyalty, limits).</summary>
        private static string Url(Guid orderId, string what) => Plugin.LoyaltySystemAddress + "/orders/" + orderId + "/" + what;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LoyaltyResponse CheckIn(Guid orderId, string code, string pin)
        {
            // The null-conditional skips parsing when both POST attempts failed, so callers must
            // handle a null LoyaltyResponse.
            return PostRequest(orderId, Url(orderId, "checkin"), new CheckinRequest { Value = code, WaiterPin = pin })?.ParseJson<LoyaltyResponse>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LoyaltyResponse UncheckIn(Guid orderId, string pin)
        {
            // Same checkin address as CheckIn but sent as DELETE, with no retry, and the reply is
            // parsed without a null check.
            return DeleteRequest(Url(orderId, "checkin"), new CheckinRequest { WaiterPin = pin }).ParseJson<LoyaltyResponse>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LoyaltyResponse GetLoyalty(Guid orderId)
        {
            return GetRequest(Url(orderId, "loyalty")).ParseJson<LoyaltyResponse>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PaymentLimitsResponse GetPaymentLimits(Guid orderId)
        {
            // For example, an order with id X is queried at LoyaltySystemAddress +
            // "/orders/X/limits".
            return GetRequest(Url(orderId, "limits")).ParseJson<PaymentLimitsResponse>();
        }
    }
}
