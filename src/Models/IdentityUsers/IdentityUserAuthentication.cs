/*
 * Immutable login record for an identity user: the authentication provider and the user's
 * identifier at that provider, plus an id for the entry itself.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Authentication.Enums;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.IdentityUsers;

public class IdentityUserAuthentication : IDto
{
    [JsonConstructor]
    public IdentityUserAuthentication(Guid id, AuthenticationProviders provider, string providerUserId)
    {
        Id = id;
        Provider = provider;
        ProviderUserId = providerUserId;
    }

    public Guid Id { get; }
    public AuthenticationProviders Provider { get; }
    public string ProviderUserId { get; }
}
