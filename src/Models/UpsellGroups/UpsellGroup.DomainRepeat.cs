/*
 * Defines the MongoDB model for an upsell group, stored in the UpsellGroup collection at version
 * 1.0. The constructor used by System.Text.Json copies each argument onto its property.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
namespace Weltetor.Wildcat.MongoDb.Models.UpsellGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "UpsellGroup", Version = "1.0")]
public partial class UpsellGroup : IArchiveModel
{
    [JsonConstructor]
    public UpsellGroup(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        DateTime? deleted,
        IReadOnlyCollection<UpsellGroupProduct>? products,
        IReadOnlyCollection<UpsellGroupShareItem>? outletShares)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.Name = name;
        this.Deleted = deleted;
        // Products and OutletShares are both nullable and are stored as the references passed in.
        this.Products = products;
        this.OutletShares = outletShares;
    }
}
