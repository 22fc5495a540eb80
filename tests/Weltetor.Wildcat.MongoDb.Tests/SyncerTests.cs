/*
 * Integration tests that drive the MongoDB syncer against a live database and check what lands in
 * the collections. Most tests queue models, deletes or lazy items on a syncer, wait for it to go
 * idle, then read the documents back through a fresh lifetime scope. Some tests build their own
 * syncer on a child scope that has a one-batch queue, a chosen full-queue policy, a lock manager
 * that always or never succeeds, and an optional recording gauge. Full-sync tests feed pages
 * through static lists on the provider classes, so each test resets them with Set before running.
 * One test swaps in the static OnDropped hook and must clear it afterwards.
 */
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Migrations;
using Weltetor.Wildcat.MongoDb.Models.ApiTokens;
using Weltetor.Wildcat.MongoDb.Models.Companies.MemberCompanyDetails;
using Weltetor.Wildcat.MongoDb.Models.PurchaseProducts;
using Weltetor.Wildcat.MongoDb.Models.Taxes;
using Weltetor.Wildcat.Shared.Events.DatabaseEvents;
using Weltetor.Wildcat.Shared.Metrics.Gauges;
using Weltetor.Wildcat.Shared.Services.Locking;
using Weltetor.Wildcat.Shared.ValueObjects;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests;

/// <summary>
/// The syncer as a host uses it: the module's IMongoDbSyncer, or one built on a child scope with its own settings and locks.
/// </summary>
[Collection("mongo")]
public class SyncerTests(MongoFixture fixture)
{
    /// <summary>
    /// Shared by Product and LooseProduct so both build their unit prices the same way.
    /// </summary>
    private static readonly PricePerUnit TenCrowns = new(new Money(10m, default));

    /// <summary>
    /// Resolved anew on each use from the fixture's container, which all tests in the "mongo"
    /// collection share.
    /// </summary>
    private IMongoDbSyncer Syncer => fixture.Container.Resolve<IMongoDbSyncer>();

    /// <summary>
    /// Only the id and name can be chosen; two tokens given the same id target the same document.
    /// </summary>
    private static ApiToken Token(Guid? id = null, string name = "token") => new(id ?? Guid.NewGuid(), Guid.NewGuid(), null, DateTime.UtcNow, DateTime.UtcNow, null, name, Guid.NewGuid(), false);

    private static PurchaseProduct Product() => new(Guid.NewGuid(), new OrderedProduct(default, false), TenCrowns, TenCrowns, false, false, null, [], [], [], [], [], [], [], []);

    /// <summary>
    /// Waiting for idle after queueing lets the following reads see the written batch; without it
    /// ReadAsync could run before the commit.
    /// </summary>
    private async Task SyncAsync(params IArchiveModel[] models)
    {
        await Syncer.SynchronizeArchiveModelsAsync(models, false, default);
        await Syncer.WaitForIdleAsync(default);
    }

    private async Task<T?> ReadAsync<T>(Guid id) where T : class, IArchiveModel
    {
        // A fresh scope per read, so the collection is resolved and released each time; the result
        // is null when no document has that id.
        using var scope = fixture.Container.BeginLifetimeScope();
        return await scope.Resolve<IMongoDBCollection<T>>().FirstOrDefaultAsync(i => i.Id == id, default);
    }

    /// <summary>
    /// A syncer of its own (disposed with the scope): a queue of one batch, the given policy and lock manager.
    /// </summary>
    private ILifetimeScope Scope(SyncerFullPolicy policy, bool lockFree, IGauge? gauge = null) => fixture.Container.BeginLifetimeScope(b =>
    {
        // Registered only when given, so other scopes keep the container's gauge.
        if (gauge != null)
            b.RegisterInstance(gauge).As<IGauge>();
        // A capacity of 1 means one waiting batch fills the channel, which the queue-count and
        // full-queue tests rely on.
        b.RegisterInstance(new MongoDBSettings { ConnectionString = fixture.ConnectionString, SyncerBoundedChannelMaxCapacity = 1, SyncerPolicy = policy }).As<IMongoDBSettings>();
        // The flag sets Successful on every lock this manager hands out.
        b.RegisterInstance(new Locks(lockFree)).As<ILockManager>();
        // ExternallyOwned stops Autofac from disposing this factory, whose Dispose would dispose
        // the very scope it wraps.
        b.Register(c => new Scopes(c.Resolve<ILifetimeScope>())).As<IServiceScopeFactory>().ExternallyOwned();
        // One syncer per test scope, built from that scope's provider so it sees the settings and
        // locks registered above.
        b.Register(c => new MongoDbSyncer(c.Resolve<IServiceProvider>())).InstancePerLifetimeScope();
    });

