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
			/// DataContract serialization uses only members marked DataMember. The private field
			/// below carries no attribute and is not written by itself.
			/// </summary>
			[Serializable]
			[DataContract]
			public sealed class Request
			{
				/// <summary>
				/// The property name is the element name on the wire. Renaming it breaks matching
				/// with the other side.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public string number
				{
					// NoInlining keeps each accessor as its own method instead of letting the JIT
					// fold it into callers.
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return null;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public Request()
				{
				}

				private string numberValue;
			}
		}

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
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[DataMember(EmitDefaultValue = false)]
			public string cardData
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			/// <summary>
			/// A balance of exactly 0 is the decimal default, so it is omitted when serializing. On
			/// reading, a missing element and a zero balance look the same.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public decimal balance
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return default(decimal);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			/// <summary>
			/// DataContract deserialization does not run this constructor, so nothing placed here
			/// takes effect on deserialized instances.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public GetCertificateInfoResponse()
			{
			}

			private UserData userDataValue;

			private string cardDataValue;

			private decimal balanceValue;
		}

		/// <summary>
		/// The outer message wraps a single request member. The nested Request type holds the
		/// order, delivery, campaigns, coupons and modes.
		/// </summary>
		[Serializable]
		[DataContract]
		public class UpdateRequest
		{
			[Serializable]
			[DataContract]
			public sealed class Request
			{
				[Serializable]
				[DataContract]
				public sealed class Delivery
				{
					public Guid id
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return default(Guid);
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
						}
					}

					public DateTime dateString
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return default(DateTime);
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
						}
					}

					public UpdateRequest.Request.DeliveryType type
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return default(UpdateRequest.Request.DeliveryType);
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
						}
					}

					public UpdateRequest.Request.Address address
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return null;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
						}
					}

					public string sourceKey
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return null;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
						}
					}

					public string marketingSource
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return null;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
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
					/// A Guid.Empty street is treated as the default and not emitted.
					/// </summary>
					[DataMember(EmitDefaultValue = false)]
					public Guid streetName
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return default(Guid);
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
						}
					}

					[DataMember(EmitDefaultValue = false)]
					public string cityName
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return null;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
						}
					}

					[DataMember(EmitDefaultValue = false)]
					public UpdateRequest.Request.RegionName regionName
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return default(UpdateRequest.Request.RegionName);
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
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
				/// Delivery is member 0, so it is the value a new Delivery object reports for type
				/// until one is assigned.
				/// </summary>
				public enum DeliveryType
				{
					Delivery,
					Pickup
				}

				/// <summary>
				/// region1 is value 0. Where regionName is marked EmitDefaultValue false, region1
				/// is omitted from the output.
				/// </summary>
				public enum RegionName
				{
					region1,
					region2
				}

				/// <summary>
				/// Members take implicit values 0 to 3 in declaration order. Reordering them
				/// changes which mode counts as the unsent default.
				/// </summary>
				public enum ChequeGenerationMode
				{
					NoText,
					BillText,
					ChequeText,
					DeliveryText
				}

				/// <summary>
				/// With EmitDefaultValue false, a null order is left out of the serialized request
				/// rather than written as an empty element.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public order order
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return null;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}

				[DataMember(EmitDefaultValue = false)]
				public UpdateRequest.Request.Delivery delivery
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return null;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}

				/// <summary>
				/// A null array is omitted. An empty array is not the default, so it is still
				/// written as an empty element.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public Guid[] paymentMarketingCampaigns
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return null;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}

				/// <summary>
				/// Like the other arrays, null and empty are sent differently: null is dropped and
				/// an empty array is written.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public string[] coupons
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return null;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}

				/// <summary>
				/// The same null-versus-empty rule applies here as for the campaign and coupon
				/// arrays.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public Guid[] activatedManualConditions
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return null;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}

				/// <summary>
				/// The default is NoText, the first member (value 0); because default values are
				/// not emitted, choosing NoText sends no chequeGenerationMode element at all.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public UpdateRequest.Request.ChequeGenerationMode chequeGenerationMode
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return default(UpdateRequest.Request.ChequeGenerationMode);
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}

				/// <summary>
				/// The DiscountsMode value that equals 0 is never emitted, so the receiver sees its
				/// own default for it.
				/// </summary>
				[DataMember(EmitDefaultValue = false)]
				public DiscountsMode discountsMode
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return default(DiscountsMode);
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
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

			[DataMember(EmitDefaultValue = false)]
			public UpdateRequest.Request request
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public UpdateRequest()
			{
			}

			private UpdateRequest.Request requestValue;
		}

		[Serializable]
		[DataContract]
		public sealed partial class UpdateResponse
		{
			/// <summary>
			/// A null userData is dropped from the response. A reader cannot tell it apart from an
			/// absent element.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public UserData userData
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			/// <summary>
			/// Serialized under the property name, since no DataMember Name is given.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public UpdateResponse.LoyaltyResult loyaltyResult
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			/// <summary>
			/// This is a separate member from loyaltyResult. The property name, differing by one
			/// letter, is its wire name, so both names can appear in a message independently.
			/// Renaming either property changes the contract.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public UpdateResponse.LoyaltyResult loyatyResult
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[DataMember(EmitDefaultValue = false)]
			public UpdateResponse.ApplicableMarketingCampaignInfo[] applicableMarketingCampaignInfos
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			/// <summary>
			/// A null footer is omitted. An empty string is not null and is still written.
			/// </summary>
			[DataMember(EmitDefaultValue = false)]
			public string chequeFooter
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[DataMember(EmitDefaultValue = false)]
			public string hash
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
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
