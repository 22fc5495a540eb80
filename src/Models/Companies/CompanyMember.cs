/*
 * Immutable member entry in which almost every field is nullable, so an entry can carry contact
 * details, a link to an identity user or customer, a pending invitation token with its expiry, or
 * any mix of these.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

public class CompanyMember : IDto
{
    [JsonConstructor]
    public CompanyMember(
        Guid id,
        PersonalName? name,
        string? email,
        string? phoneNumber,
        string? department,
        Guid? identityUserId,
        Guid? customerId,
        bool isDeleted,
        string? invitationToken,
        DateTime? tokenExpiryTime)
    {
        Id = id;
        Name = name;
        Email = email;
        PhoneNumber = phoneNumber;
        Department = department;
        IdentityUserId = identityUserId;
        CustomerId = customerId;
        IsDeleted = isDeleted;
        InvitationToken = invitationToken;
        TokenExpiryTime = tokenExpiryTime;
    }

    public Guid Id { get; }
    public PersonalName? Name { get; }
    public string? Email { get; }
    public string? PhoneNumber { get; }
    public string? Department { get; }
    public Guid? IdentityUserId { get; }
    public Guid? CustomerId { get; }
    /// <summary>
    /// Deletion is kept as a flag on the entry, so a deleted member is still present in the data
    /// and is read back like any other.
    /// </summary>
    public bool IsDeleted { get; }
    /// <summary>
    /// InvitationToken and TokenExpiryTime are separate nullables; the constructor does not check
    /// that one is set when the other is.
    /// </summary>
    public string? InvitationToken { get; }
    public DateTime? TokenExpiryTime { get; }
}
