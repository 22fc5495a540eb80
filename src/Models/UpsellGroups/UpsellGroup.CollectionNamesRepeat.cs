/*
 * An upsell group record for a MongoDB collection named by the attribute, at version 1.0. It holds
 * a name, a tenant id, a nullable Deleted timestamp, its products and its outlet shares.
 */
using Weltetor.Wildcat.Domain.Abstractions.Consts;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.UpsellGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = MongoDbCollectionNames.UpsellGroup, Version = "1.0")]
public partial class UpsellGroup : IArchiveModel
{
    /// <summary>
    /// System.Text.Json builds the group through this constructor. Products and OutletShares are
    /// assigned as given, so a null in the JSON stays null.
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
