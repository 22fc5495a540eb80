/*
 * A way-of-payment record stored in a MongoDB collection named by the attribute, at version 1.0,
 * and rebuilt from JSON through its constructor. GetAccountIds walks its own outlet settings and
 * the outlet settings of every sub way of payment, merging the account ids each reports into one
 * set.
 */
using Weltetor.Wildcat.Domain.Abstractions.Consts;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.WayOfPayments;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = MongoDbCollectionNames.WayOfPayment, Version = "1.0")]
public partial class WayOfPayment : IArchiveModel
{
    /// <summary>
    /// Arguments are assigned unchanged. OutletSettings, SubWayOfPayments and each sub entry's
    /// OutletSettings may therefore be null, and GetAccountIds checks each of them before looping.
    /// </summary>
    [JsonConstructor]
public WayOfPayment(Guid id, Guid tenantId, DateTime created, DateTime modified, DateTime? deleted, string name, string displayName, PaymentMethodTypes type, bool printSignatureReceipt, bool overrideAvailabilities, IReadOnlyCollection<WayOfPaymentOutletSettings> outletSettings, IReadOnlyCollection<SubWayOfPayment> subWayOfPayments)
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
    /// Ids come from GetAccountIds on each settings entry, so a single entry can add several ids.
    /// UnionWith drops repeats and throws if a nested call returns null. For example, outlet
    /// settings giving {A,B} and a sub setting giving {B,C} yield {A,B,C}.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        HashSet<Guid> hashSet = new HashSet<Guid>();
        if (OutletSettings != null)
        {
            foreach (WayOfPaymentOutletSettings item in OutletSettings)
            {
                hashSet.UnionWith(item.GetAccountIds());
            }
        }

        if (SubWayOfPayments != null)
        {
            foreach (SubWayOfPayment subWayOfPayment in SubWayOfPayments)
            {
                if (subWayOfPayment.OutletSettings != null)
                {
                    foreach (SubWayOfPaymentOutletSettings subOutletSettings in subWayOfPayment.OutletSettings)
                    {
                        hashSet.UnionWith(subOutletSettings.GetAccountIds());
                    }
                }
            }
        }

        return hashSet;
    }
}
