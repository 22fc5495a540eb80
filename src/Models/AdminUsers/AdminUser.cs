namespace Weltetor.Wildcat.MongoDb.Models.AdminUsers;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "AdminUser", Version = "1.1")]
public partial class AdminUser : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdminUser"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="identityUserId">.</param>
    /// <param name="email">.</param>
    /// <param name="name">.</param>
    /// <param name="role"><see cref="AdminRoles"/>.</param>
    /// <param name="created">.</param>
    /// <param name="deleted">.</param>
    [JsonConstructor]
    public AdminUser(
        Guid id,
        Guid identityUserId,
        EmailAddress email,
        PersonalName name,
        AdminRoles role,
        DateTime created,
        DateTime? deleted)
    {
        // There is no modified timestamp, unlike most records. Only created and deleted are kept.
        this.Id = id;
        this.IdentityUserId = identityUserId;
        this.Email = email;
        this.Name = name;
        // The role is stored without checking, so a numeric value outside AdminRoles is kept as
        // is.
        this.Role = role;
        this.Created = created;
        this.Deleted = deleted;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public Guid IdentityUserId { get; }
    public EmailAddress Email { get; }
    public PersonalName Name { get; }
    public AdminRoles Role { get; }
    public DateTime Created { get; }
    public DateTime? Deleted { get; }
}
