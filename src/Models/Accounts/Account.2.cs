using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Accounts;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Account", Version = "1.1")]
public partial class Account : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
    /// <summary>
    /// Deserialization constructor; each parameter binds by name to the stored property, so names
    /// must stay aligned with the properties.
    /// </summary>
    [JsonConstructor]
    public Account(Guid id, Guid tenantId, DateTime created, DateTime modified, string name, string number, string description, DateTime? deleted)
    {
        Id = id;
        TenantId = tenantId;
        Created = created;
        Modified = modified;
        Name = name;
        Number = number;
        Description = description;
        // A null Deleted means the account is still active.
        Deleted = deleted;
    }
}
