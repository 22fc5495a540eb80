/*
 * Autofac module that wires the MongoDB layer for a given IMongoDbModels type. The model set and
 * the manager are singletons. Each lifetime scope gets its own MongoDbCancellationToken and one
 * connection opened with that token, and every IMongoDBView<> or IMongoDBCollection<> resolved in
 * that scope is built from the shared connection by closing a private generic method over the
 * requested type through reflection. The module also scans loaded assemblies for service and
 * provider types, and it registers the change watcher and the syncer as singletons.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Migrations;
using Weltetor.Wildcat.MongoDb.Services;
using Weltetor.Wildcat.Shared.Dtos;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Weltetor.Wildcat.MongoDb.Autofac
{
    public class MongoDbModule<T> : global::Autofac.Module
        where T : IMongoDbModels
    {
        /// <summary>
        /// Caches the closed ResolveView and ResolveCollection methods, keyed by entity Type.GUID.
        /// The registration lambdas capture this module, so the caches are shared by every scope.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, MethodInfo> _viewResolver = new();
        private readonly ConcurrentDictionary<Guid, MethodInfo> _collectionResolver = new();

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<T>().As<IMongoDbModels>().SingleInstance();
            builder.RegisterType<MongoDbManager>().As<IMongoDBManager>().SingleInstance();
            builder.RegisterType<MongoDbCancellationToken>().InstancePerLifetimeScope();

            builder.Register(c =>
            {
                var cancellationToken = c.Resolve<MongoDbCancellationToken>().GetToken();
                // Registration delegates are synchronous, so the async open is blocked on here;
                // this runs once per lifetime scope.
                return c.Resolve<IMongoDBManager>().OpenConnectionAsync(cancellationToken).GetAwaiter().GetResult();
            }).As<IMongoDBConnection>().InstancePerLifetimeScope();

            builder.RegisterGeneric((ctx, types) =>
            {
                var entityType = types[0];
                var cachedContext = ctx.Resolve<IMongoDBConnection>();

                // Two threads can miss at the same time and both build the method; TryAdd keeps
                // the first, and the second is an equivalent MethodInfo, so either one works.
                if (!_viewResolver.TryGetValue(entityType.GUID, out var method))
                {
                    method = GetType().GetMethod(nameof(ResolveView), BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)!.MakeGenericMethod(entityType);
                    _viewResolver.TryAdd(entityType.GUID, method);
                }
                var cancellationToken = ctx.Resolve<MongoDbCancellationToken>().GetToken();

                // The method is invoked on this because the target is an instance method, and the
                // argument array must match its (connection, token) parameter order.
                return method.Invoke(this, new object[] { cachedContext, cancellationToken })!;
            }).As(typeof(IMongoDBView<>)).InstancePerLifetimeScope();

            builder.RegisterGeneric((ctx, types) =>
            {
                var entityType = types[0];
                var cachedContext = ctx.Resolve<IMongoDBConnection>();

                if (!_collectionResolver.TryGetValue(entityType.GUID, out var method))
                {
                    method = GetType().GetMethod(nameof(ResolveCollection), BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)!.MakeGenericMethod(entityType);
                    _collectionResolver.TryAdd(entityType.GUID, method);
                }
                var cancellationToken = ctx.Resolve<MongoDbCancellationToken>().GetToken();

                return method.Invoke(this, new object[] { cachedContext, cancellationToken })!;
            }).As(typeof(IMongoDBCollection<>)).InstancePerLifetimeScope();


            // Only assemblies already loaded when Load runs are scanned, and each concrete
            // IMongoDbService class is registered under all of its interfaces.
            var myServices = AppDomain.CurrentDomain.GetAssemblies().SelectMany(i => i.GetTypes()).Where(t => typeof(IMongoDbService).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);

            foreach (var assemblyType in myServices)
            {
                builder.RegisterType(assemblyType).AsImplementedInterfaces().InstancePerLifetimeScope();
            }

            builder.RegisterAssemblyTypes(AppDomain.CurrentDomain.GetAssemblies()).AsClosedTypesOf(typeof(IMongoDbAchiveModelProvider<>)).AsImplementedInterfaces().InstancePerLifetimeScope();

            builder.RegisterType<MongoDbChangeWatcher>().As<IHostedService>().SingleInstance();

            // UsingConstructor pins the syncer to its IServiceProvider constructor.
            builder.RegisterType<MongoDbSyncer>().UsingConstructor(typeof(IServiceProvider)).As<IMongoDbSyncer>().SingleInstance();

        }

        /// <summary>
        /// Both resolvers return object so that method.Invoke can hand the result to Autofac as the
        /// requested closed generic.
        /// </summary>
        private object ResolveView<TView>(IMongoDBConnection mongoDBConnection, CancellationToken cancellationToken)
            where TView : class, IDto
        {
           return mongoDBConnection.GetViewAsync<TView>(cancellationToken).GetAwaiter().GetResult();
        }

        private object ResolveCollection<TCollection>(IMongoDBConnection mongoDBConnection, CancellationToken cancellationToken)
           where TCollection : class, IArchiveModel
        {
            return mongoDBConnection.GetCollectionAsync<TCollection>(cancellationToken).GetAwaiter().GetResult();
        }
    }
}
