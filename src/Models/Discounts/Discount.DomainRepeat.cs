/*
 * Rebuilds a Discount from JSON for the MongoDB collection Discount at version 1.0. It holds a
 * code, a type, order formats, a valid period, day of week and time period, an optional overall
 * value, availabilities, and collections of products, product groups, outlet ids and customers.
 * The constructor stores each of them as given.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.Models.Discounts;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Discounts;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "Discount", Version = "1.0")]
public partial class Discount : IArchiveModel
{
    /// <summary>
    /// validPeriod and validTimePeriod are nested objects that the serializer must construct first.
    /// allValue stays null when not supplied. The collections are typed read-only, which blocks
    /// adding through these properties but not changes made by whoever holds the underlying
    /// collection.
    /// </summary>
    [JsonConstructor]
    public Discount
    (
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
        DateTime? deleted
    )
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        Code = code;
        AllowMultipleUses = allowMultipleUses;
        Type = type;
        OrderFormats = orderFormats;
        ValidPeriod = validPeriod;
        ValidDayOfWeek = validDayOfWeek;
        ValidTimePeriod = validTimePeriod;
        AllValue = allValue;
        Availabilities = availabilities;
        Products = products;
        ProductGroups = productGroups;
        Outlets = outlets;
        Customers = customers;
        Deleted = deleted;
    }
}
