namespace Weltetor.Wildcat.Shared.Services.Permissions;

/// <summary>The signed-in user's provider id; handed in by the caller.</summary>
public interface IUserIdProvider
{
    Task<string?> GetProviderUserIdAsync(CancellationToken cancellationToken);
}
