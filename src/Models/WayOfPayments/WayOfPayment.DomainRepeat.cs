/*
 * Defines the MongoDB model for a way of payment, stored in the WayOfPayment collection at version
 * 1.0. The constructor used by System.Text.Json copies each value onto its property. Both account
 * helpers start from an empty set and merge ids from two places: the top-level OutletSettings, and
 * the OutletSettings of every SubWayOfPayment. Each settings entry provides its own ids through
 * its GetAccountIds().
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "WayOfPayment", Version = "1.0")]
public partial class WayOfPayment : IArchiveModel
{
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
        this.Id = id;
        this.TenantId = tenantId;
        this.Created = created;
        this.Modified = modified;
        this.Deleted = deleted;
        this.Name = name;
        this.DisplayName = displayName;
        this.Type = type;
        this.PrintSignatureReceipt = printSignatureReceipt;
        this.OverrideAvailabilities = overrideAvailabilities;
        this.OutletSettings = outletSettings;
        this.SubWayOfPayments = subWayOfPayments;
    }

    /// <summary>
    /// Merges the account ids of every settings entry, at the top level and under each sub way of
    /// payment, into one set. Duplicates collapse: top-level {A} and sub-level {A, B} give {A, B}.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        var accountIds = new HashSet<Guid>();

        // The collections are declared non-nullable, but null is still checked, so null
        // collections add nothing instead of throwing.
        if (this.OutletSettings != null)
        {
            foreach (var settings in this.OutletSettings)
            {
                accountIds.UnionWith(settings.GetAccountIds());
            }
        }

        // A sub way of payment with null OutletSettings is skipped, and the remaining ones are
        // still read.
        if (this.SubWayOfPayments != null)
        {
            foreach (var subWayOfPayment in this.SubWayOfPayments)
            {
                if (subWayOfPayment.OutletSettings != null)
                {
                    foreach (var settings in subWayOfPayment.OutletSettings)
                    {
                        accountIds.UnionWith(settings.GetAccountIds());
                    }
                }
            }
        }

        return accountIds;
    }

    /// <summary>
    /// Applies the same two-level merge but keeps only entries for outletId at both levels. An
    /// outlet with no entries anywhere gives an empty set.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        var accountIds = new HashSet<Guid>();

        if (this.OutletSettings != null)
        {
            foreach (var settings in this.OutletSettings.Where(settings => settings.OutletId == outletId))
            {
                accountIds.UnionWith(settings.GetAccountIds());
            }
        }

        if (this.SubWayOfPayments != null)
        {
            foreach (var subWayOfPayment in this.SubWayOfPayments)
            {
                if (subWayOfPayment.OutletSettings != null)
                {
                    // The outlet filter applies here too, so a sub way of payment's settings for
                    // other outlets do not add their accounts.
                    foreach (var settings in subWayOfPayment.OutletSettings.Where(settings =>
                         settings.OutletId == outletId))
                    {
                        accountIds.UnionWith(settings.GetAccountIds());
                    }
                }
            }
        }

        return accountIds;
    }
}
