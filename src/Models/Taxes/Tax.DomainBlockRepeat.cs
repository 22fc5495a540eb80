/*
 * Marks Tax for MongoDb storage in the Tax collection at model version 1.1, provides its JSON
 * constructor, and adds three account-id lookups over OutletSettings keyed by outlet. The lookups
 * share their rules: a null OutletSettings reads as empty, and settings without an AccountId are
 * skipped.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Taxes
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "Tax",
        version: "1.1")]
    public partial class Tax : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Arguments are bound by name, ignoring case, and stored unchanged; Value is kept as given
        /// with no check on it.
        /// </summary>
        [JsonConstructor]
        public Tax(
            Guid id,
            DateTime created,
            DateTime modified,
            Guid tenantId,
            TaxValue value,
            bool isMandatory,
            DateTime? deleted,
            IReadOnlyCollection<OutletTaxSettings> outletSettings)
        {
            Id = id;
            Created = created;
            Modified = modified;
            TenantId = tenantId;
            Value = value;
            IsMandatory = isMandatory;
            Deleted = deleted;
            OutletSettings = outletSettings;
        }

        /// <summary>
        /// The first match wins: with settings (A, none) followed by (A, X), the result for A is
        /// null, not X. Null is also returned when OutletSettings is null.
        /// </summary>
        public Guid? GetAccountId(Guid outletId)
        {
            var settings = OutletSettings?.FirstOrDefault((setting) => setting.OutletId == outletId);
            return settings?.AccountId;
        }

        /// <summary>
        /// Returns a new set on every call, so callers may change it freely. It holds distinct ids
        /// only, so (A, X) and (B, X) give {X}.
        /// </summary>
        public HashSet<Guid> GetAccountIds()
        {
            if (OutletSettings == null)
            {
                return new HashSet<Guid>();
            }

            var result = new HashSet<Guid>();
            foreach (var setting in OutletSettings)
            {
                if (setting.AccountId != null)
                {
                    result.Add((Guid)setting.AccountId);
                }
            }

            return result;
        }

        /// <summary>
        /// Filters by outletId before collecting; settings (A, X), (A, Y), (B, Z) with outletId B
        /// give {Z}, and an unknown outlet gives an empty set.
        /// </summary>
        public HashSet<Guid> GetAccountIds(Guid outletId)
        {
            if (OutletSettings == null)
            {
                return new HashSet<Guid>();
            }

            var result = new HashSet<Guid>();
            foreach (var setting in OutletSettings.Where((setting) => setting.OutletId == outletId))
            {
                if (setting.AccountId != null)
                {
                    result.Add((Guid)setting.AccountId);
                }
            }

            return result;
        }
    }
}
