/*
 * UpsellGroup archive model for the UpsellGroup collection, version 1.1; its JSON constructor
 * assigns identity, tenant, name, deletion time, products and outlet shares without checks.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.UpsellGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "UpsellGroup", Version = "1.1")]
public partial class UpsellGroup : IArchiveModel
{
    /// <summary>
    /// Parameters bind by name, case aside; renaming either a parameter or its property breaks JSON
    /// deserialization.
    /// </summary>
    [JsonConstructor]
    public UpsellGroup(Guid id, DateTime created, DateTime modified, Guid tenantId, string name, 
        DateTime? deleted, IReadOnlyCollection<UpsellGroupProduct> products, IReadOnlyCollection<UpsellGroupShareItem> outletShares)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        Deleted = deleted;
        Products = products;
        OutletShares = outletShares;
    }
}
