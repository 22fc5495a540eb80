/*
 * Tax archive model for the Tax collection, version 1.1, built through its JSON constructor, with
 * account id lookups over its per-outlet settings. GetAccountId takes the first entry for one
 * outlet, while both GetAccountIds overloads gather every distinct non-null account id, across all
 * outlets or for one.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Taxes;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Tax", Version = "1.1")]
public partial class Tax : IArchiveModel
{
    [JsonConstructor]
    public Tax(Guid id, DateTime created, DateTime modified, Guid tenantId, TaxValue value, bool isMandatory,
        DateTime? deleted, IReadOnlyCollection<OutletTaxSettings> outletSettings)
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
    /// Null means no settings, no entry for the outlet, or an entry without an account; with
    /// several entries for the outlet only the first counts.
    /// </summary>
    public Guid? GetAccountId(Guid outletId)
    {
        if (OutletSettings is null)
            return null;
				
        return OutletSettings.FirstOrDefault(settings => settings.OutletId == outletId)?.AccountId;
    }

    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings is null)
            return new HashSet<Guid>();

        HashSet<Guid> accountIds = new HashSet<Guid>();
			
        foreach (OutletTaxSettings outletSetting in OutletSettings)
        {
            // Null accounts are skipped and the set drops repeats: entries with accounts A, A and
            // null give {A}.
            if (outletSetting.AccountId != null)
                accountIds.Add(outletSetting.AccountId.Value);
        }
        return accountIds;
    }

    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (OutletSettings is null)
            return new HashSet<Guid>();

        HashSet<Guid> accountIds = new HashSet<Guid>();

        foreach (OutletTaxSettings outletSetting in OutletSettings.Where(settings => settings.OutletId == outletId))
        {
            if (outletSetting.AccountId != null)
                accountIds.Add(outletSetting.AccountId.Value);
        }
        return accountIds;
    }
}
