/*
 * Holds the MongoDB model for an upsell group, kept in the UpsellGroup collection at version 1.0.
 * It is built from JSON through its constructor and holds the group's products and its per-outlet
 * share entries.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.UpsellGroups;

[DatabaseModelProperties(DatabaseType.MongoDB, Version = "1.0", CollectionName = "UpsellGroup")]
public partial class UpsellGroup : IArchiveModel, ICacheableDto
{
    /// <summary>
    /// Parameters bind to properties by name during deserialization, and both collections are
    /// stored as passed, including null.
    /// </summary>
    [JsonConstructor]
    public UpsellGroup(Guid id, DateTime created, DateTime modified, Guid tenantId, string name, DateTime? deleted, IReadOnlyCollection<UpsellGroupProduct> products, IReadOnlyCollection<UpsellGroupShareItem> outletShares)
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
