namespace SmartOrderPlugin
{
    /// <summary>
    /// Cast by number from the host product's StopModeInLowBalance.
    /// </summary>
    public enum StopListMode
    {
    }
}
