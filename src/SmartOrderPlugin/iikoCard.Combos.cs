/*
 * Declares the serializable data contracts that describe loyalty combo offers inside an update
 * response. They cover combo specifications with their groups and products, combos available for
 * the order, free product entries, manual conditions, combo categories and the fields of a
 * campaign info record. The classes only hold data: each property reads or writes its backing
 * field, and nesting links them, so a specification owns an array of groups and each group owns an
 * array of products. Every DataMember sets EmitDefaultValue to false, so null, Guid.Empty, a zero
 * decimal, false and the first enum value are left out when written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
	public partial class iikoCard
	{
		public sealed partial class UpdateResponse
		{
			public partial class LoyaltyResult
			{
				public partial class LoyaltyProgramResult
				{
					public partial class FreeProductsGroup
					{
						/// <summary>
						/// Entry of a free products group: a product code plus the sizes it may
						/// come in. It is a separate type from the ComboProduct nested in
						/// ComboGroup, which carries a single size.
						/// </summary>
						[Serializable]
						[DataContract]
						public class ComboProduct
						{
							/// <summary>
							/// With the Serializable attribute, binary serialization stores private
							/// fields by name, so renaming a backing field affects that form. The
							/// data contract uses the property names instead.
							/// </summary>
							private string codeValue;

							private string[] sizeList;

							/// <summary>
							/// DataMember sets no Name, so the property name is the wire name. A
							/// null code is omitted on write and stays null when read back.
							/// </summary>
							[DataMember(EmitDefaultValue = false)]
							public string code
							{
								// NoInlining stops the JIT from inlining this accessor, and every
								// accessor in the file carries the same attribute.
								[MethodImpl(MethodImplOptions.NoInlining)]
								get
								{
									return this.codeValue;
								}
								[MethodImpl(MethodImplOptions.NoInlining)]
								set
								{
									this.codeValue = value;
								}
							}

							/// <summary>
							/// A null array is omitted. An empty array is not the default value, so
							/// it is written as an empty list.
							/// </summary>
							[DataMember(EmitDefaultValue = false)]
							public string[] sizes
							{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get
								{
									return this.sizeList;
								}
								[MethodImpl(MethodImplOptions.NoInlining)]
								set
								{
									this.sizeList = value;
								}
							}
						}
					}

					/// <summary>
					/// Rule for one combo. It names the source action and an optional category,
					/// sets how the price changes, and lists the groups the combo's items are
					/// chosen from.
					/// </summary>
					[Serializable]
					[DataContract]
					public class ComboSpecification
					{
						/// <summary>
						/// Guid.Empty is the default for Guid, so a specification whose action id
						/// is Guid.Empty is written without this member.
						/// </summary>
						private Guid sourceActionIdValue;

						private Guid? categoryIdValue;

						private string nameValue;

						private iikoCard.UpdateResponse.LoyaltyResult.LoyaltyProgramResult.ComboSpecification.PriceModificationType priceModificationTypeValue;

						private decimal priceModificationValue;

						private iikoCard.UpdateResponse.LoyaltyResult.LoyaltyProgramResult.ComboSpecification.ComboGroup[] groupList;

						[DataMember(EmitDefaultValue = false)]
						public Guid sourceActionId
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.sourceActionIdValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.sourceActionIdValue = value;
							}
						}

						/// <summary>
						/// Only null counts as the default here. A nullable holding Guid.Empty is
						/// not null, so it is still written.
						/// </summary>
						[DataMember(EmitDefaultValue = false)]
						public Guid? categoryId
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.categoryIdValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.categoryIdValue = value;
							}
						}

						[DataMember(EmitDefaultValue = false)]
						public string name
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.nameValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.nameValue = value;
							}
						}

						/// <summary>
						/// FixedPrice is the enum's zero value. A specification with FixedPrice is
						/// therefore written without this member and reads back as FixedPrice when
						/// the member is absent.
						/// </summary>
						[DataMember(EmitDefaultValue = false)]
						public iikoCard.UpdateResponse.LoyaltyResult.LoyaltyProgramResult.ComboSpecification.PriceModificationType priceModificationType
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.priceModificationTypeValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.priceModificationTypeValue = value;
							}
						}

						/// <summary>
						/// A zero amount is dropped on write and comes back as 0 when read, so a
						/// missing member and an explicit zero cannot be told apart.
						/// </summary>
						[DataMember(EmitDefaultValue = false)]
						public decimal priceModification
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.priceModificationValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.priceModificationValue = value;
							}
						}

						[DataMember(EmitDefaultValue = false)]
						public iikoCard.UpdateResponse.LoyaltyResult.LoyaltyProgramResult.ComboSpecification.ComboGroup[] groups
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.groupList;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.groupList = value;
							}
						}

						/// <summary>
						/// The values get the implicit numbers 0 to 4 in declaration order.
						/// Inserting or reordering entries shifts those numbers and changes which
						/// value is treated as the default.
						/// </summary>
						public enum PriceModificationType
						{
							FixedPrice,
							FixedItemPrice,
							DiscountCheapestItem,
							DiscountMostExpensiveCombo,
							DiscountAllItems
						}

						/// <summary>
						/// One slot of a combo, identified by id and name, holding the products
						/// that may fill it.
						/// </summary>
						[Serializable]
						[DataContract]
						public class ComboGroup
						{
							private Guid idValue;

							private string nameValue;

							private iikoCard.UpdateResponse.LoyaltyResult.LoyaltyProgramResult.ComboSpecification.ComboGroup.ComboProduct[] productList;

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

							[DataMember(EmitDefaultValue = false)]
							public string name
							{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get
								{
									return this.nameValue;
								}
								[MethodImpl(MethodImplOptions.NoInlining)]
								set
								{
									this.nameValue = value;
								}
							}

							[DataMember(EmitDefaultValue = false)]
							public iikoCard.UpdateResponse.LoyaltyResult.LoyaltyProgramResult.ComboSpecification.ComboGroup.ComboProduct[] products
							{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get
								{
									return this.productList;
								}
								[MethodImpl(MethodImplOptions.NoInlining)]
								set
								{
									this.productList = value;
								}
							}

							/// <summary>
							/// Product allowed in a group slot: one code in one size, modifier
							/// codes it may not carry, and its own price change amount.
							/// </summary>
							[Serializable]
							[DataContract]
							public class ComboProduct
							{
								private string codeValue;

								private string sizeValue;

								private string[] forbiddenCodesValue;

								private decimal priceModificationAmountValue;

								[DataMember(EmitDefaultValue = false)]
								public string code
								{
									[MethodImpl(MethodImplOptions.NoInlining)]
									get
									{
										return this.codeValue;
									}
									[MethodImpl(MethodImplOptions.NoInlining)]
									set
									{
										this.codeValue = value;
									}
								}

								[DataMember(EmitDefaultValue = false)]
								public string size
								{
									[MethodImpl(MethodImplOptions.NoInlining)]
									get
									{
										return this.sizeValue;
									}
									[MethodImpl(MethodImplOptions.NoInlining)]
									set
									{
										this.sizeValue = value;
									}
								}

								/// <summary>
								/// A null array is omitted. Codes are kept as given, with no check
								/// for duplicates.
								/// </summary>
								[DataMember(EmitDefaultValue = false)]
								public string[] forbiddenModifiersCodes
								{
									[MethodImpl(MethodImplOptions.NoInlining)]
									get
									{
										return this.forbiddenCodesValue;
									}
									[MethodImpl(MethodImplOptions.NoInlining)]
									set
									{
										this.forbiddenCodesValue = value;
									}
								}

								/// <summary>
								/// As with priceModification on the specification, zero is omitted
								/// on write and reads back as 0.
								/// </summary>
								[DataMember(EmitDefaultValue = false)]
								public decimal priceModificationAmount
								{
									[MethodImpl(MethodImplOptions.NoInlining)]
									get
									{
										return this.priceModificationAmountValue;
									}
									[MethodImpl(MethodImplOptions.NoInlining)]
									set
									{
										this.priceModificationAmountValue = value;
									}
								}
							}
						}
					}

					/// <summary>
					/// Links a combo specification to items of the order.
					/// </summary>
					[Serializable]
					[DataContract]
					public class AvailableCombo
					{
						private Guid specificationIdValue;

						/// <summary>
						/// Keys are Guids, so each appears at most once. Values are nullable, and
						/// an entry whose value is null stays in the dictionary because
						/// EmitDefaultValue applies to the member as a whole, not to its entries.
						/// </summary>
						private Dictionary<Guid, Guid?> orderItemIdsValue;

						[DataMember(EmitDefaultValue = false)]
						public Guid specificationId
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.specificationIdValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.specificationIdValue = value;
							}
						}

						/// <summary>
						/// Only a null dictionary is dropped on write. An empty one is written.
						/// </summary>
						[DataMember(EmitDefaultValue = false)]
						public Dictionary<Guid, Guid?> orderItemIds
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.orderItemIdsValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.orderItemIdsValue = value;
							}
						}
					}

					/// <summary>
					/// Condition identified by id and name, carrying a flag that tells whether it
					/// is activated.
					/// </summary>
					[Serializable]
					[DataContract]
					public class ManualCondition
					{
						private Guid idValue;

						private string nameValue;

						private bool isActivatedValue;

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

						[DataMember(EmitDefaultValue = false)]
						public string name
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.nameValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.nameValue = value;
							}
						}

						/// <summary>
						/// False is the default, so an inactive condition is written without this
						/// member and reads back as false.
						/// </summary>
						[DataMember(EmitDefaultValue = false)]
						public bool isActivated
						{
							[MethodImpl(MethodImplOptions.NoInlining)]
							get
							{
								return this.isActivatedValue;
							}
							[MethodImpl(MethodImplOptions.NoInlining)]
							set
							{
								this.isActivatedValue = value;
							}
						}
					}
				}

				/// <summary>
				/// Declared under LoyaltyResult, not LoyaltyProgramResult, so its full type name
				/// differs from the combo types above. It carries only an id and a name.
				/// </summary>
				[Serializable]
				[DataContract]
				public class ComboCategory
				{
					private Guid idValue;

					private string nameValue;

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

					[DataMember(EmitDefaultValue = false)]
					public string name
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.nameValue;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.nameValue = value;
						}
					}
				}
			}

			[Serializable]
			[DataContract]
			public sealed partial class ApplicableMarketingCampaignInfo
			{
				/// <summary>
				/// None of these fields carries a DataMember attribute, so the data contract
				/// serializer does not write them under their own names.
				/// </summary>
				private Guid campaignIdValue;

				private Guid loyaltyProgramIdValue;

				private string campaignNameValue;

				private iikoCard.UpdateResponse.ApplicableMarketingCampaignInfo.ProgramType programTypeValue;

				private iikoCard.UpdateResponse.ApplicableMarketingCampaignInfo.PaymentLimit paymentLimitValue;

				private iikoCard.UpdateResponse.ApplicableMarketingCampaignInfo.Refill refillValue;

				/// <summary>
				/// Plain int with a default of 0 on a new instance.
				/// </summary>
				private int ordinalValue;
			}
		}
	}
}
