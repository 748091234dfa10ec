/*
 * Plain data types that travel as serialized messages: an image record, plus a request and
 * response pair marked for data-contract serialization. Every member of the request and response
 * sets EmitDefaultValue to false, so zero, null and empty-Guid values are left out of the output
 * and come back as defaults when read.
 */
using System;

using System.Net.Http;
using System.Runtime.Serialization;

namespace SmartOrderPlugin {
public class ProdImage {
	public Guid		guid { get; set; }
	public string	key { get; set; }
	public string	hash { get; set; }
	public string	path { get; set; }
	public string	uri { get; set; }
	/// <summary>
	/// Id reads and writes the same value as guid, so setting either one changes both; Url does the
	/// same for uri.
	/// </summary>
	public Guid		Id { get { return guid; } set { guid = value; } }
	public string	Url { get { return uri; } set { uri = value; } }
	public long		Size { get; set; }
}

[DataContract, Serializable]
public class ClientRequest
{
	/// <summary>
	/// The DataMember Name, such as "i", is the key written to the output, so renaming the property
	/// keeps the serialized form, but changing Name alters what readers must match.
	/// </summary>
	[DataMember(Name = "i", EmitDefaultValue = false)] public int          Quantity { get; set; }
	[DataMember(Name = "l", EmitDefaultValue = false)] public Guid         RequestGuid { get; set; }
	[DataMember(Name = "w", EmitDefaultValue = false)] public string       ApiName { get; set; }

	[DataMember(Name = "d", EmitDefaultValue = false)] public string       Payload { get; set; }
	[DataMember(Name = "p", EmitDefaultValue = false)] public string       Token { get; set; }
	[DataMember(Name = "n", EmitDefaultValue = false)] public int          Page { get; set; }
	[DataMember(Name = "j", EmitDefaultValue = false)] public string       Locale { get; set; }
	/// <summary>
	/// With EmitDefaultValue false, a null Attachment is omitted rather than written as null.
	/// </summary>
	[DataMember(Name = "b", EmitDefaultValue = false, IsRequired = false )] public byte[]  Attachment { get; set; }
	[DataMember(Name = "t", EmitDefaultValue = false)] public int          Timeout { get; set; }

	/// <summary>
	/// The XML message's Request element: its "request" attribute (the argument) and its text (the command).
	/// </summary>
	[DataMember(EmitDefaultValue = false)] public string       request { get; set; }
	[DataMember(EmitDefaultValue = false)] public string       command { get; set; }
	/// <summary>
	/// Uses the same "err" key as ClientResponse.ErrorCode; a zero code is not written.
	/// </summary>
	[DataMember(Name = "err", EmitDefaultValue = false)] public int          ErrorCode { get; set; }
	[DataMember(EmitDefaultValue = false)] public int          Version { get; set; }
	[DataMember(EmitDefaultValue = false)] public ClientRequestType RequestType { get; set; }
	[DataMember(EmitDefaultValue = false)] public Guid         SchedulerItemUid { get; set; }
}

/// <summary>
/// Repeats the request's ErrorCode, Version, RequestType and SchedulerItemUid members under the
/// same names.
/// </summary>
[DataContract, Serializable]
public class ClientResponse
{
	[DataMember(EmitDefaultValue = false)] public int          id { get; set; }
	[DataMember(EmitDefaultValue = false)] public int          num { get; set; }
	[DataMember(Name = "txt", EmitDefaultValue = false)] public string       Text { get; set; }
	[DataMember(EmitDefaultValue = false)] public decimal      sum { get; set; }
	[DataMember(EmitDefaultValue = false)] public string     json { get; set; }
	[DataMember(Name = "err", EmitDefaultValue = false)] public int          ErrorCode { get; set; }
	[DataMember(EmitDefaultValue = false)] public int          Version { get; set; }
	[DataMember(EmitDefaultValue = false)] public ClientRequestType RequestType { get; set; }
	[DataMember(EmitDefaultValue = false)] public Guid         SchedulerItemUid { get; set; }
	[DataMember(EmitDefaultValue = false)] public ClientRequestResult ClientRequestResult { get; set; }
	/// <summary>
	/// Typed as object, so a data-contract serializer must know the runtime type it holds.
	/// </summary>
	[DataMember(EmitDefaultValue = false)] public object       Data { get; set; }
}

}
