/*
 * Carries a way-of-payment record with outlet settings and sub ways of payment, and gathers the
 * account ids those settings name. Both GetAccountIds overloads walk the top-level OutletSettings,
 * then each sub way's OutletSettings, merging what each settings entry's own GetAccountIds yields
 * into one set, so an id named at both levels appears once.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "WayOfPayment", Version = "1.1")]
public partial class WayOfPayment : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public DateTime? Deleted { get; }
    public string Name { get; }
    public string DisplayName { get; }
    public PaymentMethodTypes Type { get; }
    public bool PrintSignatureReceipt { get; }
    public bool OverrideAvailabilities { get; }
    public IReadOnlyCollection<WayOfPaymentOutletSettings> OutletSettings { get; }
    public IReadOnlyCollection<SubWayOfPayment> SubWayOfPayments { get; }

    /// <summary>
    /// Each parameter matches a property above by name, case ignored, so JsonConstructorConvention
    /// can map this constructor.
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
    /// Gathers across every outlet; if the main settings yield {A} and a sub way's yield {A, B},
    /// the result is {A, B}. An empty set comes back when nothing names an account.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        var accountIds = new HashSet<Guid>();

        // OutletSettings may be null, as an older document lacking the element binds it, and is
        // then skipped.
        if (OutletSettings != null)
        {
            foreach (var settings in OutletSettings)
            {
                accountIds.UnionWith(settings.GetAccountIds());
            }
        }

        if (SubWayOfPayments != null)
        {
            foreach (var subWay in SubWayOfPayments)
            {
                // A sub way may hold null OutletSettings even when the main collection is set;
                // that sub way is skipped.
                if (subWay.OutletSettings != null)
                {
                    foreach (var settings in subWay.OutletSettings)
                    {
                        accountIds.UnionWith(settings.GetAccountIds());
                    }
                }
            }
        }

        return accountIds;
    }

    /// <summary>
    /// The outlet filter applies at both levels while every sub way is still visited; sub ways with
    /// no entry for the outlet add nothing.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        var accountIds = new HashSet<Guid>();

        if (OutletSettings != null)
        {
            foreach (var settings in OutletSettings.Where(settings => settings.OutletId == outletId))
            {
                accountIds.UnionWith(settings.GetAccountIds());
            }
        }

        if (SubWayOfPayments != null)
        {
            foreach (var subWay in SubWayOfPayments)
            {
                if (subWay.OutletSettings != null)
                {
                    foreach (var settings in subWay.OutletSettings.Where(settings => settings.OutletId == outletId))
                    {
                        accountIds.UnionWith(settings.GetAccountIds());
                    }
                }
            }
        }

        return accountIds;
    }
}
