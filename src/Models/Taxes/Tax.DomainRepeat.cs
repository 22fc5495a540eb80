/*
 * Defines the MongoDB model for a tax, stored in the Tax collection at version 1.0. The
 * constructor used by System.Text.Json copies each value directly onto its property. The account
 * helpers read the optional OutletSettings collection in the same way as ProductGroup's. A null
 * collection gives null for the single lookup and an empty set for the two set-returning methods.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Taxes;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Tax", Version = "1.0")]
public partial class Tax : IArchiveModel
{
    [JsonConstructor]
    public Tax(
        Guid id, 
        DateTime created,
        DateTime modified,
        Guid tenantId,
        TaxValue value,
        bool isMandatory,
        DateTime? deleted,
        IReadOnlyCollection<OutletTaxSettings>? outletSettings)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.Value = value;
        this.IsMandatory = isMandatory;
        this.Deleted = deleted;
        this.OutletSettings = outletSettings;
    }
        
    /// <summary>
    /// Takes only the first OutletSettings entry for outletId and returns its AccountId. The result
    /// is null when the collection is null, when no entry matches, or when that first entry has no
    /// account. Later duplicates for the same outlet are ignored.
    /// </summary>
    public Guid? GetAccountId(Guid outletId)
    {
        if (this.OutletSettings == null)
        {
            return null;
        }
            
        var settings = this.OutletSettings.FirstOrDefault(settings => settings.OutletId == outletId);

        var accountId = settings?.AccountId;

        return accountId;
    }

    /// <summary>
    /// Gathers the distinct non-null AccountIds of all entries. For example, entries with A, null
    /// and B give {A, B}.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (this.OutletSettings == null)
        {
            return new HashSet<Guid>();
        }
            
        var accountIds = new HashSet<Guid>();
            
        foreach (var settings in this.OutletSettings)
        {
            if (settings.AccountId.HasValue)
            {
                accountIds.Add(settings.AccountId.Value);
            }
        }

        return accountIds;
    }
        
    /// <summary>
    /// Filters to entries for outletId before gathering ids. Unlike GetAccountId, it includes
    /// accounts from every matching entry, so two entries for O1 with A and B give {A, B}.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (this.OutletSettings == null)
        {
            return new HashSet<Guid>();
        }
            
        var accountIds = new HashSet<Guid>();
            
        foreach (var settings in this.OutletSettings.Where(settings => settings.OutletId == outletId))
        {
            if (settings.AccountId.HasValue)
            {
                accountIds.Add(settings.AccountId.Value);
            }
        }

        return accountIds;
    }
}