    [Fact]
    public async Task QueuedModelsAreWrittenAndReadable()
    {
        var (a, b) = (Token(name: "a"), Token(name: "b"));
        await SyncAsync(a, b);
        Assert.Equal("a", (await ReadAsync<ApiToken>(a.Id))!.Name);
        Assert.Equal("b", (await ReadAsync<ApiToken>(b.Id))!.Name);
    }

    [Fact]
    public async Task DeletesRemove()
    {
        var token = Token();
        await SyncAsync(token);
        await Syncer.SynchronizeDeleteAsync([new MongoDbSyncDelete(token)], false, default);
        await Syncer.WaitForIdleAsync(default);
        Assert.Null(await ReadAsync<ApiToken>(token.Id));
    }

    [Fact]
    public async Task DuplicatesInOneCommitCollapseToTheLast()
    {
        var id = Guid.NewGuid();
        // The first and last tokens share an id in one call; the read expects the later one to
        // win.
        await SyncAsync(Token(id, "first"), Token(), Token(id, "last"));
        Assert.Equal("last", (await ReadAsync<ApiToken>(id))!.Name);
    }

    [Fact]
    public async Task ArchivableAndLazyLoadedModelsAreSynced()
    {
        var (product, token, copied) = (Product(), Token(), new Archivable());
        // Archivable's copy counter makes its name record how many times CreateArchiveModel ran.
        await Syncer.SynchronizeArchiveModelsAsync([product, copied], default);
        // The loader yields the token only when handed a non-null scope, so a stored token shows
        // the syncer passes one.
        await Syncer.SynchronizeArchiveModelsAsync([new LazyTokens(scope => Task.FromResult<IEnumerable<IArchiveModel>>(scope == null ? [] : [token]))], default);
        await Syncer.WaitForIdleAsync(default);
        Assert.NotNull(await ReadAsync<PurchaseProduct>(product.Id));
        Assert.NotNull(await ReadAsync<ApiToken>(token.Id));
        // The archive copy is made once, when queued.
        Assert.Equal("copy 1", (await ReadAsync<ApiToken>(copied.Id))!.Name);
    }

