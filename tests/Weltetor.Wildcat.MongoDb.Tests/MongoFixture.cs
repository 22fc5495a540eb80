/*
 * xUnit collection fixture shared by every test class in the "mongo" collection. It runs a local
 * database server as a node process and builds one Autofac container wired to it. The constructor
 * walks up to the folder holding a .sln, picks a free port, starts server.js from stubs/mongod,
 * and blocks until the server reports it is listening. It then registers MongoDbModule with
 * TestModels, plus the environment, lock, change consumer and user-id implementations the tests
 * need. Dispose tears down the container before ending the process.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Autofac;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.MongoDb.Models.AdminUsers;
using Weltetor.Wildcat.MongoDb.Models.ApiTokens;
using Weltetor.Wildcat.MongoDb.Models.Companies.MemberCompanyDetails;
using Weltetor.Wildcat.MongoDb.Models.IdentityUsers;
using Weltetor.Wildcat.MongoDb.Models.Outlets;
using Weltetor.Wildcat.MongoDb.Models.PermissionGroups;
using Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;
using Weltetor.Wildcat.MongoDb.Models.Tenants;
using Weltetor.Wildcat.MongoDb.Models.TenantUsers;
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.Shared.Services.Locking;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests;

/// <summary>
/// Classes marked [Collection("mongo")] share one MongoFixture instance, and xUnit does not run
/// them in parallel with one another.
/// </summary>
[CollectionDefinition("mongo")]
public class MongoCollection : ICollectionFixture<MongoFixture>
{
}

/// <summary>
/// One stand-in and one container for the whole run: migrations and registration run once per process.
/// </summary>
public class MongoFixture : IDisposable
{
    /// <summary>
    /// Used both as the container's database override and by tests that open the database through
    /// their own MongoClient.
    /// </summary>
    public const string DatabaseName = "tests";
    private readonly Process _mongod;

    public MongoFixture()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        // Tests must run from a folder below one containing a .sln, since server.js is found
        // relative to it.
        while (root.GetFiles("*.sln").Length == 0)
            root = root.Parent!;
        // Port 0 makes the system assign a free port; the listener is stopped at once so the
        // server can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _mongod = Process.Start(new ProcessStartInfo("node", $"\"{Path.Combine(root.FullName, "stubs", "mongod", "server.js")}\" --port {port}") { RedirectStandardOutput = true })!;
        // Reads startup output until a line contains "listening". If the process ends first,
        // ReadLine returns null and the loop stops.
        while (_mongod.StandardOutput.ReadLine() is { } line && !line.Contains("listening"))
        {
        }
        // Keeps draining the server's output so a full pipe never stalls it.
        _ = _mongod.StandardOutput.ReadToEndAsync();
        // directConnection=true makes the driver talk to this one server without discovering a
        // replica set.
        ConnectionString = $"mongodb://127.0.0.1:{port}/?directConnection=true";

        var builder = new ContainerBuilder();
        // Populating an empty ServiceCollection adds Autofac's
        // Microsoft.Extensions.DependencyInjection integration registrations.
        builder.Populate(new ServiceCollection());
        builder.RegisterModule(new MongoDbModule<TestModels>());
        builder.RegisterInstance(new MongoDBSettings { ConnectionString = ConnectionString, DatabaseNameOverride = DatabaseName, WatchCollections = new() { "Tenant" } }).As<IMongoDBSettings>();
        builder.RegisterInstance(new LoggerConfiguration().CreateLogger()).As<ILogger>();
        builder.RegisterType<TestEnvironment>().As<IEnvironmentService>();
        builder.RegisterType<TestLockManager>().As<ILockManager>().SingleInstance();
        // Registered under the interface and under its own type, so it can be resolved either way;
        // SingleInstance shares one consumer for the whole run.
        builder.RegisterType<ChangeFeed.TestChangeConsumer>().As<IMongoDBChangeConsumerService>().AsSelf().SingleInstance();
        // PermissionTests resolve IUserIdProvider and cast it to TestUserIdProvider to set the
        // signed-in user.
        builder.AddPermissions<TestUserIdProvider>();
        Container = builder.Build();
    }

    public string ConnectionString { get; }
    public IContainer Container { get; }

    public void Dispose()
    {
        // The container goes first while the server still runs; Kill(true) then ends the node
        // process together with its child processes.
        Container.Dispose();
        _mongod.Kill(true);
        _mongod.Dispose();
    }
}

/// <summary>
/// Lists the models the module registers, awaited one after another in this order.
/// </summary>
public class TestModels : IMongoDbModels
{
    public bool Skip => false;

    public async Task RegisterModels(IMongoDbModelRegister register, CancellationToken cancellationToken)
    {
        await register.RegisterModelAsync<ApiToken>(cancellationToken);
        await register.RegisterModelAsync<Tenant>(cancellationToken);
        await register.RegisterModelAsync<Outlet>(cancellationToken);
        await register.RegisterModelAsync<IdentityUser>(cancellationToken);
        await register.RegisterModelAsync<TenantUser>(cancellationToken);
        await register.RegisterModelAsync<AdminUser>(cancellationToken);
        await register.RegisterModelAsync<PermissionGroup>(cancellationToken);
        await register.RegisterModelAsync<PurchaseProduct>(cancellationToken);
        await register.RegisterPermissionModels(cancellationToken);
        await register.RegisterViewModelAsync<MemberCompanyDetail>(cancellationToken);
    }
}

public class TestEnvironment : IEnvironmentService
{
    public string EnvironmentName => "Test";
    public bool IsDevelopment() => false;
}

/// <summary>
/// Every TryLockAsync succeeds at once with a lock whose Dispose does nothing, so no call waits on
/// another; RegisterLockName keeps nothing.
/// </summary>
public class TestLockManager : ILockManager
{
    public void RegisterLockName(Guid lockId, string name, string description)
    {
    }

    public Task<ILock> TryLockAsync(Guid lockId, CancellationToken cancellationToken) => Task.FromResult<ILock>(new TestLock());

    private sealed class TestLock : ILock
    {
        public bool Successful => true;

        public void Dispose()
        {
        }
    }
}
