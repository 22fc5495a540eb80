// The host's part: build the container with the module, hand in what a host hands in, sync a few
// records through the archive syncer, read them back through the lookup services and check a permission.
using System.Reflection;
using System.Text.Json.Serialization;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Weltetor.Wildcat.MongoDb;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Autofac;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.MongoDb.Models.IdentityUsers;
using Weltetor.Wildcat.MongoDb.Models.Outlets;
using Weltetor.Wildcat.MongoDb.Models.PermissionGroups;
using Weltetor.Wildcat.MongoDb.Models.Tenants;
using Weltetor.Wildcat.MongoDb.Models.TenantUsers;
using Weltetor.Wildcat.MongoDb.Services.IdentityUsers;
using Weltetor.Wildcat.MongoDb.Services.Outlets;
using Weltetor.Wildcat.MongoDb.Services.Tenants;
using Weltetor.Wildcat.MongoDb.Services.TenantUsers;
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.Shared.Services.Locking;
using Weltetor.Wildcat.Shared.Services.Permissions;
using Weltetor.Wildcat.Shared.ValueObjects;

var builder = new ContainerBuilder();
// Populate adds Autofac's IServiceProvider and scope-factory registrations even though the service
// collection is empty.
builder.Populate(new ServiceCollection());
// The module takes ExampleModels as its model list; that type's RegisterModels names every model
// this host stores.
builder.RegisterModule(new MongoDbModule<ExampleModels>());
// With no command-line arguments, FirstOrDefault is null, so the local address applies; any first
// argument replaces it entirely.
builder.RegisterInstance(new MongoDBSettings { ConnectionString = args.FirstOrDefault() ?? "mongodb://127.0.0.1:27017/?directConnection=true", DatabaseNameOverride = "example" }).As<IMongoDBSettings>();
// Warning minimum level, so only warnings, errors and fatal events reach the console.
builder.RegisterInstance(new LoggerConfiguration().MinimumLevel.Warning().WriteTo.Console().CreateLogger()).As<ILogger>();
builder.RegisterType<ExampleEnvironment>().As<IEnvironmentService>();
// SingleInstance gives one lock manager shared for the container's whole lifetime.
builder.RegisterType<ExampleLockManager>().As<ILockManager>().SingleInstance();
builder.AddPermissions<ExampleUserIdProvider>();
// Disposing the container when the program ends releases the instances it owns.
using var container = builder.Build();

// Fresh ids on each run mean records left by earlier runs never match these ids.
var (tenantId, outletId, identityUserId, groupId, permissionId) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
// One UTC timestamp serves every created and modified field below.
var now = DateTime.UtcNow;
var email = new EmailAddress("anna@example.com");
var syncer = container.Resolve<IMongoDbSyncer>();
// The tenant user links the identity user to outletId and to group groupId, the group lists
// permissionId, and the identity user's authentication carries ExampleUserIdProvider.UserId. This
// chain is what the permission check at the end depends on.
await syncer.SynchronizeArchiveModelsAsync(new IArchiveModel[]
{
    New<Tenant>(new { id = tenantId, created = now, modified = now, name = "Example tenant" }),
    New<Outlet>(new { id = outletId, tenantId, created = now, modified = now, name = "Example outlet", timeZoneId = "UTC" }),
    New<IdentityUser>(new { id = identityUserId, created = now, modified = now, email, name = new PersonalName(), authentications = new[] { new IdentityUserAuthentication(Guid.NewGuid(), default, ExampleUserIdProvider.UserId) } }),
    New<TenantUser>(new { id = Guid.NewGuid(), tenantId, created = now, modified = now, identityUserId = (Guid?)identityUserId, email, name = new PersonalName(), authentications = new List<TenantUserAuthentication>(),
        outlets = new List<TenantUserOutlet> { new(Guid.NewGuid(), outletId) }, permissionGroups = new List<TenantUserPermissionGroup> { new(Guid.NewGuid(), groupId, null) } }),
    New<PermissionGroup>(new { id = groupId, created = now, modified = now, tenantId, name = "Cashiers", permissions = new List<Guid> { permissionId } }),
}, true, default);
// The syncer exposes a queue through QueueLength and IsIdle; waiting for idle first keeps the
// reads below from running ahead of queued writes.
await syncer.WaitForIdleAsync(default);

