/*
 * Fetches a ConnectedData over HTTP: requestAPI downloads the text at
 * ClientSettings.BillingServiceUri, decoded as UTF-8, and deserializes it with Newtonsoft.Json.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace SmartPlugin.Utils
{
    public static class dataGetter
    {
        public static ConnectedData requestAPI()
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // Nothing here catches failures, so a failed download or unparsable JSON throws to
                // the caller, while the using block still disposes the WebClient.
                return JsonConvert.DeserializeObject<ConnectedData>(client.DownloadString(ClientSettings.BillingServiceUri));
            }
        }
    }
}
