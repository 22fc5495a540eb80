/*
 * Holds the MongoDB model for a tenant's product group. It is stored in the ProductGroup
 * collection under model version 1.0 and implements the archive and cacheable contracts. The JSON
 * constructor rebuilds an instance from serialized fields, and GetAccountIds gathers the account
 * ids set on the group's outlet settings.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups;

[DatabaseModelProperties(DatabaseType.MongoDB, Version = "1.0", CollectionName = "ProductGroup")]
public partial class ProductGroup : IArchiveModel, ICacheableDto
{
    /// <summary>
    /// System.Text.Json uses this constructor when deserializing and matches parameters to
    /// properties by name. Each argument is copied as given, and the collections are not checked
    /// for null.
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
    /// Builds a new set on every call, so callers can change it freely. A null OutletSettings gives
    /// an empty set, settings without an AccountId are skipped, and the HashSet drops repeats:
    /// outlets with accounts A, A and none give {A}.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        var accountIds = new HashSet<Guid>();
        foreach (var outletSetting in OutletSettings)
        {
            if (outletSetting.AccountId.HasValue)
            {
                accountIds.Add(outletSetting.AccountId.Value);
            }
        }
        return accountIds;
    }
}
