using System;

namespace SmartOrderPlugin
{
    public class PluginException : Exception
    {
        /// <summary>
        /// The second text: what the user may do about the error.
        /// </summary>
        public string Details { get; }

        public PluginException(string message, string details) : base(message)
        {
            Details = details;
        }
    }
}
