/*
 * Marks PricePreset for MongoDb storage in the PricePreset collection at model version 1.1 and
 * provides its JSON constructor. The constructor stores each argument unchanged; the two
 * collections are kept by reference rather than copied.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PricePresets
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "PricePreset",
        version: "1.1")]
    public partial class PricePreset : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// System.Text.Json fills each parameter from the JSON property whose name matches it,
        /// ignoring case. A property missing from the JSON yields the parameter type's default, so
        /// deleted becomes null and both collections may be null.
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
            // HasAvailabilityHours and AvailabilityHours are set independently; nothing here makes
            // the flag agree with whether the collection has entries.
            HasAvailabilityHours = hasAvailabilityHours;
            Deleted = deleted;
            AvailabilityHours = availabilityHours;
            OutletShares = outletShares;
        }
    }
}
