/*
 * Stores one linked set of records, then checks each lookup service. The set is a tenant, an
 * outlet, an identity user, a tenant user and an admin user. Each service must find its record by
 * id or by a related id, and must miss a random id. Make builds models by reflection through their
 * JsonConstructor, so a test supplies only the fields it needs; ChangeFeedTests reuses it.
 * SaveAsync commits each batch in its own scope before the lookups run in a fresh scope. A raw
 * JSON read of the IdentityUserAdminCheck view checks the joined permission data.
 */
using System.Reflection;
using System.Text.Json.Serialization;
using Autofac;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.AdminUsers;
using Weltetor.Wildcat.MongoDb.Models.IdentityUsers;
using Weltetor.Wildcat.MongoDb.Models.Outlets;
using Weltetor.Wildcat.MongoDb.Models.Tenants;
using Weltetor.Wildcat.MongoDb.Models.TenantUsers;
using Weltetor.Wildcat.MongoDb.Services.AdminUsers;
using Weltetor.Wildcat.MongoDb.Services.IdentityUsers;
using Weltetor.Wildcat.MongoDb.Services.Outlets;
using Weltetor.Wildcat.MongoDb.Services.Tenants;
using Weltetor.Wildcat.MongoDb.Services.TenantUsers;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.Core;

[Collection("mongo")]
public class LookupTests(MongoFixture fixture)
{
    /// <summary>
    /// Builds a model through its [JsonConstructor]: the given values by parameter name, defaults elsewhere.
    /// </summary>
    public static T Make<T>(object values)
    {
        // Names match case-insensitively, so an anonymous member such as tenantId fills a
        // constructor parameter spelled tenantId or TenantId.
        var given = values.GetType().GetProperties().ToDictionary(i => i.Name, i => i.GetValue(values), StringComparer.OrdinalIgnoreCase);
        // Single throws unless exactly one public constructor carries JsonConstructor.
        var constructor = typeof(T).GetConstructors().Single(i => i.IsDefined(typeof(JsonConstructorAttribute)));
        // A parameter with no given value gets a default: a value created by Activator for value
        // types, null for reference types. A given value must fit the parameter's type, or Invoke
        // throws.
        return (T)constructor.Invoke(constructor.GetParameters()
            .Select(i => given.TryGetValue(i.Name!, out var value) ? value : i.ParameterType.IsValueType ? Activator.CreateInstance(i.ParameterType) : null).ToArray());
    }

    /// <summary>
    /// Each call commits its items in its own scope, so later saves and the lookups see them.
    /// </summary>
    private async Task SaveAsync<T>(params T[] items) where T : IArchiveModel
    {
        using var scope = fixture.Container.BeginLifetimeScope();
        await scope.Resolve<IMongoDBCollection<T>>().InsertAsync(items, default);
        await scope.Resolve<IMongoDBConnection>().SaveChangesAsync(default);
    }

    [Fact]
    public async Task LookupServicesFindStoredRecords()
    {
        var (tenantId, outletId, identityUserId, tenantUserId, adminUserId, missing) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        // The provider user id is the identity user's id as text, which the identity and
        // permission lookups search by.
        var providerUserId = identityUserId.ToString();
        await SaveAsync(Make<Tenant>(new { id = tenantId, name = "tenant" }));
        await SaveAsync(Make<Outlet>(new { id = outletId, tenantId, name = "outlet" }));
        await SaveAsync(Make<IdentityUser>(new { id = identityUserId, authentications = new[] { new IdentityUserAuthentication(Guid.NewGuid(), default, providerUserId) } }));
        await SaveAsync(Make<TenantUser>(new { id = tenantUserId, tenantId, identityUserId = (Guid?)identityUserId, outlets = new[] { new TenantUserOutlet(Guid.NewGuid(), outletId) }, permissionGroups = Array.Empty<TenantUserPermissionGroup>() }));
        await SaveAsync(Make<AdminUser>(new { id = adminUserId, identityUserId }));

        using var scope = fixture.Container.BeginLifetimeScope();
        var tenants = scope.Resolve<ITenantMongoDbService>();
        var outlets = scope.Resolve<IOutletMongoDbService>();
        var tenantUsers = scope.Resolve<ITenantUserMongoDbService>();
        var adminUsers = scope.Resolve<IAdminUserMongoDbService>();
        var identityUsers = scope.Resolve<IIdentityUserMongoDbService>();

        Assert.Equal((true, false), (await tenants.AnyAsync(tenantId, default), await tenants.AnyAsync(missing, default)));
        Assert.Equal("tenant", (await tenants.GetByIdAsync(tenantId, default)).Name);
        // The missing id is left out of the result rather than failing the lookup.
        Assert.Equal(tenantId, Assert.Single(await tenants.GetListByIdsAsync(new List<Guid> { tenantId, missing }, default)).Id);
        // Outlet AnyAsync takes the tenant id first. A missing tenant makes it false even for the
        // stored outlet.
        Assert.Equal((true, false), (await outlets.AnyAsync(tenantId, outletId, default), await outlets.AnyAsync(missing, outletId, default)));
        Assert.Equal(outletId, Assert.Single(await outlets.GetListByIdsAsync(new List<Guid> { outletId }, default)).Id);
        Assert.Null(await outlets.GetByIdAsync(missing, default));
        Assert.True(await tenantUsers.AnyAsync(tenantUserId, default));
        // The tenant user is found through the identity user id stored on it.
        Assert.Equal(tenantUserId, Assert.Single(await tenantUsers.GetListByIdentityUserIdAsync(identityUserId, default)).Id);
        Assert.Null(await tenantUsers.GetByIdAsync(missing, default));
        // The admin user is found through its identity user id and returned with its own id.
        Assert.Equal(adminUserId, (await adminUsers.GetByIdentityUserIdAsync(identityUserId, default))!.Id);
        Assert.Equal((true, (AdminUser?)null), (await adminUsers.AnyAsync(adminUserId, default), await adminUsers.GetByIdAsync(missing, default)));
        Assert.Equal(identityUserId, (await identityUsers.GetByProviderUserIdAsync(providerUserId, default))!.Id);
        Assert.Equal((true, (IdentityUser?)null), (await identityUsers.AnyAsync(identityUserId, default), await identityUsers.GetByProviderUserIdAsync("none", default)));

        // The permission view joins the identity user with its admin and tenant user records.
        var permissionUser = await (await scope.Resolve<IMongoDBConnection>().GetJsonAsync("IdentityUserAdminCheck", default))
            .FirstOrDefaultAsync(i => (Guid)i["IdentityUserId"] == identityUserId, default);
        Assert.True(permissionUser!["IsAdmin"]!.GetValue<bool>());
        // Exactly one tenant user appears: the one saved above with this identity user id.
        Assert.Single(permissionUser["TenantUsers"]!.AsArray());
    }
}
