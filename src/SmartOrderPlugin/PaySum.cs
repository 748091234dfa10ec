/*
 * Pairs a decimal sum with a front-end payment type.
 */
#pragma warning disable 618

namespace SmartOrderPlugin
{
    #region usings

    using System;
    using Resto.Front.Api.Data.Payments;
    
    #endregion

    public class PaySum
    {
        public decimal Sum { get; set; }
        public IPaymentType Type { get; set; }
    }
}
