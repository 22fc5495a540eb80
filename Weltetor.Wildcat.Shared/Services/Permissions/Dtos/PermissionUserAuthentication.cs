using Weltetor.Wildcat.Shared.Authentication.Enums;

namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

/// <summary>An identity user's login (ProviderUserId) or a tenant user's credential, such as a PIN.</summary>
public record PermissionUserAuthentication(string? ProviderUserId = null, AuthenticationTypes AuthenticationType = default,
    string? Authentication = null);
