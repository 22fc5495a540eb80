/*
 * Builds an admin user record, tagged for the MongoDb "AdminUser" collection, from deserialized
 * JSON by assigning each constructor argument unchanged to the matching property.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.AdminUsers
{
    [DatabaseModelProperties(Weltetor.Wildcat.Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "AdminUser", Version ="1.0") ]
    public partial class AdminUser : IArchiveModel
    {
        /// <summary>
        /// Values absent from the JSON arrive as their type defaults, for example Guid.Empty for
        /// identityUserId, and are stored without validation.
        /// </summary>
        [JsonConstructor]
        public AdminUser(Guid id, Guid identityUserId, EmailAddress email, PersonalName name, AdminRoles role, DateTime created, DateTime? deleted)
        {
            Id = id;
            IdentityUserId = identityUserId;
            Email = email;
            Name = name;
            Role = role;
            Created = created;
            Deleted = deleted;
        }
    }
}
