/*
 * A tax record for a MongoDB collection, tagged with its collection name and version 1.0. It is
 * built from JSON through its constructor, and GetAccountIds gathers the distinct account ids of
 * its outlet tax settings.
 */
using Weltetor.Wildcat.Domain.Abstractions.Consts;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Taxes;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = MongoDbCollectionNames.Tax, Version = "1.0")]
public partial class Tax : IArchiveModel
{
    /// <summary>
    /// This is the deserialization entry point, and each argument is stored without checks.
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
    /// Returns a new set. A null OutletSettings gives an empty one, settings whose AccountId has no
    /// value are ignored, and the set drops duplicate ids.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        HashSet<Guid> hashSet = new HashSet<Guid>();
        foreach (OutletTaxSettings item in OutletSettings)
        {
            if (item.AccountId.HasValue)
            {
                hashSet.Add(item.AccountId.Value);
            }
        }

        return hashSet;
    }
}
