namespace Weltetor.Wildcat.MongoDb.Models.IdentityUsers;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "IdentityUser", Version = "1.1")]
public partial class IdentityUser : IArchiveModel
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="IdentityUser"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="name">.</param>
    /// <param name="email">.</param>
    /// <param name="emailVerified">.</param>
    /// <param name="verificationToken">.</param>
    /// <param name="tokenExpiryTime">.</param>
    /// <param name="deleted">.</param>
    /// <param name="disabled">.</param>
    /// <param name="authentications">.</param>
    [JsonConstructor]
    public IdentityUser(
        Guid id,
        DateTime created,
        DateTime modified,
        PersonalName name,
        EmailAddress email,
        bool emailVerified,
        string verificationToken,
        DateTime? tokenExpiryTime,
        DateTime? deleted,
        DateTime? disabled,
        IReadOnlyCollection<IdentityUserAuthentication> authentications)
    {
        // Verification token, expiry and disabled state are stored as given. Nothing here checks
        // that a token has an expiry, or that emailVerified agrees with them.
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.Name = name;
        this.Email = email;
        this.EmailVerified = emailVerified;
        this.VerificationToken = verificationToken;
        this.TokenExpiryTime = tokenExpiryTime;
        this.Deleted = deleted;
        this.Disabled = disabled;
        // The authentications collection keeps the caller's reference and may be null when the
        // stored document lacks it.
        this.Authentications = authentications;
    }
}
