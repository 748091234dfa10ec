/*
 * Data contract for one modifier entry: an id, a parent id serialized as "pid" and a count
 * serialized as "cnt".
 */
using System;
using System.Runtime.Serialization;
namespace SmartOrderPlugin
{
  [Serializable]
  [DataContract]
  public class ModList
  {
    [DataMember(EmitDefaultValue = false)]
    public Guid id { get; set; }

    [DataMember(Name = "pid", EmitDefaultValue = false)]
    public Guid ParentId { get; set; }

    /// <summary>
    /// Because EmitDefaultValue is false, a count of zero is left out of the serialized output.
    /// </summary>
    [DataMember(Name = "cnt", EmitDefaultValue = false)]
    public int Count { get; set; }
  }
}
