/*
 * Rebuilds an AdminUser from JSON for the MongoDB collection AdminUser at version 1.0. The
 * constructor copies the identity user link, email, name, role and timestamps straight from its
 * arguments, without validation.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.AdminUsers;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "AdminUser", Version = "1.0")]
public partial class AdminUser : IArchiveModel
{
    /// <summary>
    /// Email and Name are value objects, so the serializer must build EmailAddress and PersonalName
    /// from nested JSON before this runs. A null deleted leaves Deleted null.
    /// </summary>
    [JsonConstructor]
    public AdminUser
    (
        Guid id,
        Guid identityUserId,
        EmailAddress email,
        PersonalName name,
        AdminRoles role,
        DateTime created,
        DateTime? deleted
    )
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
