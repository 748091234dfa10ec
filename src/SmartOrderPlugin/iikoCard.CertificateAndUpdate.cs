/*
 * Defines the serializable data shapes for two exchanges: a certificate-information lookup
 * (request and response) and an order update (request and response). Each class is a property bag
 * for DataContractSerializer. Most properties are thin accessors over a private backing field. The
 * update request is built by composition: UpdateRequest holds a RequestObject, which carries an
 * AuthData and a RequestOrder. Every data member sets EmitDefaultValue = false, so nulls, zeros,
 * false, Guid.Empty, DateTime.MinValue and each enum's first value are omitted from serialized
 * output.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System.ServiceModel;
using System.Xml.Serialization;

namespace SmartOrderPlugin
{
	public partial class iikoCard
	{
		public partial class GetCertificateInfoRequest
		{
			/// <summary>
			/// When [DataContract] is present, DataContractSerializer serializes only members
			/// marked [DataMember]. The [Serializable] attribute does not add the private backing
			/// fields to that contract.
			/// </summary>
			[Serializable]
			[DataContract]
			public sealed class Request
			{
				/// <summary>
				/// The serialized member name is taken from the property name, so "number" is
				/// written exactly as spelled. Renaming the property changes the wire format.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public string number
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.numberValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.numberValue = value;
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public Request()
				{
				}

				private string numberValue;

				/// <summary>
				/// A Guid.Empty orderId is not emitted at all, so the receiver sees this member as
				/// absent rather than as an all-zero id.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public Guid orderId { get; set; }

				[DataMember(EmitDefaultValue = false)]
				public string phoneNumber { get; set; }
			}
		}

		/// <summary>
		/// Response counterpart to the certificate lookup. On deserialization, any member missing
		/// from the input stays at its CLR default.
		/// </summary>
		[Serializable]
		[DataContract]
		public class GetCertificateInfoResponse
		{
			[DataMember(EmitDefaultValue = false)]
			public UserData userData
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.userDataValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.userDataValue = value;
				}
			}

			[DataMember(EmitDefaultValue = false)]
			public string cardData
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.cardDataValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.cardDataValue = value;
				}
			}

			/// <summary>
			/// Because defaults are not emitted, a balance of 0 is dropped on serialization. After
			/// a round trip, a missing balance and a zero balance both read back as 0m.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public decimal balance
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.balanceValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.balanceValue = value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public GetCertificateInfoResponse()
			{
			}

			private UserData userDataValue;

			private string cardDataValue;

			private decimal balanceValue;
		}

		/// <summary>
		/// Outer envelope for an order update. What it serializes is the request member, which is
		/// typed as RequestObject rather than the nested Request class.
		/// </summary>
		[Serializable]
		[DataContract]
		public class UpdateRequest
		{
			/// <summary>
			/// Richer request shape that combines order, delivery, coupons, campaigns and cheque or
			/// discount modes. Its members follow the same omit-when-default rule as the rest of
			/// the file.
			/// </summary>
			[Serializable]
			[DataContract]
			public sealed class Request
			{
				[Serializable]
				[DataContract]
				public sealed class Delivery
				{
					[DataMember(EmitDefaultValue = false)]
					public Guid id
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.idValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.idValue = value;
						}
					}

					/// <summary>
					/// Despite its name, dateString is a DateTime backed by dateValue. A value left
					/// at DateTime.MinValue is omitted from the output.
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public DateTime dateString
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.dateValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.dateValue = value;
						}
					}

					/// <summary>
					/// DeliveryType.Delivery is the enum's zero value and is therefore never
					/// emitted. Only Pickup appears in serialized output, and a reader that finds
					/// no type member gets Delivery.
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public UpdateRequest.Request.DeliveryType type
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.typeValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.typeValue = value;
						}
					}

					[DataMember(EmitDefaultValue = false)]
					public UpdateRequest.Request.Address address
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.addressValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.addressValue = value;
						}
					}

					[DataMember(EmitDefaultValue = false)]
					public string sourceKey
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.sourceKeyValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.sourceKeyValue = value;
						}
					}

					[DataMember(EmitDefaultValue = false)]
					public string marketingSource
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.marketingSourceValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.marketingSourceValue = value;
						}
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					public Delivery()
					{
					}

					private Guid idValue;

					private DateTime dateValue;

					private UpdateRequest.Request.DeliveryType typeValue;

					private UpdateRequest.Request.Address addressValue;

					private string sourceKeyValue;

					private string marketingSourceValue;
				}

				[Serializable]
				[DataContract]
				public sealed class Address
				{
					/// <summary>
					/// streetName is a Guid backed by streetIdValue, not a string. Guid.Empty is
					/// omitted.
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public Guid streetName
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.streetIdValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.streetIdValue = value;
						}
					}

					[DataMember(EmitDefaultValue = false)]
					public string cityName
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.cityValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.cityValue = value;
						}
					}

					/// <summary>
					/// region1 is the zero value of RegionName, so it is left out when serialized,
					/// just like an unset region.
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public UpdateRequest.Request.RegionName regionName
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.regionValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.regionValue = value;
						}
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					public Address()
					{
					}

					private Guid streetIdValue;

					private string cityValue;

					private UpdateRequest.Request.RegionName regionValue;
				}

				/// <summary>
				/// These enums carry no [DataContract], so DataContractSerializer writes their
				/// members by name. Renaming a member therefore changes the serialized text, while
				/// reordering members changes which one is the omitted default.
				/// </summary>
				public enum DeliveryType
				{
					Delivery,
					Pickup
				}

				public enum RegionName
				{
					region1,
					region2
				}

				/// <summary>
				/// NoText is value 0, so choosing it produces the same output as leaving
				/// chequeGenerationMode unset.
				/// </summary>
				public enum ChequeGenerationMode
				{
					NoText,
					BillText,
					ChequeText,
					DeliveryText
				}

				[DataMember(EmitDefaultValue = false)]
				public order order
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.orderValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.orderValue = value;
					}
				}

				[DataMember(EmitDefaultValue = false)]
				public UpdateRequest.Request.Delivery delivery
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.deliveryValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.deliveryValue = value;
					}
				}

				/// <summary>
				/// Null arrays are omitted. An empty array is not the default value and is still
				/// written, as an empty collection.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public Guid[] paymentMarketingCampaigns
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.paymentCampaignsValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.paymentCampaignsValue = value;
					}
				}

				[DataMember(EmitDefaultValue = false)]
				public string[] coupons
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.couponsValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.couponsValue = value;
					}
				}

				[DataMember(EmitDefaultValue = false)]
				public Guid[] activatedManualConditions
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.activatedConditionsValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.activatedConditionsValue = value;
					}
				}

				[DataMember(EmitDefaultValue = false)]
				public UpdateRequest.Request.ChequeGenerationMode chequeGenerationMode
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.chequeModeValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.chequeModeValue = value;
					}
				}

				[DataMember(EmitDefaultValue = false)]
				public DiscountsMode discountsMode
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.discountsModeValue;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.discountsModeValue = value;
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public Request()
				{
				}

				private order orderValue;

				private UpdateRequest.Request.Delivery deliveryValue;

				private Guid[] paymentCampaignsValue;

				private string[] couponsValue;

				private Guid[] activatedConditionsValue;

				private UpdateRequest.Request.ChequeGenerationMode chequeModeValue;

				private DiscountsMode discountsModeValue;
			}

			/// <summary>
			/// Getter and setter pass straight through to requestValue. No null check is performed,
			/// so a caller can replace the envelope's body with null.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public UpdateRequest.RequestObject request
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.requestValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.requestValue = value;
				}
			}

			/// <summary>
			/// Pre-creating RequestObject lets a caller fill request.authData and request.order
			/// without a null check. DataContractSerializer does not run this constructor when
			/// deserializing, so a deserialized UpdateRequest has a non-null request only if the
			/// input contained one.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public UpdateRequest()
			{
				this.requestValue = new UpdateRequest.RequestObject();
			}

			private UpdateRequest.RequestObject requestValue;

			/// <summary>
			/// Body of the update envelope. It pairs the credential wrapper with the order payload,
			/// and both references start null.
			/// </summary>
			[Serializable]
			[DataContract]
			public sealed class RequestObject
			{
				[DataMember(EmitDefaultValue = false)]
				public AuthData authData { get; set; }

				[DataMember(EmitDefaultValue = false)]
				public RequestOrder order { get; set; }

				[Serializable]
				[DataContract]
				public sealed class AuthData
				{
					[DataMember(EmitDefaultValue = false)]
					public string credential { get; set; }
				}

				[Serializable]
				[DataContract]
				public sealed class RequestOrder
				{
					/// <summary>
					/// Because discount is nullable, only null is treated as the default and
					/// omitted. A discount of 0m is still written, which lets "no discount given"
					/// be distinguished from "zero discount".
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public decimal? discount { get; set; }

					[DataMember(EmitDefaultValue = false)]
					public OrderItem[] combos { get; set; }

					[DataMember(EmitDefaultValue = false)]
					public OrderItem[] items { get; set; }

					/// <summary>
					/// false is the default for bool, so preliminaryCalculated and income appear in
					/// the output only when true.
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public bool preliminaryCalculated { get; set; }

					[DataMember(EmitDefaultValue = false)]
					public string[] applicableMarketingCampaigns { get; set; }

					[DataMember(EmitDefaultValue = false)]
					public Guid orderTypeId { get; set; }

					/// <summary>
					/// orderSum is an int, so any fractional sum has to be rounded or truncated by
					/// the caller before assignment. A sum of 0 is not emitted.
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public int orderSum { get; set; }

					[DataMember(EmitDefaultValue = false)]
					public bool income { get; set; }
				}
			}
		}

		[Serializable]
		[DataContract]
		public sealed partial class UpdateResponse
		{
			/// <summary>
			/// Response to an update. userData and the campaign infos arrive as the serializer
			/// finds them, and each stays null when absent.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public UserData userData
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.userDataValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.userDataValue = value;
				}
			}

			[DataMember(EmitDefaultValue = false)]
			public UpdateResponse.LoyaltyResult loyaltyResult
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.loyaltyResultValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.loyaltyResultValue = value;
				}
			}

			/// <summary>
			/// loyatyResult is a separate member from loyaltyResult, with its own backing field
			/// fallbackLoyaltyResultValue and its own serialized name. A value received under one
			/// name is not visible through the other property, so reading only one of them can miss
			/// data sent under the other.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public UpdateResponse.LoyaltyResult loyatyResult
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.fallbackLoyaltyResultValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.fallbackLoyaltyResultValue = value;
				}
			}

			[DataMember(EmitDefaultValue = false)]
			public UpdateResponse.ApplicableMarketingCampaignInfo[] applicableMarketingCampaignInfos
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.campaignInfosValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.campaignInfosValue = value;
				}
			}

			[DataMember(EmitDefaultValue = false)]
			public string chequeFooter
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.chequeFooterValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.chequeFooterValue = value;
				}
			}

			/// <summary>
			/// hash is carried as an opaque string. This class neither computes nor checks it.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public string hash
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.hashValue;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.hashValue = value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public UpdateResponse()
			{
			}

			private UserData userDataValue;

			private UpdateResponse.LoyaltyResult loyaltyResultValue;

			private UpdateResponse.LoyaltyResult fallbackLoyaltyResultValue;

			private UpdateResponse.ApplicableMarketingCampaignInfo[] campaignInfosValue;

			private string chequeFooterValue;

			private string hashValue;
		}
	}
}
