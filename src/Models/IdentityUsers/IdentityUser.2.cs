using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.IdentityUsers;

/// <summary>
/// Stored in the IdentityUser collection at model version 1.1. Deleted and Disabled are both
/// nullable timestamps, and a null value means not deleted or not disabled.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, Version = "1.1", CollectionName = "IdentityUser")]
public class IdentityUser : IArchiveModel
{
    /// <summary>
    /// Identity user identifier.
    /// </summary>
    public Guid Id { get; }
    /// <summary>
    /// Date and time model was created.
    /// </summary>
    public DateTime Created { get; }
    /// <summary>
    /// Date and time model was last modified.
    /// </summary>
    public DateTime Modified { get; }
    /// <summary>
    /// Identity user name.
    /// </summary>
    public PersonalName Name { get; }
    /// <summary>
    /// Identity user email address, used as credential for login.
    /// </summary>
    public EmailAddress Email { get; }
    /// <summary>
    /// Show if user has verified the email address.
    /// </summary>
    public bool EmailVerified { get; }
    /// <summary>
    /// Verification token for handling email verification and forgot password.
    /// </summary>
    public string VerificationToken { get; }
    /// <summary>
    /// Expire time for verification token.
    /// </summary>
    public DateTime? TokenExpiryTime { get; }
    /// <summary>
    /// Indicates if user is deleted or not.
    /// </summary>
    public DateTime? Deleted { get; }
    /// <summary>
    /// Identity user if disabled or not.
    /// </summary>
    public DateTime? Disabled { get; }
    /// <summary>
    /// Authentication info for identity user.
    /// <seealso cref="IdentityUserAuthentication"/>
    /// </summary>
    public IReadOnlyCollection<IdentityUserAuthentication> Authentications { get; }


    /// <summary>
    /// Parameters bind by name when read from the database. The verification token and its expiry
    /// are stored as given, and expiry is not checked here.
    /// </summary>
    [JsonConstructor]
    public IdentityUser(Guid id, DateTime created, DateTime modified, PersonalName name, EmailAddress email, bool emailVerified, string verificationToken, DateTime? tokenExpiryTime, DateTime? deleted, DateTime? disabled, IReadOnlyCollection<IdentityUserAuthentication> authentications)
    {
        Id = id;
        Created = created;
        Modified = modified;
        Name = name;
        Email = email;
        EmailVerified = emailVerified;
        VerificationToken = verificationToken;
        // A null expiry means no expiry is recorded. Whether the token is still usable is decided
        // elsewhere.
        TokenExpiryTime = tokenExpiryTime;
        Deleted = deleted;
        Disabled = disabled;
        Authentications = authentications;
    }
}
