/*
 * Response contract whose list of integers serializes under the short element name fisc, and is
 * omitted when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable()]
    [DataContract()]
    public class CloseOrderResponse
    {
        [DataMember(Name = "fisc", EmitDefaultValue = false)] public List<int> FiscalNumbers { get; set; }
    }
}
