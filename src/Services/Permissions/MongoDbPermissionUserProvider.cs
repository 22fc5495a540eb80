using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Authentication.Enums;
using Weltetor.Wildcat.Shared.Services.Permissions;
using Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

namespace Weltetor.Wildcat.MongoDb.Services.Permissions;

/// <summary>
/// Reads permission users from the IdentityUserAdminCheck view, which already leaves out deleted and
/// disabled users and outlets.
/// </summary>
public class MongoDbPermissionUserProvider : IPermissionUserProvider
{
    private readonly IMongoDBView<MongoDbPermissionUser> _mongoDBView;

    public MongoDbPermissionUserProvider(IMongoDBView<MongoDbPermissionUser> mongoDBView)
    {
        _mongoDBView = mongoDBView;
    }

    public async Task<PermissionUser?> GetPermissionUserByIdAsync(string providerUserId, Guid outletId, CancellationToken cancellationToken)
    {
        return await _mongoDBView.FirstOrDefaultAsync(i => i.Authentications.Any(j => j.ProviderUserId == providerUserId), cancellationToken);
    }

    /// <summary>
    /// A PIN is a tenant user's authentication of the PIN type in that tenant.
    /// </summary>
    public async Task<IEnumerable<PermissionUser>> GetPermissionUsersByPinAsync(string pin, Guid tenantId, Guid outletId, CancellationToken cancellationToken)
    {
        return await _mongoDBView.ToListAsync(i => i.TenantUsers.Any(j => j.TenantId == tenantId
            && j.Authentications.Any(k => k.AuthenticationType == AuthenticationTypes.Pin && k.Authentication == pin)), cancellationToken);
    }
}
