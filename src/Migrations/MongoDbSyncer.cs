/*
 * Queues MongoDB saves and deletes from callers into a bounded channel and writes them from one
 * background loop, which the first call starts. Each public entry point checks every item's type
 * against records built from the model register, adds to a shared pending counter, then writes the
 * batch. The loop sorts items into per-type queues, loads lazy items inside a service scope, and
 * commits through a generic SyncModels method invoked by reflection. QueueLength, IsIdle and the
 * channel count together let WaitForIdleAsync tell when everything queued has been saved.
 * SynchronizeAllAsync pages a full data set from a provider, queues it, waits for idle, then
 * deletes documents not updated during that run.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Metrics;
using Weltetor.Wildcat.Shared.Services.Locking;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Migrations
{
    /// <summary>
    /// Owns a cancellation source that ends the background loop when Dispose cancels it.
    /// </summary>
    public class MongoDbSyncer:IMongoDbSyncer, IDisposable
    {
        /// <summary>
        /// Gets the length of the queue that is currently being processed.
        /// </summary>
        public long QueueLength => Interlocked.Read(ref _queueLength);
        /// <summary>
        /// Stays false until the loop has built its records. After that it is false only while the
        /// loop handles a batch. The loop writes it and WaitForIdleAsync reads it without a lock,
        /// which is why the field is volatile.
        /// </summary>
        public bool IsIdle => _isIdle;

        /// <summary>
        /// Each channel entry is a whole batch, so the capacity counts batches, not items.
        /// SingleReader holds because only ExecuteAsync reads from the channel.
        /// </summary>
        protected readonly Channel<IEnumerable<IMongoDbSyncable>> _channel;
        /// <summary>
        /// Represents a class that handles database operations using MongoDB.
        /// </summary>
        protected readonly IMongoDBManager _mongoDBManager;
        protected readonly ILogger _logger;
        /// <summary>
        /// Keyed by the model type's GUID. Each record holds the type's registration, its closed
        /// SyncModels method and its queue of pending items. The sorted key order is the order in
        /// which full syncs and commits visit the types.
        /// </summary>
        protected readonly SortedDictionary<Guid, ArchiveSyncerRecord> _records;
        /// <summary>
        /// Its token drives the loop and is linked into every full sync. Dispose cancels it.
        /// </summary>
        protected readonly CancellationTokenSource _cancellationTokenSource;
        protected readonly IServiceProvider _serviceProvider;
        protected readonly Shared.Metrics.Gauges.IGauge _queueSize;
        protected readonly Shared.Metrics.Counters.ICounter _failCount;

        protected IMongoDBSettings _mongoDBSettings;
        /// <summary>
        /// Pending item count. Entry points add to it when they accept a batch. It is decremented
        /// for each item dequeued in SyncModels and for each lazy item expanded, and reset to 0
        /// once everything has drained. All access goes through Interlocked.
        /// </summary>
        protected long _queueLength = 0;
        protected bool _disposedValue;
        protected Task _runner;
        /// <summary>
        /// Set only after BuildRecord has finished, and CheckRun waits for it.
        /// </summary>
        protected volatile bool _isAlive;
        protected volatile bool _isIdle;

        public MongoDbSyncer(IMongoDBManager mongoDBManager, IMongoDBSettings mongoDBSettings, ILogger logger)
        {
            _mongoDBSettings = mongoDBSettings;
            _mongoDBManager = mongoDBManager;
            _logger = logger;
            // The capacity is at least 1, so a setting of 0 or -5 still gives a capacity of 1.
            // With FullMode Wait, TryWrite returns false on a full channel instead of dropping
            // anything, which leaves the full-queue policy to WriteToQueueAsync.
            _channel = Channel.CreateBounded<IEnumerable<IMongoDbSyncable>>(new BoundedChannelOptions(Math.Max(1, mongoDBSettings.SyncerBoundedChannelMaxCapacity))
            {
                FullMode = BoundedChannelFullMode.Wait,
                SingleReader = true,
            });
            _cancellationTokenSource = new CancellationTokenSource();
            _records = new SortedDictionary<Guid, ArchiveSyncerRecord>();
            // Stays null until CheckRun starts the loop.
            _runner = null;
        }
        /// <summary>
        /// Only this constructor sets _serviceProvider and the metrics. Without it
        /// SynchronizeAllAsync throws. The gauge and counter are fetched with GetService and may be
        /// null, so every use of them is null-conditional.
        /// </summary>
        public MongoDbSyncer(IServiceProvider serviceProvider)
            : this(serviceProvider.GetRequiredService<IMongoDBManager>(), serviceProvider.GetRequiredService<IMongoDBSettings>(), serviceProvider.GetRequiredService<ILogger>())
        {
            _serviceProvider = serviceProvider;
            _queueSize = serviceProvider.GetService<Shared.Metrics.Gauges.IGauge>();
            _failCount = serviceProvider.GetService<Shared.Metrics.Counters.ICounter>();
        }
        /// <summary>
        /// Each lazy item is counted once here. The loop later removes that count and adds one for
        /// each model the item loads. The sequence is walked here to validate it and walked again
        /// by the loop. An unregistered type throws before anything is counted or queued. This
        /// overload never forces a wait.
        /// </summary>
        public ValueTask SynchronizeArchiveModelsAsync(IEnumerable<ILazyLoadedArchivable> archiveModels, CancellationToken cancellationToken)
        {
            ObjectDisposedException.ThrowIf(_disposedValue, this);
            // Starts the loop if it is not running yet. The loop builds _records, so the
            // ContainsKey checks below see the registered types.
            CheckRun(cancellationToken);
            long count = 0;
            foreach (ILazyLoadedArchivable archiveModel in archiveModels)
            {
                if (!_records.ContainsKey(archiveModel.GetLazyLoadedType().GUID)) {
                    throw new ArgumentException("Type " + archiveModel.GetLazyLoadedType().Name + " is not registered with mongodb.");
                }

                count++;
            }

            // Counted once every item passed, so a refused call leaves no count behind.
            Interlocked.Add(ref _queueLength, count);

            return WriteToQueueAsync(archiveModels, false, cancellationToken);
        }
        /// <summary>
        /// Deletes are checked by their declared Type, not their runtime type. With forceWait set,
        /// the caller waits for space even when the policy would throw or drop.
        /// </summary>
        public ValueTask SynchronizeDeleteAsync(IEnumerable<MongoDbSyncDelete> mongoDbSyncDeletes, bool forceWait, CancellationToken cancellationToken)
        {
            ObjectDisposedException.ThrowIf(_disposedValue, this);
            CheckRun(cancellationToken);
            long count = 0;
            foreach (MongoDbSyncDelete mongoDbSyncDelete in mongoDbSyncDeletes)
            {
                if (!_records.ContainsKey(mongoDbSyncDelete.Type.GUID))
                {
                    throw new ArgumentException("Type " + mongoDbSyncDelete.Type.Name + " is not registered with mongodb.");
                }

                count++;
            }

            Interlocked.Add(ref _queueLength, count);

            return WriteToQueueAsync(mongoDbSyncDeletes, forceWait, cancellationToken);
        }

        /// <summary>
        /// Always passes forceWait false, so the configured full-queue policy applies.
        /// </summary>
        public ValueTask SynchronizeArchiveModelsAsync(IEnumerable<IArchivable> archiveModels, CancellationToken cancellationToken)
        {
            // Models whose CreateArchiveModel returns null are filtered out. ToList creates them
            // once, now, so the worker saves the models that were counted.
            return SynchronizeArchiveModelsAsync(archiveModels.Select(i => i.CreateArchiveModel()).Where(i => i != null).ToList(), false, cancellationToken);
        }
        /// <summary>
        /// SynchronizeAllAsync&lt;T&gt; calls this with forceWait true, so a full queue cannot drop
        /// or refuse a page of a full sync.
        /// </summary>
        public ValueTask SynchronizeArchiveModelsAsync(IEnumerable<IArchiveModel> archiveModels, bool forceWait, CancellationToken cancellationToken)
        {
            ObjectDisposedException.ThrowIf(_disposedValue, this);
            CheckRun(cancellationToken);
            long count = 0;
            foreach (IArchiveModel archiveModel in archiveModels)
            {
                if (!_records.ContainsKey(archiveModel.GetType().GUID))
                {
                    throw new ArgumentException("Type " + archiveModel.GetType().Name + " is not registered with mongodb.");
                }

                count++;
            }

            Interlocked.Add(ref _queueLength, count);

            return WriteToQueueAsync(archiveModels, forceWait, cancellationToken);
        }

        /// <summary>
        /// Model types are known only at runtime, so each one goes through reflection to the
        /// generic overload. Types run one after another in record order. An error in one type is
        /// logged and the next type still runs.
        /// </summary>
        public async ValueTask SynchronizeAllAsync(CancellationToken cancellationToken)
        {
            if (_serviceProvider == null) {
                throw new ApplicationException("MongoDbSyncer is not dependency injected with IServiceProvider");
            }

            CheckRun(cancellationToken);
            // Picks the public generic overload, SynchronizeAllAsync<T>. Records exist only for
            // IArchiveModel types, so the T constraint holds for every type passed below.
            MethodInfo method = GetType().GetMethods().FirstOrDefault(i => i.Name == nameof(SynchronizeAllAsync) && i.IsGenericMethod);

            foreach (MongoDbTypeRegistration type in _records.Values.Select(i => i.Type)) {
                try {
                    await (ValueTask)method.MakeGenericMethod(type.Type)
                        .Invoke(this, new object[] { cancellationToken });
                } catch (Exception e) {
                    _logger.Error(e, "Error trying to mongodb fullsync {DtoName}", type.Type.Name);
                }
            }
        }
        public async ValueTask SynchronizeAllAsync<T>(CancellationToken tokens) where T : IArchiveModel
        {
            // Linked so that either the caller's token or disposal cancels the sync. The finally
            // block disposes it.
            CancellationTokenSource linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token, tokens);
            try {
                CancellationToken cancellationToken = linkedTokenSource.Token;
                if (_serviceProvider == null) {
                    throw new ApplicationException("MongoDbSyncer is not dependency injected with IServiceProvider");
                }

                CheckRun(cancellationToken);
                // Taken once before paging. Every queued model gets it in its metadata, and the
                // purge later compares each document's Modified against this moment.
                var syncTime = DateTime.UtcNow;
                using (var scope = _serviceProvider.CreateScope())
                {
                    IMongoDbAchiveModelProvider<T>? mongoDbAchiveModelProvider = scope.ServiceProvider.GetService<IMongoDbAchiveModelProvider<T>>();
                    if (mongoDbAchiveModelProvider == null) {
                        _logger.Warning("No IMongoDbAchiveModelProvider found for type {DtoName}", typeof(T).Name);
                        return;
                    }

                    ILockManager lockManager = scope.ServiceProvider.GetService<ILockManager>();
                    // The lock is keyed by the type's GUID. A second full sync of the same type
                    // running at the same time finds the lock taken, logs a warning and returns
                    // without syncing.
                    lockManager.RegisterLockName(typeof(T).GUID, typeof(T).Name, "Mongo Db Sync");
                    using ILock syncLock = await lockManager.TryLockAsync(typeof(T).GUID, cancellationToken);
                    if (!syncLock.Successful) {
                        _logger.Warning("MongoDB SynchronizeAllAsync lock already taken for type {DtoName}", typeof(T).Name);
                        return;
                    }

                    // The flags are consumed. They are read once and reset to None on the shared
                    // registration, so they apply to this run only. A type without a record runs
                    // with None.
                    MongoDbSyncFlags flags = MongoDbSyncFlags.None;
                    if (_records.TryGetValue(typeof(T).GUID, out ArchiveSyncerRecord? record)) {
                        flags = record.Type.SyncFlags;
                        record.Type.SyncFlags = MongoDbSyncFlags.None;
                    }

                    using (IMongoDBConnection mongodb = await scope.ServiceProvider.GetService<IMongoDBManager>().OpenConnectionAsync(cancellationToken))
                    {
                        IMongoDBCollection<T> mongoDBCollection = await mongodb.GetCollectionAsync<T>(cancellationToken);

                        // The provider reads this context to produce each next page, and Update
                        // moves it forward after each page. For example, a page of 50 items raises
                        // Nth by 1 and Total by 50.
                        MongoDbSyncContext<T> context = new MongoDbSyncContext<T>(mongodb, mongoDBCollection, DateTime.UtcNow, flags);
                        int pagecount = 0;
                        int totalCount = 0;
                        do
                        {
                            try
                            {   
                                // If the provider or the queueing throws, paging stops. A null
                                // result also stops it, and so does an empty page.
                                pagecount = 0;
                                IEnumerable<T>? results = await mongoDbAchiveModelProvider.SyncGetAllAsync(context, cancellationToken);
                                if (results == null)
                                {
                                    break;
                                }

                                // Select is lazy. ToList runs it now, so SyncTime is stamped on
                                // every model and pagecount is final before the context is
                                // updated. An existing SyncTime entry is overwritten.
                                await SynchronizeArchiveModelsAsync(results.Select(i =>
                                {
                                    IArchiveMetadata metadata = mongoDBCollection.GetArchiveMetadata(i);
                                    if (!metadata.Data.TryAdd("SyncTime", syncTime))
                                    {
                                        metadata.Data["SyncTime"] = syncTime;
                                    }

                                    pagecount++;
                                    return (IArchiveModel)i;
                                }).ToList(), true, cancellationToken );

                                context.Update(context.Nth + 1, context.Total + pagecount);
                            } catch (Exception e)
                            {
                                _logger.Error(e, "Error in SynchronizeAllAsync for {DtoName}", typeof(T).Name);
                                pagecount = 0;
                                // The pages not fetched must not be purged, so a failed run purges nothing.
                                totalCount = 0;
                            } finally
                            {
                                // For pages of 100, 100 and then 0 items, totalCount reaches 200
                                // and the loop ends on the empty page.
                                totalCount += pagecount;
                            }
                        } while (pagecount > 0);

                        // The purge only runs if this run synced at least one item and no page
                        // failed, so an empty provider never clears the collection.
                        if (totalCount > 0)
                        {
                            // shortcut to syncer cannot sync until all other synced data is complete.
                            await WaitForIdleAsync(cancellationToken); // only delete after the even queued are complete

                            // Purge records that havent been updated.
                            // Cannot just delete records that havent been synced because they may have been deleted by other mechanisms.
                            // Therefore we must check if they have been updated.  If they havent then we delete them.
                            long count = await mongoDBCollection.DeleteAsync(i => i.ArchiveMetadata.Modified < syncTime, cancellationToken);
                            // Saves the purge on this connection.
                            await mongodb.SaveChangesAsync(cancellationToken);
                            _logger.Information("MongoDb {DtoName} sync updated: {SyncCount} objects and deleted {DeletedCount} objects", typeof(T).Name, totalCount, count);
                        }

                    }
                }
            } finally {
                linkedTokenSource.Dispose();
            }
        }

        /// <summary>
        /// Starts the loop if needed, then polls. The delays run 1, 2, 3 ms and so on, up to 100 ms
        /// per pass. Cancelling the token throws from Task.Delay.
        /// </summary>
        public async ValueTask WaitForIdleAsync(CancellationToken cancellationToken)
        {
            CheckRun(cancellationToken);
            int nth = 0;
            // The delay grows by 1 ms per pass, capped at 100 ms. A batch still in the channel
            // counts too, since a commit may reset the count between its counting and its write.
            while (!IsIdle || QueueLength > 0 || _channel.Reader.Count > 0)
            {
                await Task.Delay(Math.Min(++nth, 100), cancellationToken);
            }
        }
        /// <summary>
        /// TryWrite fails when the channel is full. Under forceWait or the Wait policy, the method
        /// waits for space and tries again. Under Throw it raises MongoDbException. Otherwise it
        /// hands the batch to OnDropped, or logs a warning, and returns. Items refused by Throw or
        /// dropped stay in _queueLength until the loop's drain reset clears them.
        /// </summary>
        protected virtual async ValueTask WriteToQueueAsync(IEnumerable<IMongoDbSyncable> archiveModels, bool forceWait, CancellationToken cancellationToken)
        {
            while (!_channel.Writer.TryWrite(archiveModels))
            {
                // Queue is full
                if (forceWait || _mongoDBSettings.SyncerPolicy == SyncerFullPolicy.Wait)
                {
                    // After space is signalled the outer loop retries TryWrite, because another
                    // writer may take the free slot first.
                    if (!await _channel.Writer.WaitToWriteAsync(cancellationToken))
                    {
                        _logger.Warning("Excessive waiting in SynchronizeArchiveModelsAsync trying to sync.");
                    }
                }
                else
                {
                    if (_mongoDBSettings.SyncerPolicy == SyncerFullPolicy.Throw)
                    {
                        throw new MongoDbException("MongoDb syncer queue full.");
                    }
                    else if (OnDropped != null)
                    {
                        await OnDropped(_serviceProvider, archiveModels, cancellationToken);
                        break;
                    }
                    else
                    {
                        // Count enumerates the batch one more time.
                        _logger.Warning("MongoDb Sync: Dropping {Count} archive models", archiveModels.Count());
                        break; // Drop the write.
                    }
                }
            }
        }

        /// <summary>
        /// BuildRecord runs before _isAlive is set, so CheckRun returns only once the records
        /// exist. For each batch, the loop sorts items into per-type queues, commits every 10
        /// seconds while batches keep arriving, and drains all queues once the channel is empty.
        /// </summary>
        protected virtual async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            await BuildRecord(cancellationToken);
            _isAlive = true;
            _isIdle = _channel.Reader.Count == 0;
            Stopwatch sinceLastCommit = Stopwatch.StartNew();
            TimeSpan commitTime = TimeSpan.FromSeconds(10);
            // Created on the first lazy item in a batch and disposed after that batch, so all lazy
            // loads of one batch share one scope.
            IServiceScope? serviceScope = null;
            _queueSize?.Set(0);
            
            await foreach (IEnumerable<IMongoDbSyncable> data in _channel.Reader.ReadAllAsync(cancellationToken))
            {
                _isIdle = false;
                try
                {
                    try
                    {
                        // Groups by runtime type. group.Key is used only for archive models, while
                        // deletes and lazy items find their record through the type they carry.
                        foreach (IGrouping<Guid, IMongoDbSyncable> group in data.GroupBy(i => i.GetType().GUID, i => i))
                        {
                            foreach (IMongoDbSyncable i in group)
                            {
                                if (i is ILazyLoadedArchivable lazyLoaded)
                                {
                                    // The lazy item was counted once; the models it loads are
                                    // counted as they are queued below.
                                    Interlocked.Decrement(ref _queueLength);
                                    try
                                    {
                                        if (_records.TryGetValue(lazyLoaded.GetLazyLoadedType().GUID, out ArchiveSyncerRecord? record))
                                        {
                                            if (serviceScope == null)
                                            {
                                                serviceScope = _serviceProvider.CreateScope();
                                            }

                                            IEnumerable<IArchiveModel>? lazyData = await lazyLoaded.GetLazyLoadedAsync(serviceScope, cancellationToken)
                                                .ConfigureAwait(continueOnCapturedContext: false);
                                            if (lazyData != null)
                                            {
                                                foreach (IArchiveModel? item in lazyData)
                                                {
                                                    if (item != null)
                                                    {
                                                        record.Data.Enqueue(item);
                                                        Interlocked.Increment(ref _queueLength);
                                                    }
                                                }
                                            }

                                        }

                                        // The lazy item itself is never queued. If its type has no
                                        // record, nothing is loaded and only its own count is
                                        // removed.
                                        continue;
                                    } catch (Exception e)
                                    {
                                        _logger.Error(e, "Error trying to lazyload {DtoName}", i.GetType().Name);
                                        continue;
                                    }
                                }

                                if (i is IArchiveModel)
                                {
                                    // Archive models whose type has no record are skipped here
                                    // without a log entry.
                                    if (_records.TryGetValue(group.Key, out ArchiveSyncerRecord? record))
                                    {
                                        record.Data.Enqueue(i);
                                    }
                                } else if (i is MongoDbSyncDelete mongoDbSyncDelete)
                                {
                                    if (_records.TryGetValue(mongoDbSyncDelete.Type.GUID, out ArchiveSyncerRecord record))
                                    {
                                        record.Data.Enqueue(i);
                                    }
                                }
                                else
                                {
                                    _logger.Warning("MongoDB Syncer: {DtoName} is not an IArchiveModel", i.GetType().Name);
                                }
                            }
                        }
                    } finally
                    {
                        serviceScope?.Dispose();
                        serviceScope = null;
                    }

                    // A steady stream of batches keeps the channel non-empty, so the drain loop
                    // below never runs. This periodic commit saves work anyway, at most once per
                    // 10 seconds and only when a batch arrives.
                    if (sinceLastCommit.Elapsed > commitTime)
                    {
                        await Commit(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                        sinceLastCommit.Restart();
                    }

                    // Runs only while no batch is waiting in the channel. Each Commit takes at
                    // most one commit-size slice per type, so the loop repeats until every queue
                    // is empty.
                    while (_channel.Reader.Count <= 0 && _records.SelectMany(i => i.Value.Data).Any())
                    {
                        int queued = _records.Sum(i => i.Value.Data.Count);
                        await Commit(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                        sinceLastCommit.Restart();
                        // A commit that took nothing (e.g. no connection) is retried after a pause.
                        if (_records.Sum(i => i.Value.Data.Count) == queued)
                        {
                            await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                        }
                    }
                    
                    // When all queues and the channel are empty, the counter is reset to 0. This
                    // clears counts for items that were counted but never dequeued, such as
                    // dropped writes; a batch still in the channel keeps its count.
                    if (_channel.Reader.Count <= 0 && !_records.SelectMany(i => i.Value.Data).Any())
                    {
                        _ = Interlocked.Exchange(ref _queueLength, 0);
                        _queueSize?.Set(0);
                    }
                    else
                    {
                        _queueSize?.Set(QueueLength);
                    }

                    // Makes a cancelled loop end through the catch below instead of going on to
                    // the next batch.
                    cancellationToken.ThrowIfCancellationRequested();
                } catch (OperationCanceledException) {
                    // Ends the loop when disposed or when the loop's own token is cancelled. Any
                    // other cancellation moves on to the next batch. Other exceptions are logged,
                    // and items left in the queues wait for a later commit.
                    if (_disposedValue || cancellationToken.IsCancellationRequested) {
                        break;   
                    }
                } catch (Exception e)
                {
                    _logger.Error(e, "Error executing task.");
                } finally
                {
                    // Runs after every batch, even when it failed, so WaitForIdleAsync is not left
                    // waiting on a batch that ended in an error.
                    _isIdle = true;
                }
            }

            _logger.Information("MongoDB syncer task shutdown.");
        }


        /// <summary>
        /// Opens one connection per commit and runs each pending type's SyncModels in record order.
        /// It saves whenever the items written since the last save reach the commit size, then once
        /// more at the end. For example, with a size of 100, type A writing 100 triggers a save,
        /// and type B writing 30 is saved by the final call. Errors are logged and counted in the
        /// fail counter.
        /// </summary>
        protected virtual async Task Commit(CancellationToken cancellationToken)
        {
            try
            {
                // Returns without opening a connection. The finally block still updates the gauge.
                if (!_records.Where(i => i.Value.Data.Count > 0).Any())
                {
                    return;
                }

                int collectedCount = 0;
                using IMongoDBConnection connection = await _mongoDBManager.OpenConnectionAsync(cancellationToken);
                foreach (ArchiveSyncerRecord record in _records.Select(i => i.Value).Where(i => i.Data.Count > 0))
                {
                    int saved =  await ((Task<int>)record.SyncFunction.Invoke(this, new object[] { record.Data, connection, cancellationToken }))
                        .ConfigureAwait(continueOnCapturedContext: false);
                    collectedCount += saved;
                    if (collectedCount >= GetMaxCommitSize())
                    {
                        collectedCount = 0;
                        await connection.SaveChangesAsync(cancellationToken);
                    }
                }

                await connection.SaveChangesAsync(cancellationToken);
            } catch (Exception e)
            {
                _logger.Error(e, "Error committing");
                _failCount?.Increase();
                return;
            } finally
            {
                _queueSize?.Set(QueueLength);
            }
        }
        /// <summary>
        /// Marks the object disposed first, so new entry-point calls throw. If a loop was started,
        /// it blocks until the queue is idle and empty, then cancels the loop. The default token
        /// never cancels, so the wait has no time limit.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                this._disposedValue = true;
                if (_runner != null)
                {
                    // WaitForIdleAsync calls CheckRun, which does nothing here because the loop is
                    // already alive.
                    WaitForIdleAsync(default).GetAwaiter().GetResult();
                }
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Opening and at once disposing a connection makes a connection failure throw here, before
        /// _isAlive is set. CheckRun then sees the completed runner and rethrows the error. Only
        /// non-readonly types assignable to IArchiveModel get a record, so the entry points reject
        /// items of any other type.
        /// </summary>
        protected async Task BuildRecord(CancellationToken cancellationToken)
        {
            _records.Clear();
            using (await _mongoDBManager.OpenConnectionAsync(cancellationToken)){}
            foreach (MongoDbTypeRegistration type in _mongoDBManager.GetModelRegister().GetRegisteredTypes().Where(i => !i.IsReadonly))
            {
                if (type.Type.IsAssignableTo(typeof(IArchiveModel)))
                {
                    // Finds the protected SyncModels and closes it for each type once here, so
                    // Commit only has to invoke it.
                    MethodInfo syncModelMethod = GetType().GetMethod("SyncModels", BindingFlags.NonPublic | BindingFlags.Instance);
                    _records.TryAdd(type.Type.GUID, new ArchiveSyncerRecord(type, syncModelMethod.MakeGenericMethod(type.Type), new Queue<IMongoDbSyncable>()));
                }
            }

        }
        protected record ArchiveSyncerRecord(MongoDbTypeRegistration Type, MethodInfo SyncFunction, Queue<IMongoDbSyncable> Data);

        /// <summary>
        /// Dequeues items until the queue is empty or the commit size is reached, decrementing the
        /// pending count once per item. When an Id is already collected, the earlier entry is
        /// removed and the later one appended, so the last write wins. For example, a queue of a1,
        /// b, a2, where a1 and a2 share an Id, writes b and then a2, returns 2 and lowers the count
        /// by 3.
        /// </summary>
        protected virtual async Task<int> SyncModels<T>(Queue<IMongoDbSyncable> values, IMongoDBConnection mongoDBConnection, CancellationToken cancellationToken) where T : IArchiveModel
        {
            IMongoDBCollection<T> mongoDBCollection = await mongoDBConnection.GetCollectionAsync<T>(cancellationToken);
            int count = 0;
            List<IMongoDbSyncable> savedValues = new(GetMaxCommitSize());
            while (values.Count > 0)
            {
                if (!values.TryDequeue(out IMongoDbSyncable? item))
                {
                    break;
                }

                Interlocked.Decrement(ref _queueLength);
                for (int i = 0; i < savedValues.Count; i++)
                {
                    if (savedValues[i].Id == item.Id)
                    {
                        savedValues.RemoveAt(i);
                        break;
                    }
                }

                savedValues.Add(item);

                if (savedValues.Count >= GetMaxCommitSize())
                {
                    break;
                }
            }

            foreach (IMongoDbSyncable item in savedValues)
            {
                if (item is MongoDbSyncDelete mongoDbSyncDelete)
                {
                    // A delete removes the document with that Id and is not synchronized.
                    await mongoDBCollection.DeleteAsync(i => i.Id ==mongoDbSyncDelete.Id, cancellationToken);
                    continue;
                }

                await mongoDBCollection.SynchronizeAsync((T)item, cancellationToken);
            }
            
            return savedValues.Count;
        }

        /// <summary>
        /// Never below 100. A setting of 20 gives 100, and a setting of 500 gives 500.
        /// </summary>
        private int GetMaxCommitSize() => Math.Max(_mongoDBSettings.SyncerCommitSize, 100);

        /// <summary>
        /// Fast path when the loop is alive. Otherwise the lock on the channel lets only one caller
        /// start the runner, and that caller blocks, polling every 10 ms, until BuildRecord has
        /// finished. Cancelling the caller's token ends the wait, but the started runner keeps
        /// going.
        /// </summary>
        private void CheckRun(CancellationToken cancellationToken)
        {
            if (!_isAlive)
            {
                lock (_channel)
                {
                    if (_runner == null)
                    {
                        _runner = ExecuteAsync(_cancellationTokenSource.Token);
                        while (!_isAlive) 
                        {
                            // A runner that failed to start (e.g. no connection) is dropped and
                            // its error thrown, so the next call starts a new one.
                            if (_runner.IsCompleted)
                            {
                                Task failed = _runner;
                                _runner = null;
                                failed.GetAwaiter().GetResult();
                            }
                            Thread.Sleep(10);
                            cancellationToken.ThrowIfCancellationRequested();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static, so one handler serves every instance. It receives the instance's
        /// _serviceProvider, which is null for instances built with the first constructor, together
        /// with the refused batch and the token. It replaces the warning for full queues under a
        /// policy that neither waits nor throws.
        /// </summary>
        public static Func<IServiceProvider, IEnumerable<IMongoDbSyncable>, CancellationToken, Task> OnDropped = null;
    }
}
