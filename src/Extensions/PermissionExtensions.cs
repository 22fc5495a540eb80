/*
 * Permission wiring helpers: one registers the MongoDbPermissionUser view model, and the other
 * registers the user-id, permission and permission-user services in Autofac.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Services.Permissions;
using Weltetor.Wildcat.Shared.Services.Permissions;
using Autofac;
using System;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Extensions
{
    public static class PermissionExtensions
    {
        /// <summary>
        /// Awaits the view registration, then returns the same register so setup calls can be
        /// chained.
        /// </summary>
        public static async Task<IMongoDbModelRegister> RegisterPermissionModels(this IMongoDbModelRegister mongoDbModelRegister, CancellationToken cancellationToken)
        {
            await mongoDbModelRegister.RegisterViewModelAsync<MongoDbPermissionUser>(cancellationToken);

            return mongoDbModelRegister;
        }

        /// <summary>
        /// T supplies IUserIdProvider. All three services are registered per lifetime scope, so
        /// each scope gets its own instances, and the builder is returned for chaining.
        /// </summary>
        public static ContainerBuilder AddPermissions<T>(this ContainerBuilder builder) where T : Weltetor.Wildcat.Shared.Services.Permissions.IUserIdProvider
        {
            builder.RegisterType<T>().As<Weltetor.Wildcat.Shared.Services.Permissions.IUserIdProvider>().InstancePerLifetimeScope();
            builder.RegisterType<Weltetor.Wildcat.MongoDb.Services.Permissions.PermissionService>().As<Weltetor.Wildcat.Shared.Services.Permissions.IPermissionService>().InstancePerLifetimeScope();
            builder.RegisterType<MongoDbPermissionUserProvider>().As<Weltetor.Wildcat.Shared.Services.Permissions.IPermissionUserProvider>().InstancePerLifetimeScope();
            return builder;
        }
    }
}