    /// <summary>
    /// Lazy items count the models they load, and a batch waiting in the channel keeps its count: the queue count never goes below 0.
    /// </summary>
    [Fact]
    public async Task TheQueueCountFollowsLazyModelsAndWaitingBatches()
    {
        var gauge = new Gauge();
        using var scope = Scope(SyncerFullPolicy.Wait, true, gauge);
        var syncer = scope.Resolve<MongoDbSyncer>();
        // The lazy item loads two tokens; the gauge must account for them without any recorded
        // value dropping below 0.
        await syncer.SynchronizeArchiveModelsAsync([new LazyTokens(_ => Task.FromResult<IEnumerable<IArchiveModel>>([Token(), Token()]))], default);
        await syncer.WaitForIdleAsync(default);
        Assert.DoesNotContain(gauge.Values, i => i < 0);

        // RunContinuationsAsynchronously keeps SetResult from running the syncer's continuation
        // inline on the test thread.
        var (started, gate) = (new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously), new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously));
        // The loader signals that it started, then blocks on gate, holding the runner busy.
        await syncer.SynchronizeArchiveModelsAsync([new LazyTokens(async _ => { started.SetResult(); await gate.Task; return []; })], default);
        await started.Task;
        // With the runner held, this batch sits in the one-slot channel, and its count must stay
        // counted while it waits.
        await syncer.SynchronizeArchiveModelsAsync([Token()], false, default);
        gate.SetResult();
        await syncer.WaitForIdleAsync(default);
        Assert.DoesNotContain(gauge.Values, i => i < 0);
        // Once everything has run, the queue length is back to 0.
        Assert.Equal(0, syncer.QueueLength);
    }

    [Fact]
    public async Task ACommitWithoutConnectionIsRetriedAfterAPause()
    {
        // The wrapper lets the syncer's first open through and fails later opens until Failing is
        // cleared.
        var manager = new FailingOpens(fixture.Container.Resolve<IMongoDBManager>());
        var syncer = new MongoDbSyncer(manager, new MongoDBSettings(), new Serilog.LoggerConfiguration().CreateLogger());
        var token = Token();
        // The commit's open fails, so the batch stays pending.
        await syncer.SynchronizeArchiveModelsAsync([token], false, default);
        await Task.Delay(500);
        // The start accounts for one open, so at most two failed attempts fit in 500 ms; a tight
        // retry loop would exceed this.
        Assert.InRange(manager.Opens, 1, 3);

        manager.Failing = false;
        // Completes only after a retry reaches the real manager and the batch is written.
        await syncer.WaitForIdleAsync(default);
        Assert.NotNull(await ReadAsync<ApiToken>(token.Id));
        // Built outside the container, so it is disposed here.
        syncer.Dispose();
    }

    [Theory]
    [InlineData(typeof(Tax))]
    [InlineData(typeof(MemberCompanyDetail))]
    public async Task UnregisteredOrReadonlyTypesAreRefused(Type type)
    {
        // A valid ApiToken delete is paired with the refused type; the whole call must throw, and
        // AsTask adapts the ValueTask for the assertion.
        await Assert.ThrowsAsync<ArgumentException>(() => Syncer.SynchronizeDeleteAsync([new MongoDbSyncDelete(Guid.NewGuid(), typeof(ApiToken)), new MongoDbSyncDelete(Guid.NewGuid(), type)], false, default).AsTask());
        // The refused call leaves nothing queued to wait for.
        await Syncer.WaitForIdleAsync(new CancellationTokenSource(TimeSpan.FromSeconds(5)).Token);
    }

    [Fact]
    public async Task AStartWithoutConnectionThrowsAndAnUnusedSyncerDisposesWithoutStarting()
    {
        var settings = new MongoDBSettings();
        var logger = new Serilog.LoggerConfiguration().CreateLogger();
        // Disposing a syncer that was never used must not throw, even though every call on
        // Unreachable throws.
        new MongoDbSyncer(new Unreachable(), settings, logger).Dispose();
        var syncer = new MongoDbSyncer(new Unreachable(), settings, logger);
        // The start's TimeoutException surfaces from WaitForIdleAsync, and a second call throws
        // again, so a failed start is not treated as finished.
        await Assert.ThrowsAsync<TimeoutException>(() => syncer.WaitForIdleAsync(default).AsTask());
        await Assert.ThrowsAsync<TimeoutException>(() => syncer.WaitForIdleAsync(default).AsTask());
    }

    /// <summary>
    /// A lazy item holds the runner, a second batch fills the queue, the third meets the policy.
    /// </summary>
    [Theory]
    [InlineData(SyncerFullPolicy.Wait)]
    [InlineData(SyncerFullPolicy.Throw)]
    [InlineData(SyncerFullPolicy.Drop)]
    public async Task AFullQueueFollowsThePolicy(SyncerFullPolicy policy)
    {
        using var scope = Scope(policy, true);
        var syncer = scope.Resolve<MongoDbSyncer>();
        var (started, gate) = (new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously), new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously));
        IEnumerable<IMongoDbSyncable>? dropped = null;
        // OnDropped is static; the lambda stores the dropped batch and returns it as its task
        // result.
        MongoDbSyncer.OnDropped = (_, batch, _) => Task.FromResult(dropped = batch);
        try
        {
            // The lazy item blocks the runner until gate is set.
            await syncer.SynchronizeArchiveModelsAsync([new LazyTokens(async _ => { started.SetResult(); await gate.Task; return [Token()]; })], default);
            await started.Task;
            // This batch takes the channel's only slot.
            await syncer.SynchronizeArchiveModelsAsync([Token()], false, default);
            var last = Token();
            // The third batch meets the policy: Throw must raise MongoDbException, while Wait and
            // Drop return a task.
            var third = policy == SyncerFullPolicy.Throw
                ? Assert.ThrowsAsync<MongoDbException>(() => syncer.SynchronizeArchiveModelsAsync([last], false, default).AsTask())
                : syncer.SynchronizeArchiveModelsAsync([last], false, default).AsTask();
            // Only Wait leaves the third call pending while the queue is full; Throw and Drop
            // complete at once.
            Assert.Equal(policy != SyncerFullPolicy.Wait, third.IsCompleted);
            gate.SetResult();
            await third;
            await syncer.WaitForIdleAsync(default);
            // The last token is stored only under Wait; Throw refuses it and Drop discards it.
            Assert.Equal(policy == SyncerFullPolicy.Wait, await ReadAsync<ApiToken>(last.Id) != null);
            // Only Drop hands OnDropped a batch, and it holds just the last token; otherwise
            // dropped stays null and the comparison is false.
            Assert.Equal(policy == SyncerFullPolicy.Drop, dropped?.Single() == last);
        }
        finally
        {
            // Cleared so later tests running on the shared syncer type see no hook.
            MongoDbSyncer.OnDropped = null;
        }
    }

    [Fact]
    public async Task FullSyncPagesStampsPurgesAndTakesTheFlagsOnce()
    {
        // Stored before the full sync and absent from every page, so the purge should remove it.
        var stale = Product();
        await SyncAsync(stale);
        // Sets Forced on the registered PurchaseProduct type so the test can check that the flags
        // reach the provider.
        fixture.Container.Resolve<IMongoDBManager>().GetModelRegister().GetRegisteredTypes().Single(i => i.Type == typeof(PurchaseProduct)).SyncFlags = MongoDbSyncFlags.Forced;
        // Asks 0 and 1 return these pages, and ask 2 returns an empty page, which ends the paging.
        PurchaseProduct[][] pages = [[Product(), Product()], [Product()]];
        ProductProvider.Set(pages);
        await Syncer.SynchronizeAllAsync<PurchaseProduct>(default);

        Assert.Equal(new[] { 0, 1, 2 }, ProductProvider.Asked);
        // Every one of the three asks carried Forced.
        Assert.Equal(Enumerable.Repeat(MongoDbSyncFlags.Forced, 3), ProductProvider.Flags);
        Assert.Null(await ReadAsync<PurchaseProduct>(stale.Id));
        var stored = await Task.WhenAll(pages.SelectMany(i => i).Select(i => ReadAsync<PurchaseProduct>(i.Id)));
        // All products from one run share a single SyncTime stamp in their archive metadata.
        Assert.Single(stored.Select(i => i!.ArchiveMetadata!.Data["SyncTime"]!.ToJsonString()).Distinct());

        ProductProvider.Set(pages);
        await Syncer.SynchronizeAllAsync<PurchaseProduct>(default);
        // The second run sees None on every ask, so Forced was used by the first run only.
        Assert.Equal(new[] { MongoDbSyncFlags.None }, ProductProvider.Flags.Distinct());
        // Synchronize stamps Modified, so the purge keeps what the second run synced again.
        Assert.All(await Task.WhenAll(pages.SelectMany(i => i).Select(i => ReadAsync<PurchaseProduct>(i.Id))), Assert.NotNull);
    }

    [Fact]
    public async Task FullSyncStopsPagingWhenAPageCannotBeQueued()
    {
        var (stored, later) = (Product(), Product());
        await SyncAsync(stored);
        // LooseProduct is not registered, so page 1 cannot be queued.
        ProductProvider.Set([Product()], [new LooseProduct()], [later]);
        await Syncer.SynchronizeAllAsync<PurchaseProduct>(default);
        // Paging stops at the failing page; page 2 is never requested.
        Assert.Equal(new[] { 0, 1 }, ProductProvider.Asked);
        Assert.Null(await ReadAsync<PurchaseProduct>(later.Id));
        // A run that failed part-way purges nothing.
        Assert.NotNull(await ReadAsync<PurchaseProduct>(stored.Id));
    }

    [Fact]
    public async Task FullSyncSkipsATakenLock()
    {
        // A lock manager whose locks never succeed.
        using var scope = Scope(SyncerFullPolicy.Wait, false);
        var product = Product();
        ProductProvider.Set([product]);
        await scope.Resolve<MongoDbSyncer>().SynchronizeAllAsync<PurchaseProduct>(default);
        // With the lock not taken, the provider is never asked and nothing is written.
        Assert.Empty(ProductProvider.Asked);
        Assert.Null(await ReadAsync<PurchaseProduct>(product.Id));
    }

    [Fact]
    public async Task SynchronizeAllRunsEveryRegisteredType()
    {
        var product = Product();
        ProductProvider.Set([product]);
        // No pages set, so the token provider's first ask returns an empty page and ends its run.
        TokenProvider.Set();
        await Syncer.SynchronizeAllAsync(default);
        Assert.Equal(new[] { 0 }, TokenProvider.Asked);
        Assert.NotNull(await ReadAsync<PurchaseProduct>(product.Id));
    }

    private sealed class Unreachable : IMongoDBManager
    {
        /// <summary>
        /// Every open fails, and GetModelRegister throws below, so any use of this manager shows up
        /// as an exception.
        /// </summary>
        public Task<IMongoDBConnection> OpenConnectionAsync(CancellationToken cancellationToken) => throw new TimeoutException();
        public IMongoDbModelRegister GetModelRegister() => throw new NotSupportedException();
        public void Dispose() { }
    }

    /// <summary>
    /// Opens the first connection (the syncer's start), then fails at once until told otherwise.
    /// </summary>
    private sealed class FailingOpens(IMongoDBManager manager) : IMongoDBManager
    {
        /// <summary>
        /// Volatile because the test thread writes it while the syncer's threads read it.
        /// </summary>
        public volatile bool Failing = true;
        public int Opens;
        /// <summary>
        /// The increment is the left operand, so it runs on every call and counts failed attempts
        /// too; count 1 (the start) always goes through.
        /// </summary>
        public Task<IMongoDBConnection> OpenConnectionAsync(CancellationToken cancellationToken) =>
            Interlocked.Increment(ref Opens) > 1 && Failing ? throw new TimeoutException() : manager.OpenConnectionAsync(cancellationToken);
        public IMongoDbModelRegister GetModelRegister() => manager.GetModelRegister();
        public void Dispose() { }
    }

    private sealed class Gauge : IGauge
    {
        /// <summary>
        /// A concurrent queue because the syncer may set values from other threads; it keeps every
        /// value in order.
        /// </summary>
        public System.Collections.Concurrent.ConcurrentQueue<long> Values { get; } = new();
        public void Set(long value) => Values.Enqueue(value);
    }

    /// <summary>
    /// Makes a new archive copy at each call, named by the call's number.
    /// </summary>
    private sealed class Archivable : IArchivable
    {
        private int _copies;
        public Guid Id { get; } = Guid.NewGuid();
        public bool GetShouldBeSynced(ChangeType changeType) => true;
        /// <summary>
        /// Pre-increment, so the first call names its copy "copy 1", the second "copy 2".
        /// </summary>
        public IArchiveModel CreateArchiveModel() => Token(Id, $"copy {++_copies}");
    }

    /// <summary>
    /// One object serves as both manager and lock, so every TryLockAsync returns this same
    /// instance.
    /// </summary>
    private sealed class Locks(bool free) : ILockManager, ILock
    {
        public bool Successful => free;
        /// <summary>
        /// Registrations are ignored; only the constructor flag decides success.
        /// </summary>
        public void RegisterLockName(Guid lockId, string name, string description) { }
        public Task<ILock> TryLockAsync(Guid lockId, CancellationToken cancellationToken) => Task.FromResult<ILock>(this);
        public void Dispose() { }
    }

    /// <summary>
    /// Opens service scopes under the test's scope (Autofac's factory opens them on the root), so the syncer finds its locks there.
    /// </summary>
    private sealed class Scopes(ILifetimeScope scope) : IServiceScopeFactory, IServiceScope
    {
        public IServiceProvider ServiceProvider => scope.Resolve<IServiceProvider>();
        /// <summary>
        /// Each new scope is a child of the wrapped one, so the syncer finds the test's settings
        /// and locks there.
        /// </summary>
        public IServiceScope CreateScope() => new Scopes(scope.BeginLifetimeScope());
        /// <summary>
        /// Disposing ends the wrapped scope and, with it, its child scopes.
        /// </summary>
        public void Dispose() => scope.Dispose();
    }

    private sealed class LazyTokens(Func<IServiceScope, Task<IEnumerable<IArchiveModel>>> load) : ILazyLoadedArchivable
    {
        public Guid Id { get; } = Guid.NewGuid();
        /// <summary>
        /// Passes the syncer's scope to the loader and ignores the cancellation token.
        /// </summary>
        public Task<IEnumerable<IArchiveModel>> GetLazyLoadedAsync(IServiceScope serviceScope, CancellationToken cancellationToken) => load(serviceScope);
        public Type GetLazyLoadedType() => typeof(ApiToken);
    }

    /// <summary>
    /// Not registered, so queueing it throws.
    /// </summary>
    private sealed class LooseProduct() : PurchaseProduct(Guid.NewGuid(), new OrderedProduct(default, false), SyncerTests.TenCrowns, SyncerTests.TenCrowns, false, false, null, [], [], [], [], [], [], [], []);
}

