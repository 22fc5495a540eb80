/*
 * Defines the MongoDB model for a permission, stored in the Permission collection at version 1.0.
 * The constructor used by System.Text.Json assigns each value directly.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Models.Permissions;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Permissions;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Permission", Version = "1.0")]
public partial class Permission : IArchiveModel
{
    /// <summary>
    /// The two enum parameters are stored unchecked, so a value outside either enum's defined
    /// members is kept as is.
    /// </summary>
    [JsonConstructor]
    public Permission(
        Guid id,
        DateTime created,
        DateTime modified,
        string name,
        PermissionClientTypes clientType,
        PermissionClientSectionTypes clientSectionType)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.Name = name;
        this.ClientType = clientType;
        this.ClientSectionType = clientSectionType;
    }
}
