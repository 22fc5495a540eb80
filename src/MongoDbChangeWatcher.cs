/*
 * Opens one database-wide change stream and relays each change to every registered consumer. The
 * stream is narrowed by a pipeline to the collection names from the settings. StartAsync creates
 * one bounded channel per consumer, hands each consumer its reader, and then reads the cursor on a
 * background task. That task writes every event to every channel in order and completes all
 * channels when the stream ends, fails or is cancelled. StopAsync cancels the shared token, which
 * stops both the stream and the consumers.
 */
using Microsoft.Extensions.Hosting;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using Serilog;
using System.Text.Json.Nodes;
using System.Threading.Channels;
using Weltetor.Wildcat.MongoDb.Abstractions;
using ChangeStreamOperationType = Weltetor.Wildcat.MongoDb.Abstractions.ChangeStreamOperationType;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// Hosted service that watches the collections named by the settings through one change stream
    /// and hands every change to each registered consumer through a bounded channel of its own.
    /// </summary>
    public class MongoDbChangeWatcher : IHostedService
    {
        private readonly IMongoDBManager _mongoDBManager;
        private readonly IMongoDBSettings _mongoDBSettings;
        private readonly IEnumerable<IMongoDBChangeConsumerService> _consumers;
        private readonly ILogger _logger;
        private readonly CancellationTokenSource _cancellationTokenSource = new();
        private readonly List<Channel<IMongoDBChangeObject>> _channels = new();
        private Task? _runner;

        public MongoDbChangeWatcher(IMongoDBManager mongoDBManager, IMongoDBSettings mongoDBSettings, IEnumerable<IMongoDBChangeConsumerService> consumers, ILogger logger)
        {
            _mongoDBManager = mongoDBManager;
            _mongoDBSettings = mongoDBSettings;
            _consumers = consumers;
            _logger = logger;
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            // A null or empty list from the settings turns the watcher off: there is no stream and
            // there are no channels, _runner stays null, and StopAsync only cancels.
            var collections = _mongoDBSettings.GetWatchCollections()?.ToArray() ?? Array.Empty<string>();
            if (collections.Length == 0)
            {
                return;
            }

            // Opening a connection first makes sure the database and its collections are set up.
            using (await _mongoDBManager.OpenConnectionAsync(cancellationToken)) { }
            // Requires the concrete MongoDbManager; any other IMongoDBManager implementation makes
            // this cast throw InvalidCastException.
            var database = ((MongoDbManager)_mongoDBManager).Database;

            var pipeline = new EmptyPipelineDefinition<ChangeStreamDocument<BsonDocument>>()
                .Match(new BsonDocument("ns.coll", new BsonDocument("$in", new BsonArray(collections))));
            // UpdateLookup fills the full document for update events too; the before-image stays
            // null unless the collection keeps pre-images.
            var options = new ChangeStreamOptions
            {
                FullDocument = ChangeStreamFullDocumentOption.UpdateLookup,
                FullDocumentBeforeChange = ChangeStreamFullDocumentBeforeChangeOption.WhenAvailable
            };
            var cursor = await database.WatchAsync(pipeline, options, cancellationToken);

            foreach (var consumer in _consumers)
            {
                // A capacity setting of 0 or below is raised to 1. A bounded channel created this
                // way waits when full, so one slow consumer holds up delivery to all of them.
                var channel = Channel.CreateBounded<IMongoDBChangeObject>(Math.Max(1, _mongoDBSettings.WatcherBoundedChannelMaxCapacity));
                _channels.Add(channel);
                // Consumers get the watcher's own token rather than the StartAsync one, so they
                // stop when StopAsync cancels it.
                consumer.StartConsumer(channel.Reader, _cancellationTokenSource.Token);
            }

            // Every channel exists before the loop starts, so the list is not changed while
            // WatchAsync iterates it.
            _runner = Task.Run(() => WatchAsync(cursor, _cancellationTokenSource.Token));
        }

        private async Task WatchAsync(IChangeStreamCursor<ChangeStreamDocument<BsonDocument>> cursor, CancellationToken cancellationToken)
        {
            try
            {
                using (cursor)
                {
                    while (await cursor.MoveNextAsync(cancellationToken))
                    {
                        foreach (var change in cursor.Current)
                        {
                            // Enum.Parse maps the driver's operation name onto the abstraction
                            // enum by name and throws when that enum lacks it; the general catch
                            // then logs the error and the watch ends.
                            var changeObject = new MongoDBChangeObject(
                                change.CollectionNamespace.CollectionName,
                                change.CollectionNamespace.DatabaseNamespace.DatabaseName,
                                Enum.Parse<ChangeStreamOperationType>(change.OperationType.ToString()),
                                ToJson(change.FullDocument),
                                ToJson(change.FullDocumentBeforeChange));

                            foreach (var channel in _channels)
                            {
                                // The same change object goes to each consumer in turn.
                                await channel.Writer.WriteAsync(changeObject, cancellationToken);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                // A failure ends the watch for good: it is logged, not rethrown, and nothing
                // restarts the stream.
                _logger.Error(ex, "MongoDb change stream failed.");
            }
            finally
            {
                foreach (var channel in _channels)
                {
                    // Completing the writers lets readers finish once they have drained their
                    // channels; TryComplete does not throw when a writer is already complete.
                    channel.Writer.TryComplete();
                }
            }
        }

        /// <summary>
        /// Delete events carry no full document, and the before-image may be absent, so a null
        /// document passes through as null.
        /// </summary>
        private static JsonNode? ToJson(BsonDocument? document) => document == null ? null : BsonSerializer.Deserialize<JsonObject>(document);

        public async Task StopAsync(CancellationToken cancellationToken)
        {
            _cancellationTokenSource.Cancel();
            if (_runner != null)
            {
                // WatchAsync handles its own exceptions, so awaiting it here only waits for the
                // loop and the channel completion.
                await _runner;
            }
        }

        private sealed record MongoDBChangeObject(string CollectionName, string DatabaseName, ChangeStreamOperationType OperationType, JsonNode? DataAfter, JsonNode? DataBefore) : IMongoDBChangeObject;
    }
}
