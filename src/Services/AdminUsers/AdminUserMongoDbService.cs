/*
 * Gives read-only lookups of admin users over an injected MongoDB view. Every method builds a
 * predicate and hands it, with the caller's cancellation token, to the view, and the view does the
 * querying.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.AdminUsers;
using System.Threading;

namespace Weltetor.Wildcat.MongoDb.Services.AdminUsers
{
    /// <summary>
    /// The interface lets callers and tests depend on these lookups without using the concrete
    /// class.
    /// </summary>
    public interface IAdminUserMongoDbService : IMongoDbService
    {
        Task<bool> AnyAsync(Guid adminUserId, CancellationToken cancellationToken);
        Task<AdminUser?> GetByIdAsync(Guid adminUserId, CancellationToken cancellationToken);
        Task<AdminUser?> GetByIdentityUserIdAsync(Guid identityUserId, CancellationToken cancellationToken);
    }


    public partial class AdminUserMongoDbService : IAdminUserMongoDbService
    {
        /// <summary>
        /// This view is injected once and is the only data source. Its setup and lifetime belong to
        /// whoever registers it.
        /// </summary>
        private readonly IMongoDBView<AdminUser> _mongoDBView;

        public AdminUserMongoDbService(IMongoDBView<AdminUser> mongoDBView)
        {
            _mongoDBView = mongoDBView;
        }

        public Task<bool> AnyAsync(Guid adminUserId, CancellationToken cancellationToken)
        {
          // Checks only that the id exists and does not load the document.
          return _mongoDBView.AnyAsync(adminUser => adminUser.Id == adminUserId, cancellationToken);
        }


        public Task<AdminUser?> GetByIdAsync(Guid adminUserId, CancellationToken cancellationToken) 
        {
          // The result is nullable, so callers must handle an id with no match.
          return _mongoDBView.FirstOrDefaultAsync(adminUser => adminUser.Id == adminUserId, cancellationToken);
        }

        public Task<AdminUser?> GetByIdentityUserIdAsync(Guid identityUserId, CancellationToken cancellationToken)
        {
            // Matches on the linked identity user rather than the admin's own id. If several admin
            // users share that link, only one is returned.
            return _mongoDBView.FirstOrDefaultAsync(adminUser => adminUser.IdentityUserId == identityUserId, cancellationToken);
        }
    };
}