/// <summary>
/// Hands out the pages a test sets; the module finds its closed subclasses. Stops after 5 asks.
/// </summary>
public abstract class PageProvider<T> : IMongoDbAchiveModelProvider<T> where T : IArchiveModel
{
    /// <summary>
    /// Static members live per closed type, so TokenProvider and ProductProvider keep separate
    /// Pages and Asked lists.
    /// </summary>
    public static List<T[]> Pages { get; private set; } = [];
    public static List<int> Asked { get; } = [];

    public static void Set(params T[][] pages)
    {
        // Copies the arrays into a new list and clears Asked, so each test starts from a clean
        // record.
        Pages = [.. pages];
        Asked.Clear();
    }

    public Task<IEnumerable<T>> GetAllAsync(int nth, CancellationToken cancellationToken)
    {
        Asked.Add(nth);
        // Past the last page the result is empty, and after 5 asks it is null; with two pages,
        // asks 0, 1 and 2 give page 0, page 1 and an empty page.
        return Task.FromResult<IEnumerable<T>>(Asked.Count > 5 ? null : nth < Pages.Count ? Pages[nth] : []);
    }

    /// <summary>
    /// The tests never look up single models, so this throws.
    /// </summary>
    public Task<T> GetFirstAsync(Guid id, CancellationToken cancellationToken) => throw new NotSupportedException();
}

