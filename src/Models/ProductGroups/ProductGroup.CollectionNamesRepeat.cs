/*
 * A product group record for a MongoDB collection, tagged with its collection name and version
 * 1.0. It is rebuilt from JSON through its constructor, and GetAccountIds collects the distinct
 * account ids set on its outlet settings.
 */
using Weltetor.Wildcat.Domain.Abstractions.Consts;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = MongoDbCollectionNames.ProductGroup, Version = "1.0")]
public partial class ProductGroup : IArchiveModel
{
    /// <summary>
    /// Each argument is assigned unchanged, so any of the three collections may be null.
    /// GetAccountIds allows for that only on OutletSettings.
    /// </summary>
    [JsonConstructor]
public ProductGroup(Guid id, DateTime created, DateTime modified, Guid tenantId, string name, DateTime? deleted, ProductGroupTypes type, bool isSystemProductGroup, IReadOnlyCollection<ProductGroupTax> taxes, IReadOnlyCollection<ProductGroupOutletSettings> outletSettings, IReadOnlyCollection<ProductGroupTag> tags)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        Deleted = deleted;
        Type = type;
        IsSystemProductGroup = isSystemProductGroup;
        Taxes = taxes;
        OutletSettings = outletSettings;
        Tags = tags;
    }

    /// <summary>
    /// Builds a new set on each call. A null OutletSettings gives an empty set, and entries without
    /// an AccountId are skipped. Repeats collapse, so settings with accounts A, none and A yield
    /// {A}.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        HashSet<Guid> hashSet = new HashSet<Guid>();
        foreach (ProductGroupOutletSettings item in OutletSettings)
        {
            if (item.AccountId.HasValue)
            {
                hashSet.Add(item.AccountId.Value);
            }
        }

        return hashSet;
    }
}
