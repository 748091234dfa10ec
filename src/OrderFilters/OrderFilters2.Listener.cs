namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using static OrderSyncCore.OrderDataExchange;

    internal partial class OrderFilters2
    {
        /// <summary>
        /// One connection of Plugin's listener: a browser's GET gets the info page, a POST's body or a bare
        /// request XML goes to ProcessMsg, whose zipped Response.xml is the answer.
        /// </summary>
        internal void Serve(NetworkStream stream)
        {
            var message = ReadMessage(stream);
            if (message.StartsWith("GET "))
            {
                WriteInfoPage(stream);
                return;
            }
            if (message.StartsWith("POST "))
            {
                WriteHttpHeader(stream);
                message = message.Substring(message.IndexOf("\r\n\r\n") + 4);
            }
            ProcessMsg(stream, message);
        }

        private static string ReadMessage(NetworkStream stream)
        {
            var received = new MemoryStream();
            var buffer = new byte[8192];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                received.Write(buffer, 0, count);
                var text = Encoding.UTF8.GetString(received.ToArray());
                if (IsComplete(text))
                    return text;
            }
            return Encoding.UTF8.GetString(received.ToArray());
        }

        private static bool IsComplete(string text)
        {
            var head = text.IndexOf("\r\n\r\n");
            if (text.StartsWith("GET "))
                return head >= 0;
            if (text.StartsWith("POST "))
            {
                var length = Regex.Match(text.Substring(0, Math.Max(head, 0)), @"Content-Length:\s*(\d+)", RegexOptions.IgnoreCase);
                return head >= 0 && (!length.Success || Encoding.UTF8.GetByteCount(text.Substring(head + 4)) >= int.Parse(length.Groups[1].Value));
            }
            try
            {
                new XmlDocument { XmlResolver = null }.LoadXml(text);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        internal static ClientResponse Reply(object payload) => new ClientResponse { json = JsonSerializeObject(payload) };

        internal static ClientResponse Error(int code) => new ClientResponse
        {
            ErrorCode = code,
            Text = Plugin.culture.TwoLetterISOLanguageName == "ru" ? ErrorByCodeRu(code) : ErrorByCodeEn(code)
        };

        /// <summary>
        /// Runs a handler on the request's JSON (RequestJSON's short keys; an empty request reads as no values):
        /// malformed JSON, or a failure the handler does not answer itself, is error 51.
        /// </summary>
        internal static ClientResponse Answer(ClientRequest rqst, Func<RequestJSON, ClientResponse> handle)
        {
            try
            {
                return handle(JsonDeserializeObject<RequestJSON>(string.IsNullOrEmpty(rqst.request) ? "{}" : rqst.request));
            }
            catch (Exception e)
            {
                Plugin.Log(rqst.command + " Error: " + e.Message + "\n" + e.StackTrace);
                return Error(51);
            }
        }
    }
}
