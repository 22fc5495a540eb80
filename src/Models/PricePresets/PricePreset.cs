/*
 * Carries a price preset record (order format, client app types, label and availability-hours
 * flags, a nullable Deleted timestamp, availability hours and outlet shares) set through its
 * constructor, with a settable archive metadata slot.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PricePresets;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "PricePreset", Version = "1.1")]
public partial class PricePreset : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// JsonConstructorConvention binds through this constructor only if each parameter matches a
    /// public property, case ignored; a collection missing from an older document arrives as null,
    /// not empty.
    /// </summary>
    [JsonConstructor]
    public PricePreset(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        OrderFormats orderFormat,
        ClientAppTypes clientTypes,
        bool showAsLabelInOrderApps,
        bool hasAvailabilityHours,
        DateTime? deleted,
        IReadOnlyCollection<PricePresetAvailabilityHour> availabilityHours,
        IReadOnlyCollection<PricePresetShareItem> outletShares)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        OrderFormat = orderFormat;
        ClientTypes = clientTypes;
        ShowAsLabelInOrderApps = showAsLabelInOrderApps;
        // The flag and the AvailabilityHours collection are taken as given; nothing here checks
        // that they agree.
        HasAvailabilityHours = hasAvailabilityHours;
        Deleted = deleted;
        AvailabilityHours = availabilityHours;
        OutletShares = outletShares;
    }
}
