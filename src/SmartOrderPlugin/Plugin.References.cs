using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Delivery;

namespace SmartOrderPlugin
{
    public sealed partial class Plugin
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Task GetWaiters(bool all = true)
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetExtReference(bool sizes = false, bool techCards = false, bool removalTypes = false,
            bool discountTypes = false, bool other = false, bool priceCategories = false)
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRevisions()
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetExtDelivery()
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetABPins()
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ManageOptions()
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRemainingAmounts(bool update, Resto.Front.Api.Data.Common.EntityChangedEventArgs<IProduct> product = null, Guid groupId = default)
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetDeliverySystem(Resto.Front.Api.Data.Common.EntityChangedEventArgs<IDeliverySettings> settings)
        {
            throw new NotImplementedException("issue 3");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetBackupReferences()
        {
            throw new NotImplementedException("issue 3");
        }
    }
}
