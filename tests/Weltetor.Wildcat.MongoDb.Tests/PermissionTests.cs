/*
 * Integration tests for IPermissionService.CheckPinPermissionAsync against the fixture's database.
 * Given stores a tenant's two outlets and two permission groups, one granting _permission and one
 * empty. It then stores an identity user with either a global admin record or a tenant user. Check
 * sets the signed-in user in a fresh lifetime scope and asks for _permission at an outlet. Every
 * refusal must be a BadRequestException with UserIsNotTenantUserForOutlet.
 */
using Autofac;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.AdminUsers;
using Weltetor.Wildcat.MongoDb.Models.IdentityUsers;
using Weltetor.Wildcat.MongoDb.Models.Outlets;
using Weltetor.Wildcat.MongoDb.Models.TenantUsers;
using Weltetor.Wildcat.Shared.Authentication.Enums;
using Weltetor.Wildcat.Shared.Exceptions;
using Weltetor.Wildcat.Shared.Services.Permissions;
using Weltetor.Wildcat.Shared.Services.Permissions.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;
using Xunit;
using PermissionGroup = Weltetor.Wildcat.MongoDb.Models.PermissionGroups.PermissionGroup;

namespace Weltetor.Wildcat.MongoDb.Tests;

/// <summary>
/// UserId is set by the test before each check and handed back as the provider user id.
/// </summary>
public class TestUserIdProvider : IUserIdProvider
{
    public string? UserId { get; set; }

    public Task<string?> GetProviderUserIdAsync(CancellationToken cancellationToken) => Task.FromResult(UserId);
}

[Collection("mongo")]
public class PermissionTests(MongoFixture fixture)
{
    /// <summary>
    /// The command being authorized: the outlet and an optional PIN that lets a colleague authorize
    /// instead.
    /// </summary>
    private record Command(Guid OutletId, string? PinOverride) : IPinPermission;

    private static readonly DateTime Now = DateTime.UtcNow;
    /// <summary>
    /// xUnit builds a new class instance per test, so each test stores its own tenant, outlets and
    /// groups under fresh ids.
    /// </summary>
    private readonly Guid _tenant = Guid.NewGuid(), _outlet = Guid.NewGuid(), _otherOutlet = Guid.NewGuid(),
        _group = Guid.NewGuid(), _emptyGroup = Guid.NewGuid(), _permission = Guid.NewGuid();

    [Fact]
    public async Task GlobalAdminPassesWithoutTenantUser()
    {
        // A global admin has no tenant user, and the result is expected to carry none.
        var user = await Given(admin: true);

        var result = await Check(user, _outlet);

        Assert.True(result.PermissionUser.IsAdmin);
        Assert.Null(result.PermissionTenantUser);
    }

    [Fact]
    public async Task TenantAdminOfTheOutletsTenantPassesWhateverOutletsItLists()
    {
        // The tenant admin lists no outlets at all and still passes at the tenant's outlet.
        var user = await Given(tenantAdmin: true);

        var result = await Check(user, _outlet);

        Assert.Equal((_tenant, true), (result.PermissionTenantUser!.TenantId, result.PermissionTenantUser.IsTenantAdmin));
    }

    /// <summary>
    /// Rows: listed and granting passes. A listed outlet with only the empty group fails, and a
    /// granting group fails when the tenant user lists only the other outlet.
    /// </summary>
    [Theory]
    [InlineData(true, true, true)]
    [InlineData(false, true, false)]
    [InlineData(true, false, false)]
    public async Task PermissionGroupGrantsOnlyAtOutletsItsTenantUserLists(bool listed, bool grants, bool passes)
    {
        var user = await Given(outlets: [listed ? _outlet : _otherOutlet], groups: [grants ? _group : _emptyGroup]);

        if (passes)
            Assert.Contains(_outlet, (await Check(user, _outlet)).PermissionTenantUser!.OutletIds);
        else
            await Refused(user, _outlet);
    }

    [Theory]
    [InlineData("1234", true)]
    [InlineData("4321", false)]
    public async Task ColleaguesPinPassesWhenTheSignedInUserLacksThePermission(string pin, bool passes)
    {
        var user = await Given(outlets: [_outlet]);
        // The signed-in user lists the outlet but has no group. The colleague holds the granting
        // group and PIN 1234, so the right PIN makes the colleague the checked user.
        var colleague = await User(outlets: [_outlet], groups: [_group], pin: "1234");

        if (passes)
            Assert.Equal(colleague, (await Check(user, _outlet, pin)).PermissionUser.Authentications.Single().ProviderUserId);
        else
            await Refused(user, _outlet, pin);
    }

    [Theory]
    [InlineData("IdentityUserDeleted")]
    [InlineData("IdentityUserDisabled")]
    [InlineData("AdminUserDeleted")]
    [InlineData("TenantUserDeleted")]
    [InlineData("TenantUserDisabled")]
    [InlineData("OutletDeleted")]
    [InlineData("OutletDisabled")]
    public async Task ViewLeavesOutDeletedOrDisabledUsersAndOutlets(string gone)
    {
        // Exactly one timestamp is set per row. The user is a tenant admin, who would otherwise
        // pass. Only the AdminUserDeleted row makes them a global admin instead, so that deletion
        // is tested on the admin record.
        var user = await Given(admin: gone == "AdminUserDeleted", tenantAdmin: true, gone: gone);

        await Refused(user, _outlet);
    }

