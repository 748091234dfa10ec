/*
 * Holds a reserve with its next renewal time, an id, an optional previous time and an optional
 * order Guid.
 */
#pragma warning disable 618

namespace SmartOrderPlugin
{
    #region usings

    using System;
    using Resto.Front.Api.Data.Brd;
    
    #endregion

    public class RsrvRenewTime
    {
        public IReserve Reserve { get; set; }
        public DateTime NextRenewTime { get; set; }
        public Guid Id { get; set; }
        public DateTime? OldTime { get; set; }
        public Guid? Order { get; set; }
    }
}
