/*
 * Marks WayOfPayment for MongoDb storage in the WayOfPayment collection at model version 1.1 and
 * provides its JSON constructor. It gathers account ids both from its own outlet settings and from
 * the outlet settings of each sub way of payment. Both lookups build a fresh set, skip null
 * collections at either level, and merge each setting's own GetAccountIds result, so duplicates
 * across the two levels collapse into one entry.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "WayOfPayment",
        version: "1.1")]
    public partial class WayOfPayment : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Parameters bind by name, ignoring case. Both collections are kept by reference and may
        /// be null when absent from the JSON, which the lookups below allow for.
        /// </summary>
        [JsonConstructor]
        public WayOfPayment(
            Guid id,
            Guid tenantId,
            DateTime created,
            DateTime modified,
            DateTime? deleted,
            string name,
            string displayName,
            PaymentMethodTypes type,
            bool printSignatureReceipt,
            bool overrideAvailabilities,
            IReadOnlyCollection<WayOfPaymentOutletSettings> outletSettings,
            IReadOnlyCollection<SubWayOfPayment> subWayOfPayments)
        {
            Id = id;
            TenantId = tenantId;
            Created = created;
            Modified = modified;
            Deleted = deleted;
            Name = name;
            DisplayName = displayName;
            Type = type;
            PrintSignatureReceipt = printSignatureReceipt;
            OverrideAvailabilities = overrideAvailabilities;
            OutletSettings = outletSettings;
            SubWayOfPayments = subWayOfPayments;
        }

        /// <summary>
        /// a hashset of all the account ids that may be used for customisation of this Way Of Payment
        /// </summary>
        public HashSet<Guid> GetAccountIds()
        {
            var result = new HashSet<Guid>();

            if (OutletSettings != null)
            {
                foreach (var settings in OutletSettings)
                {
                    // Each setting supplies its own ids, and UnionWith adds only those not already
                    // present.
                    result.UnionWith(settings.GetAccountIds());
                }
            }

            // Sub way of payment settings are merged into the same set: top-level {X, Y} plus
            // sub-level {Y, Z} gives {X, Y, Z}.
            if (SubWayOfPayments != null)
            {
                foreach (var subWofP in SubWayOfPayments)
                {
                    // A sub way of payment without outlet settings adds nothing and is skipped.
                    if (subWofP.OutletSettings != null)
                    {
                        foreach (var subWofpOutletSettings in subWofP.OutletSettings)
                        {
                            result.UnionWith(subWofpOutletSettings.GetAccountIds());
                        }
                    }
                }
            }

            // The set is empty when neither level has any settings.
            return result;
        }

        /// <summary>
        /// a hashset of all the account ids that may be used for customisation of this Way Of Payment for the specified outletId
        /// </summary>
        public HashSet<Guid> GetAccountIds(Guid outletId)
        {
            var result = new HashSet<Guid>();

            if (OutletSettings != null)
            {
                // The outlet filter applies at this level and again for each sub way of payment
                // below. With outletId A, top settings (A {X}) and (B {W}) plus sub setting (A
                // {Z}) give {X, Z}.
                foreach (var settings in OutletSettings.Where((settings) => settings.OutletId == outletId))
                {
                    result.UnionWith(settings.GetAccountIds());
                }
            }

            if (SubWayOfPayments != null)
            {
                foreach (var subWofP in SubWayOfPayments)
                {
                    if (subWofP.OutletSettings != null)
                    {
                        foreach (var subWofpOutletSettings in subWofP.OutletSettings.Where((settings) => settings.OutletId == outletId))
                        {
                            result.UnionWith(subWofpOutletSettings.GetAccountIds());
                        }
                    }
                }
            }
            // The set is empty for an outlet that has no settings at either level.
            return result;
        }
    }
}