    [Theory]
    [InlineData(null, null)]
    [InlineData("unknown", "1234")]
    public async Task NobodyPassingThrowsBadRequest(string? userId, string? pin)
    {
        // The stored user would pass. Row 1 has no signed-in user and no PIN. Row 2 has an unknown
        // signed-in id and a PIN matching the stored user, and is still refused.
        await Given(outlets: [_outlet], groups: [_group], pin: "1234");

        await Refused(userId, _outlet, pin);
    }

    /// <summary>
    /// Each check gets its own lifetime scope. The cast relies on the fixture registering
    /// TestUserIdProvider for IUserIdProvider.
    /// </summary>
    private async Task<PermissionCheckResult> Check(string? userId, Guid outletId, string? pin = null)
    {
        using var scope = fixture.Container.BeginLifetimeScope();
        ((TestUserIdProvider)scope.Resolve<IUserIdProvider>()).UserId = userId;
        return await scope.Resolve<IPermissionService>().CheckPinPermissionAsync(new Command(outletId, pin), _permission, null, default);
    }

    private async Task Refused(string? userId, Guid outletId, string? pin = null)
    {
        var exception = await Assert.ThrowsAsync<BadRequestException>(() => Check(userId, outletId, pin));
        Assert.Equal(PermissionErrorCodes.UserIsNotTenantUserForOutlet, exception.Code);
    }

    /// <summary>Stores the tenant's two outlets and groups, then the user.</summary>
    private async Task<string> Given(bool admin = false, bool tenantAdmin = false, Guid[]? outlets = null, Guid[]? groups = null, string? pin = null, string gone = "")
    {
        // Yields Now only for the scenario named by gone, so at most one record is disabled or
        // deleted.
        DateTime? At(string what) => gone == what ? Now : null;
        // _otherOutlet is never disabled or deleted; only _outlet takes part in the gone
        // scenarios.
        await Store(Outlet(_outlet, At("OutletDisabled"), At("OutletDeleted")), Outlet(_otherOutlet, null, null),
            new PermissionGroup(_group, Now, Now, _tenant, "Granting", default, [_permission]),
            new PermissionGroup(_emptyGroup, Now, Now, _tenant, "Empty", default, []));
        return await User(admin, tenantAdmin, outlets, groups, pin, gone);
    }

    /// <summary>Stores an identity user with a global admin, or else with a tenant user of the tenant.</summary>
    private async Task<string> User(bool admin = false, bool tenantAdmin = false, Guid[]? outlets = null, Guid[]? groups = null, string? pin = null, string gone = "")
    {
        DateTime? At(string what) => gone == what ? Now : null;
        // The identity user's id in text form is the provider user id the tests sign in with.
        var id = Guid.NewGuid();
        var providerUserId = id.ToString();
        var email = new EmailAddress($"{id}@example.com");
        await Store(new IdentityUser(id, Now, Now, new PersonalName(), email, true, "", null, At("IdentityUserDeleted"), At("IdentityUserDisabled"),
            [new IdentityUserAuthentication(Guid.NewGuid(), default, providerUserId)]),
            admin
                ? new AdminUser(Guid.NewGuid(), id, email, new PersonalName(), default, Now, At("AdminUserDeleted"))
                : new TenantUser(Guid.NewGuid(), _tenant, Now, Now, id, email, new PersonalName(), "", false, false, null, null,
                    At("TenantUserDisabled"), At("TenantUserDeleted"), tenantAdmin,
                    pin == null ? [] : [new TenantUserAuthentication(Guid.NewGuid(), AuthenticationTypes.Pin, pin)],
                    (outlets ?? []).Select(i => new TenantUserOutlet(Guid.NewGuid(), i)).ToList(),
                    (groups ?? []).Select(i => new TenantUserPermissionGroup(Guid.NewGuid(), i, null)).ToList(), []));
        return providerUserId;
    }

    /// <summary>
    /// Only id, tenant, time zone and the disabled and deleted stamps matter to these tests; the
    /// rest takes empty, null or default values.
    /// </summary>
    private Outlet Outlet(Guid id, DateTime? disabled, DateTime? deleted) => new(id, _tenant, Now, Now, "Outlet", "UTC", [], disabled, deleted,
        "", null!, "", "", null!, id.ToString(), default, false, null!, "", null!, null, null, "", "", "sv", null, null, null!, false, true, 0,
        default, default, 0, null, null, null!, [], [], [], [], []);

    /// <summary>
    /// The dynamic argument makes Insert bind to each model's runtime type, so it goes to its own
    /// typed collection. The single SaveChangesAsync then commits all of them.
    /// </summary>
    private async Task Store(params IArchiveModel[] models)
    {
        using var scope = fixture.Container.BeginLifetimeScope();
        var connection = scope.Resolve<IMongoDBConnection>();
        foreach (var model in models)
            await Insert((dynamic)model, connection);
        await connection.SaveChangesAsync(default);
    }

    private static async Task Insert<T>(T model, IMongoDBConnection connection) where T : IArchiveModel
        => await (await connection.GetCollectionAsync<T>(default)).InsertAsync(model, default);
}
