/*
 * Defines the MongoDB model for a permission group, stored in the PermissionGroup collection at
 * version 1.0. System.Text.Json builds it through the constructor, which copies each argument onto
 * its property.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.PermissionGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "PermissionGroup", Version = "1.0")]
public partial class PermissionGroup : IArchiveModel
{
    /// <summary>
    /// Parameters bind to properties by name. Permissions is nullable, so callers must handle null
    /// before they enumerate it.
    /// </summary>
    [JsonConstructor]
    public PermissionGroup(
        Guid id, 
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        PermissionGroupTypes type,
        IReadOnlyCollection<Guid>? permissions)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.Name = name;
        this.Type = type;
        this.Permissions = permissions;
    }
}
