// Stand-in for the host's plug-in API, written only from the calls the plug-in makes (not the real product).
using System;
using System.Collections.Generic;
using System.IO;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Data.Assortment
{
    /// <summary>Numbered like the plug-in's own ProductType2, which the plug-in casts it to.</summary>
    public enum ProductType { DISH = 0, GOODS = 1, MODIFIER = 2, SERVICE = 3 }
    public enum LowBalanceStopMode { None, Stop }
    public enum CommandTypeBinding { Host, Plugin }

    /// <summary>What a product group holds: products and groups.</summary>
    public partial interface IProductNode
    {
        Guid Id { get; }
        string Name { get; }
        int SortIndex { get; }
    }

    public partial interface IProductGroup : IProductNode
    {
        string DisplayName { get; }
        string Code { get; }
        IProductGroup Parent { get; }
        IProductGroup RootGroup { get; }
        IReadOnlyList<IProductNode> Children { get; }
        ICollection<IRestaurantSection> ExcludedSections { get; }
        IPicture Image { get; }
        IReadOnlyList<IImage> Images { get; }
    }

    public partial interface IProduct : IProductNode
    {
        string DisplayName { get; }
        IProductGroup ParentGroup { get; }
        ProductType ProductType { get; }
        OrderItemType OrderItemType { get; }
        decimal DefaultPrice { get; }
        IReadOnlyList<IProductPrice> Prices { get; }
        bool IsHidden { get; }
        bool IsDeleted { get; }
        bool DoNotPrintInCooking { get; }
        string MeasureUnit { get; }
        IAccountingCategory AccountingCategory { get; }
        IProductCategory Category { get; }
        int SortIndexInMenu { get; }
        int SortIndexInCategory { get; }
        decimal DefaultIncrement { get; }
        decimal DefaultGramsAmount { get; }
        decimal GramsAmountIncrement { get; }
        bool LimitClientGramsAmount { get; }
        decimal ClientGramsAmountLimit { get; }
        decimal IncrementStep { get; }
        bool CountInCompoundPortions { get; }
        LowBalanceStopMode StopModeInLowBalance { get; }
        ICollection<IRestaurantSection> ExcludedSections { get; }
        IPicture Image { get; }
        IReadOnlyList<IImage> Images { get; }
        IUser User { get; }
    }

    /// <summary>A picture held by the host; Image is its encoded bytes, or null.</summary>
    public partial interface IPicture { Stream Image { get; } }

    /// <summary>An image kept on the host's server.</summary>
    public partial interface IImage
    {
        Guid Id { get; }
        byte[] Bytes { get; }
        string Url { get; }
        string GetUrl();
    }

    public partial interface IProductPrice
    {
        Guid Id { get; }
        Guid PriceCategoryId { get; }
        decimal Price { get; }
    }

    public partial interface IPriceCategory
    {
        Guid Id { get; }
        string Name { get; }
        bool IsDeleted { get; }
    }

    public partial interface IAccountingCategory
    {
        Guid Id { get; }
        string Name { get; }
        IAccountingCategoryGroup Group { get; }
    }

    public partial interface IAccountingCategoryGroup
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface IProductCategory
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface IProductScale
    {
        Guid Id { get; }
        string Name { get; }
        IProduct Product { get; }
        IReadOnlyList<IProductSize> Sizes { get; }
    }

    public partial interface IProductSize
    {
        Guid Id { get; }
        string Name { get; }
        bool IsDefault { get; }
        decimal Multiplier { get; }
        string PortionCode { get; }
        string PortionName { get; }
        decimal Price { get; }
    }

    public partial interface ICompoundItemTemplate
    {
        Guid Id { get; }
        string Name { get; }
        int SortIndex { get; }
        IProductCategory Category { get; }
        IReadOnlyList<ICompoundComponentsGroup> MandatoryComponentsGroups { get; }
        IReadOnlyList<ICompoundComponentsGroup> OptionalComponentsGroups { get; }
    }

    public partial interface ICompoundComponentsGroup
    {
        bool IsMandatory { get; }
        IReadOnlyList<ICompoundComponent> Components { get; }
    }

    public partial interface ICompoundComponent
    {
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
        IProduct ModifierProduct { get; }
        decimal DefaultAmount { get; }
        decimal AmountIncrement { get; }
        int DefaultAmountIncrementsCount { get; }
        bool LimitAmount { get; }
        decimal AmountLimit { get; }
        decimal Amount { get; }
        int AmountIncrementsCount { get; }
    }

    public partial interface IQuickMenu
    {
        string Name { get; }
        IReadOnlyList<IQuickMenuPage> Pages { get; }
    }

    public partial interface IQuickMenuPage
    {
        string Name { get; }
        string Caption { get; }
        int SortIndex { get; }
        bool IsDefaultFiller { get; }
        bool IsDefaultSelfServiceFiller { get; }
        IReadOnlyList<IQuickMenuItem> Children { get; }
    }

    public partial interface IQuickMenuItem
    {
        string Caption { get; }
        int SortIndex { get; }
        bool IsEditable { get; }
        bool IsDefaultFiller { get; }
        IReadOnlyList<IQuickMenuCommandSet> Commands { get; }
    }

    public partial interface IQuickMenuCommandSet { IReadOnlyList<IQuickMenuCommand> Commands { get; } }
    public partial interface IQuickMenuCommand { CommandTypeBinding CommandType { get; } }

    public partial interface IQuickMenuProductItem : IQuickMenuItem
    {
        IProduct Product { get; }
        IProductScale ProductScale { get; }
    }

    public partial interface IQuickMenuGroupItem : IQuickMenuItem
    {
        IProductGroup ProductGroup { get; }
    }

    public partial interface IStopList { IStopListContent Type { get; } }

    public partial interface IStopListContent
    {
        IReadOnlyList<IProduct> Nomenclature { get; }
        IReadOnlyDictionary<IProductGroup, IReadOnlyList<IProduct>> Groups { get; }
    }
}
