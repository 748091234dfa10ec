/*
 * Wraps the list of price categories for serialization; a null list is left out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class PriceCategoriesNotification
    {
        [DataMember(EmitDefaultValue = false)]
        public List<PriceCategory> PriceCategories { get; set; }
    }
}
