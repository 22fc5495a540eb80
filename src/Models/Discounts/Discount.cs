namespace Weltetor.Wildcat.MongoDb.Models.Discounts;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Discount", Version = "1.1")]
public partial class Discount : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Discount"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="tenantId">.</param>
    /// <param name="name">.</param>
    /// <param name="code">.</param>
    /// <param name="allowMultipleUses">.</param>
    /// <param name="type"><see cref="DiscountTypes"/>.</param>
    /// <param name="orderFormats"><see cref="OrderFormats"/>.</param>
    /// <param name="validPeriod">.</param>
    /// <param name="validDayOfWeek"><see cref="DayOfWeekTypes"/>.</param>
    /// <param name="validTimePeriod">.</param>
    /// <param name="allValue">.</param>
    /// <param name="availabilities"><see cref="DiscountAvailabilities"/>.</param>
    /// <param name="products">.</param>
    /// <param name="productGroups">.</param>
    /// <param name="outlets">.</param>
    /// <param name="customers">.</param>
    /// <param name="deleted">.</param>
    [JsonConstructor]
    public Discount(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        string code,
        bool allowMultipleUses,
        DiscountTypes type,
        OrderFormats orderFormats,
        TPeriod validPeriod,
        DayOfWeekTypes validDayOfWeek,
        TTimePeriod validTimePeriod,
        decimal? allValue,
        DiscountAvailabilities availabilities,
        IReadOnlyCollection<DiscountProduct> products,
        IReadOnlyCollection<DiscountProductGroup> productGroups,
        IReadOnlyCollection<Guid> outlets,
        IReadOnlyCollection<DiscountCustomer> customers,
        DateTime? deleted)
    {
        // Collections are stored as given and may be null. allValue is nullable and stored without
        // range checks, so consumers must handle null and out-of-range amounts.
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.Name = name;
        this.Code = code;
        this.AllowMultipleUses = allowMultipleUses;
        this.Type = type;
        this.OrderFormats = orderFormats;
        this.ValidPeriod = validPeriod;
        this.ValidDayOfWeek = validDayOfWeek;
        this.ValidTimePeriod = validTimePeriod;
        this.AllValue = allValue;
        this.Availabilities = availabilities;
        // Products, product groups, outlets and customers keep the caller's references. A null
        // from storage stays null here, unlike Customer, which replaces null with empty lists.
        this.Products = products;
        this.ProductGroups = productGroups;
        this.Outlets = outlets;
        this.Customers = customers;
        this.Deleted = deleted;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }
}
