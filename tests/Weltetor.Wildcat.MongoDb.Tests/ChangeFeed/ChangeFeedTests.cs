/*
 * Checks that the change watcher, a hosted service, hands the consumer changes only from the
 * collections it watches. StartConsumer copies everything from the watcher's channel into its own
 * Received channel, then sets Completed once the watcher closes that channel. The first test reads
 * from the TestChangeConsumer resolved from the fixture's container, so it relies on that being
 * the instance the watcher feeds. It starts the watcher, saves an outlet write and a tenant's
 * insert, update and delete in one scope, reads three changes under a deadline and stops the
 * watcher. The second test shows that default settings never call StartConsumer.
 */
using System.Threading.Channels;
using Autofac;
using Microsoft.Extensions.Hosting;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.Outlets;
using Weltetor.Wildcat.MongoDb.Models.Tenants;
using Weltetor.Wildcat.MongoDb.Tests.Core;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.ChangeFeed;

/// <summary>
/// The caller's consumer: collects what the watcher hands over.
/// </summary>
public class TestChangeConsumer : IMongoDBChangeConsumerService
{
    /// <summary>
    /// The channel is unbounded, so Handle's write does not wait for a reader. The test reads it as
    /// an ordered queue of everything handed over.
    /// </summary>
    public Channel<IMongoDBChangeObject> Received { get; } = Channel.CreateUnbounded<IMongoDBChangeObject>();

    /// <summary>
    /// Stays null until StartConsumer runs. The second test uses that null to show that no consumer
    /// was started.
    /// </summary>
    public TaskCompletionSource? Completed { get; private set; }

    public int MaxConsumerTasks => 1;

    /// <summary>Reads until the watcher completes the channel.</summary>
    public void StartConsumer(ChannelReader<IMongoDBChangeObject> channelReader, CancellationToken cancellationToken)
    {
        // Completed is assigned before the task starts, so once StartConsumer returns a caller can
        // await Completed.
        var completed = Completed = new TaskCompletionSource();
        _ = Task.Run(async () =>
        {
            // ReadAllAsync gets no token, so the loop ends only when the writer completes the
            // channel, which the test triggers with StopAsync.
            await foreach (var change in channelReader.ReadAllAsync())
                await Handle(change, cancellationToken);
            completed.SetResult();
        });
    }

    public Task Handle(IMongoDBChangeObject mongoDBChangeObject, CancellationToken cancellationToken) => Received.Writer.WriteAsync(mongoDBChangeObject, cancellationToken).AsTask();
}

[Collection("mongo")]
public class ChangeFeedTests(MongoFixture fixture)
{
    [Fact]
    public async Task ConsumerReceivesChangesOfWatchedCollectionsOnly()
    {
        // Picks the watcher out of the registered hosted services. Single fails the test if there
        // is none or more than one.
        var watcher = fixture.Container.Resolve<IEnumerable<IHostedService>>().OfType<MongoDbChangeWatcher>().Single();
        var consumer = fixture.Container.Resolve<TestChangeConsumer>();
        await watcher.StartAsync(default);
        var tenantId = Guid.NewGuid();
        using (var scope = fixture.Container.BeginLifetimeScope())
        {
            var tenants = scope.Resolve<IMongoDBCollection<Tenant>>();
            // The outlet insert is the control case: its change must not appear among the three
            // changes read below.
            await scope.Resolve<IMongoDBCollection<Outlet>>().InsertAsync(LookupTests.Make<Outlet>(new { id = Guid.NewGuid(), tenantId, name = "unwatched" }), default);
            await tenants.InsertAsync(LookupTests.Make<Tenant>(new { id = tenantId, name = "before" }), default);
            await tenants.SetPropertyAsync(i => i.Id == tenantId, i => i.Name, "after", default);
            await tenants.DeleteAsync(i => i.Id == tenantId, default);
            // The writes are committed here. Work a scope does not save is discarded with the
            // scope.
            await scope.Resolve<IMongoDBConnection>().SaveChangesAsync(default);
        }

        // One deadline covers all three reads. If fewer changes arrive, ReadAsync throws on
        // cancellation and the test fails.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        var changes = new List<IMongoDBChangeObject>();
        while (changes.Count < 3)
            changes.Add(await consumer.Received.Reader.ReadAsync(timeout.Token));
        // Stopping the watcher should close the channel, which ends the consumer's loop and sets
        // Completed. WaitAsync fails after five seconds otherwise.
        await watcher.StopAsync(default);
        await consumer.Completed!.Task.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.All(changes, i => Assert.Equal(("Tenant", MongoFixture.DatabaseName), (i.CollectionName, i.DatabaseName)));
        Assert.Equal(new[] { ChangeStreamOperationType.Insert, ChangeStreamOperationType.Update, ChangeStreamOperationType.Delete }, changes.Select(i => i.OperationType));
        Assert.Equal("before", changes[0].DataAfter!["Name"]!.GetValue<string>());
        Assert.Equal(tenantId, changes[0].DataAfter!["Id"]!.GetValue<Guid>());
        // The delete carries no document after the change.
        Assert.Null(changes[2].DataAfter);
        // Nothing is queued beyond the three tenant changes, so the outlet write was not
        // forwarded.
        Assert.False(consumer.Received.Reader.TryRead(out _));
    }

    [Fact]
    public async Task SettingsWithoutWatchCollectionsStartNothing()
    {
        var consumer = new TestChangeConsumer();
        // A default MongoDBSettings lists no collections to watch, so StartAsync returns without
        // starting the consumer and Completed stays null.
        await new MongoDbChangeWatcher(fixture.Container.Resolve<IMongoDBManager>(), new MongoDBSettings(), [consumer], fixture.Container.Resolve<Serilog.ILogger>()).StartAsync(default);
        Assert.Null(consumer.Completed);
    }
}
