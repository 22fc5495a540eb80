/*
 * Holds the MongoDB model for a tenant's tax, kept in the Tax collection at version 1.0. It is
 * rebuilt from JSON through its constructor and can report the distinct account ids tied to its
 * per-outlet tax settings.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Taxes;

[DatabaseModelProperties(DatabaseType.MongoDB, Version = "1.0", CollectionName = "Tax")]
public partial class Tax : IArchiveModel, ICacheableDto
{
    /// <summary>
    /// The JSON deserializer binds parameters to properties by name, so renaming a parameter breaks
    /// loading of stored data.
    /// </summary>
    [JsonConstructor]
    public Tax(Guid id, DateTime created, DateTime modified, Guid tenantId, TaxValue value, bool isMandatory, DateTime? deleted, IReadOnlyCollection<OutletTaxSettings> outletSettings)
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
    /// Returns an empty set for a null OutletSettings. Otherwise only settings with an AccountId
    /// add it, and duplicates collapse.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        var accountIds = new HashSet<Guid>();

        foreach (var outletSetting in OutletSettings)
        {
            if (outletSetting.AccountId.HasValue)
            {
                accountIds.Add(outletSetting.AccountId.Value);
            }
        }
        return accountIds;
    }
}
