/*
 * Enumerates client statuses; None is zero, the default for an unset field.
 */
namespace SmartOrderPlugin
{
    public enum ClientStatus
    {
        None,
        App,
        Como,
        /// <summary>
        /// Explicit 3 equals the implicit value after Como.
        /// </summary>
        New = 3,
    }
}
