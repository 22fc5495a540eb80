/*
 * Carries a permission group record, with tenant, name, type and a collection of permission Guids,
 * filled through its constructor, plus an archive metadata slot settable afterwards.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PermissionGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "PermissionGroup", Version = "1.1")]
public partial class PermissionGroup : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// JsonConstructorConvention maps this constructor only if each parameter matches a public
    /// property by name, case ignored.
    /// </summary>
    [JsonConstructor]
    public PermissionGroup(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        PermissionGroupTypes type,
        IReadOnlyCollection<Guid> permissions)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        Type = type;
        this.Permissions = permissions;
    }
}
