using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.AdminUsers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "AdminUser", Version = "1.1")]
public partial class AdminUser : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
    /// <summary>
    /// Deserialization constructor; there is no Modified timestamp in this model, only Created and
    /// the optional Deleted.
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
        // A null Deleted means the admin user is not archived.
        Deleted = deleted;
    }
}
