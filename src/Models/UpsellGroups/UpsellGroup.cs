/*
 * Carries an upsell group record (tenant, name, nullable Deleted timestamp, products and outlet
 * shares) as get-only properties filled by its constructor, with a settable archive metadata slot.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.UpsellGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "UpsellGroup", Version = "1.1")]
public partial class UpsellGroup : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Every parameter pairs with a property below by name, case ignored, which
    /// JsonConstructorConvention requires before it maps this constructor.
    /// </summary>
    [JsonConstructor]
    public UpsellGroup(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        DateTime? deleted,
        IReadOnlyCollection<UpsellGroupProduct> products,
        IReadOnlyCollection<UpsellGroupShareItem> outletShares)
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

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid TenantId { get; }
    public string Name { get; }
    public DateTime? Deleted { get; }
    /// <summary>
    /// Either collection binds as null, not empty, when an older document lacks it.
    /// </summary>
    public IReadOnlyCollection<UpsellGroupProduct> Products { get; }
    public IReadOnlyCollection<UpsellGroupShareItem> OutletShares { get; }
}
