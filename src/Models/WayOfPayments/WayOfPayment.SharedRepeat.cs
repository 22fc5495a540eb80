/*
 * WayOfPayment archive model for the WayOfPayment collection, version 1.1, built through its JSON
 * constructor, that also gathers account ids from its outlet settings. Both GetAccountIds
 * overloads walk the top-level outlet settings, then each sub way of payment's outlet settings,
 * merging each setting's own GetAccountIds into one set so repeats vanish; the overload taking an
 * outlet id keeps only settings for that outlet at both levels.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "WayOfPayment", Version = "1.1")]
public partial class WayOfPayment : IArchiveModel
{
    [JsonConstructor]
    public WayOfPayment(Guid id, Guid tenantId, DateTime created, DateTime modified, DateTime? deleted, string name, string displayName, PaymentMethodTypes type, bool printSignatureReceipt, 
        bool overrideAvailabilities, IReadOnlyCollection<WayOfPaymentOutletSettings> outletSettings, IReadOnlyCollection<SubWayOfPayment> subWayOfPayments) 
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
    /// Example: top-level settings yielding {A, B} and a sub setting yielding {B, C} give {A, B,
    /// C}.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        HashSet<Guid> accountIds = new HashSet<Guid>();
			
        // With ?. a null collection makes Count > 0 false, so null and empty collections are both
        // skipped instead of throwing.
        if (OutletSettings?.Count > 0)
        {
            foreach (WayOfPaymentOutletSettings outletSetting in OutletSettings)
                accountIds.UnionWith(outletSetting.GetAccountIds());
        }
			
        if (SubWayOfPayments?.Count > 0)
        {
            foreach (SubWayOfPayment subWayOfPayment in SubWayOfPayments)
            {
                // A sub way of payment with no settings adds nothing, and the loop moves on to the
                // next one.
                if (subWayOfPayment.OutletSettings?.Count > 0)
                {
                    foreach (SubWayOfPaymentOutletSettings outletSetting in subWayOfPayment.OutletSettings)
                        accountIds.UnionWith(outletSetting.GetAccountIds());
                }
            }
        }
        return accountIds;
    }

    /// <summary>
    /// An outlet with no matching setting at either level yields an empty set, never null.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        HashSet<Guid> accountIds = new HashSet<Guid>();
			
        if (OutletSettings?.Count > 0)
        {
            foreach (WayOfPaymentOutletSettings outletSetting in OutletSettings.Where(settings => settings.OutletId == outletId))
                accountIds.UnionWith(outletSetting.GetAccountIds());
        }
			
        if (SubWayOfPayments?.Count > 0)
        {
            foreach (SubWayOfPayment subWayOfPayment in SubWayOfPayments)
            {
                if (subWayOfPayment.OutletSettings?.Count > 0)
                {
                    // Sub-level settings are filtered by the same outlet, so another outlet's
                    // accounts never enter the result.
                    foreach (SubWayOfPaymentOutletSettings outletSetting in subWayOfPayment.OutletSettings.Where(settings => settings.OutletId == outletId))
                        accountIds.UnionWith(outletSetting.GetAccountIds());
                }
            }
        }
        return accountIds;
    }
}