// Instances created inside this child scope are disposed when the scope ends.
using (var scope = container.BeginLifetimeScope())
{
    var tenant = await scope.Resolve<ITenantMongoDbService>().GetByIdAsync(tenantId, default);
    var outlet = await scope.Resolve<IOutletMongoDbService>().GetByIdAsync(outletId, default);
    var identityUser = await scope.Resolve<IIdentityUserMongoDbService>().GetByProviderUserIdAsync(ExampleUserIdProvider.UserId, default);
    // Expected count is 1, because only the one TenantUser synced above carries this fresh
    // identityUserId.
    var tenantUsers = await scope.Resolve<ITenantUserMongoDbService>().GetListByIdentityUserIdAsync(identityUserId, default);
    Console.WriteLine($"Tenant: {tenant.Name} ({tenant.Id})");
    // The null-forgiving operator assumes the synced records exist; a missing one throws
    // NullReferenceException here.
    Console.WriteLine($"Outlet: {outlet!.Name} of tenant {outlet.TenantId}");
    Console.WriteLine($"Identity user: {identityUser!.Email.Email} ({identityUser.Id})");
    Console.WriteLine($"Tenant users of that identity user: {tenantUsers.Count}");

    // PinOverride is null, so no PIN is offered and the check rests on the signed-in user from
    // ExampleUserIdProvider; errorMessage is also null.
    var result = await scope.Resolve<IPermissionService>().CheckPinPermissionAsync(new PinCommand(outletId, null), permissionId, null, default);
    // PermissionTenantUser is null for a global admin, so the null-forgiving operator assumes the
    // grant came through the synced tenant user; the printed id is tenantId.
    Console.WriteLine($"Permission {permissionId} at the outlet: granted through a tenant user of tenant {result.PermissionTenantUser!.TenantId}");
}

// Builds a model through its [JsonConstructor]: the given values by parameter name, defaults elsewhere.
static T New<T>(object values)
{
    // Anonymous-object property names become keys matched case-insensitively, so the key
    // "tenantId" fills the parameter tenantId and "id" fills id.
    var given = values.GetType().GetProperties().ToDictionary(i => i.Name, i => i.GetValue(values), StringComparer.OrdinalIgnoreCase);
    // Single throws unless exactly one public constructor carries [JsonConstructor].
    var constructor = typeof(T).GetConstructors().Single(i => i.IsDefined(typeof(JsonConstructorAttribute)));
    // An unmatched parameter gets zero for value types (Guid.Empty, false, null for Guid?) and
    // null for reference types; a given value of the wrong type makes Invoke throw
    // ArgumentException.
    return (T)constructor.Invoke(constructor.GetParameters()
        .Select(i => given.TryGetValue(i.Name!, out var value) ? value : i.ParameterType.IsValueType ? Activator.CreateInstance(i.ParameterType) : null).ToArray());
}

/// <summary>The models this host uses, and the permission view.</summary>
public class ExampleModels : IMongoDbModels
{
    public bool Skip => false;

    public async Task RegisterModels(IMongoDbModelRegister register, CancellationToken cancellationToken)
    {
        await register.RegisterModelAsync<Tenant>(cancellationToken);
        await register.RegisterModelAsync<Outlet>(cancellationToken);
        await register.RegisterModelAsync<IdentityUser>(cancellationToken);
        await register.RegisterModelAsync<TenantUser>(cancellationToken);
        await register.RegisterModelAsync<PermissionGroup>(cancellationToken);
        await register.RegisterModelAsync<Weltetor.Wildcat.MongoDb.Models.AdminUsers.AdminUser>(cancellationToken);
        await register.RegisterPermissionModels(cancellationToken);
    }
}

public class ExampleEnvironment : IEnvironmentService
{
    public string EnvironmentName => "Example";
    public bool IsDevelopment() => true;
}

/// <summary>A single process needs no shared locks: every lock is granted.</summary>
public class ExampleLockManager : ILockManager
{
    /// <summary>
    /// Lock names are ignored because no lock is tracked.
    /// </summary>
    public void RegisterLockName(Guid lockId, string name, string description) { }
    public Task<ILock> TryLockAsync(Guid lockId, CancellationToken cancellationToken) => Task.FromResult<ILock>(new Granted());
    private sealed class Granted : ILock
    {
        public bool Successful => true;
        /// <summary>
        /// A granted lock holds nothing, so disposing it releases nothing.
        /// </summary>
        public void Dispose() { }
    }
}

/// <summary>The signed-in user of this example.</summary>
public class ExampleUserIdProvider : IUserIdProvider
{
    /// <summary>
    /// Generated once per process by the static initializer; the synced IdentityUser's
    /// authentication uses this same value, so the signed-in user can be matched.
    /// </summary>
    public static string UserId { get; } = $"user-{Guid.NewGuid()}";
    public Task<string?> GetProviderUserIdAsync(CancellationToken cancellationToken) => Task.FromResult<string?>(UserId);
}

/// <summary>
/// The positional record satisfies IPinPermission through its generated OutletId and PinOverride
/// properties.
/// </summary>
public record PinCommand(Guid OutletId, string? PinOverride) : IPinPermission;
