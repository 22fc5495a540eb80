/*
 * Rebuilds a Fee from JSON for the MongoDB collection Fee at version 1.0 and answers which account
 * ids its per-outlet settings point to. Each setting pairs an outlet id with an optional account
 * id. GetAccountId looks up one outlet's account, while the two GetAccountIds overloads gather
 * distinct account ids across all outlets or for a single outlet.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Infrastructure.Json.Converters;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Fees;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "Fee", Version = "1.0")]
public partial class Fee : IArchiveModel
{
    /// <summary>
    /// Taxes and outlet settings are stored as given. A null outletSettings is tolerated by the
    /// lookup methods below, which then report no accounts.
    /// </summary>
    [JsonConstructor]
    public Fee
    (
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        Money amountInclTax,
        SortPosition position,
        DateTime? deleted,
        IReadOnlyCollection<FeeTax> taxes,
        IReadOnlyCollection<FeeOutletSettings> outletSettings
    )
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        AmountInclTax = amountInclTax;
        Position = position;
        Deleted = deleted;
        Taxes = taxes;
        OutletSettings = outletSettings;
    }

    /// <summary>
    /// Returns the AccountId of the first setting whose OutletId matches. It returns null if
    /// OutletSettings is null, if nothing matches, or if that first match has no account; a later
    /// setting for the same outlet that does have an account is not reached.
    /// </summary>
    public Guid? GetAccountId(Guid outletId)
    {
        return OutletSettings?
            .FirstOrDefault(settings => settings.OutletId == outletId)?.AccountId;
    }

    /// <summary>
    /// Collects every non-null AccountId across all outlet settings into a set, so duplicates
    /// collapse. For example, settings (A, X), (B, X) and (C, null) give {X}. A null OutletSettings
    /// yields an empty set, not null.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings == null)
        {
            return [];
        }
        
        var accounts = new HashSet<Guid>();
        
        foreach (var settings in OutletSettings)
        {
            if (settings.AccountId is not null)
            {
                accounts.Add(settings.AccountId.Value);
            }
        }

        return accounts;
    }

    /// <summary>
    /// Like the parameterless overload, but only over settings for outletId, so it returns every
    /// distinct account when several settings share that outlet, unlike GetAccountId. No match
    /// gives an empty set.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (OutletSettings == null)
        {
            return [];
        }
        
        var accounts = new HashSet<Guid>();
        
        foreach (var settings in OutletSettings.Where(settings => settings.OutletId == outletId))
        {
            if (settings.AccountId is not null)
            {
                accounts.Add(settings.AccountId.Value);
            }
        }

        return accounts;
    }
}
