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
public partial class IdentityUser : IArchiveModel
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
}
