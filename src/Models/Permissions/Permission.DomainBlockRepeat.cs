/*
 * Marks Permission for MongoDb storage in the Permission collection at model version 1.1. It also
 * supplies the JSON constructor, which assigns the id, timestamps, name and the two client enum
 * values directly.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Models.Permissions;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Permissions
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "Permission",
        version: "1.1")]
    public partial class Permission : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// The serializer binds each parameter to the property whose name matches it, ignoring
        /// case. Enum arguments are stored without any range check.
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
}