/// <summary>
/// Adds nothing, giving ApiToken its own closed provider and static lists.
/// </summary>
public class TokenProvider : PageProvider<ApiToken>
{
}

/// <summary>
/// Uses the context itself, noting the flags it carries.
/// </summary>
public class ProductProvider : PageProvider<PurchaseProduct>, IMongoDbAchiveModelProvider<PurchaseProduct>
{
    public static List<MongoDbSyncFlags> Flags { get; } = [];

    /// <summary>
    /// Hides the base Set so resetting the pages also clears Flags; calling
    /// PageProvider&lt;PurchaseProduct&gt;.Set directly would leave Flags untouched.
    /// </summary>
    public new static void Set(params PurchaseProduct[][] pages)
    {
        PageProvider<PurchaseProduct>.Set(pages);
        Flags.Clear();
    }

    /// <summary>
    /// Implemented explicitly, so the syncer's context-based call comes here and records the flags
    /// before paging.
    /// </summary>
    Task<IEnumerable<PurchaseProduct>> IMongoDbAchiveModelProvider<PurchaseProduct>.SyncGetAllAsync(IMongoDbSyncContext context, CancellationToken cancellationToken)
    {
        Flags.Add(context.SyncFlags);
        // Narrows the context's page number to int and reuses GetAllAsync, so Asked is recorded
        // too.
        return GetAllAsync((int)context.Nth, cancellationToken);
    }
}
