namespace SmartOrderPlugin
{
    /// <summary>
    /// The kind of request a response answers; numbers follow Methods.
    /// </summary>
    public enum ClientRequestType
    {
        GetOrder = 10,
    }
}
