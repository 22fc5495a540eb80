/*
 * Marks PermissionGroup for MongoDb storage in the PermissionGroup collection at model version 1.1
 * and gives it the constructor System.Text.Json uses to rebuild one. Each argument is copied
 * unchanged into the property of the same name.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PermissionGroups
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "PermissionGroup",
        version: "1.1")]
    public partial class PermissionGroup : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Each parameter must bind by name, ignoring case, to a property, so renaming one without
        /// its property makes deserialization throw. No argument is validated.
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
            Permissions = permissions;
        }
    }
}
