/*
 * Rebuilds an IdentityUser from JSON in the MongoDB collection IdentityUser at version 1.0. It
 * holds a name, email, verification state and token, optional deletion and disablement times, and
 * a collection of authentications.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.IdentityUsers;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "IdentityUser", Version = "1.0")]
public partial class IdentityUser : IArchiveModel
{
    /// <summary>
    /// verificationToken and tokenExpiryTime are stored as given. The constructor neither compares
    /// the expiry with the current time nor checks emailVerified, so any such rule must be applied
    /// by code that reads these properties.
    /// </summary>
    [JsonConstructor]
    public IdentityUser
    (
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
        IReadOnlyCollection<IdentityUserAuthentication> authentications
    )
    {
        Id = id;
        Created = created;
        Modified = modified;
        Name = name;
        Email = email;
        EmailVerified = emailVerified;
        VerificationToken = verificationToken;
        TokenExpiryTime = tokenExpiryTime;
        Deleted = deleted;
        Disabled = disabled;
        Authentications = authentications;
    }
}
