/*
 * Carries a permission record (name, client type and client section type) set through its
 * constructor, plus a settable archive metadata slot.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Models.Permissions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Permissions;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Permission", Version = "1.1")]
public partial class Permission : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Takes no tenantId, unlike most models here; JsonConstructorConvention binds through it only
    /// if each parameter matches a public property, case ignored.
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
        Id = id;
        Created = created;
        Modified = modified;
        Name = name;
        ClientType = clientType;
        ClientSectionType = clientSectionType;
    }
}
