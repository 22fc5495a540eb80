/*
 * Defines the MongoDB model for a price preset, stored in the PricePreset collection at version
 * 1.0. System.Text.Json creates it through the constructor, which copies each argument straight
 * onto the matching property.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.PricePresets;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "PricePreset", Version = "1.0")]
public partial class PricePreset : IArchiveModel
{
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
        IReadOnlyCollection<PricePresetAvailabilityHour>? availabilityHours,
        IReadOnlyCollection<PricePresetShareItem>? outletShares)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.Name = name;
        this.OrderFormat = orderFormat;
        // The ClientAppTypes value is stored under the property name ClientTypes. Deserialization
        // depends on the parameter name clientTypes matching that property.
        this.ClientTypes = clientTypes;
        this.ShowAsLabelInOrderApps = showAsLabelInOrderApps;
        // HasAvailabilityHours and AvailabilityHours are set independently. The flag can be true
        // while the collection is null or empty, and the reverse is also possible.
        this.HasAvailabilityHours = hasAvailabilityHours;
        this.Deleted = deleted;
        this.AvailabilityHours = availabilityHours;
        this.OutletShares = outletShares;
    }
}
