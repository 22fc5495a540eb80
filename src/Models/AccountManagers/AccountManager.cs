/*
 * Defines the account manager record kept in the MongoDB "AccountManager" collection. A JSON
 * constructor sets five read-only values, and only ArchiveMetadata can change afterwards.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.AccountManagers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "AccountManager", Version = "1.0")]
public partial class AccountManager : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
    /// <summary>
    /// The properties have no setters, so System.Text.Json fills them through this constructor,
    /// matching parameters to properties by name.
    /// </summary>
    [JsonConstructor]
    public AccountManager(Guid id, DateTime created, DateTime modified, Guid sellerId, Guid? adminUserId)
    {
        Id = id;
        Created = created;
        Modified = modified;
        SellerId = sellerId;
        AdminUserId = adminUserId;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public Guid SellerId { get; }
    /// <summary>
    /// Unlike SellerId, this identifier is nullable and may be absent.
    /// </summary>
    public Guid? AdminUserId { get; }
}
