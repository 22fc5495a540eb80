/*
 * Gives read-only lookups of identity users through an injected MongoDB view. Callers can search
 * by the user's own id or by an external provider's user id. Each method only passes a predicate
 * and the cancellation token to the view.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.IdentityUsers;
using System.Threading;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Services.IdentityUsers
{
    public interface IIdentityUserMongoDbService : IMongoDbService
    {
       
        /// <summary>
        /// Checks only that a matching id exists and returns a bool without fetching the user.
        /// </summary>
        Task<bool> AnyAsync(Guid identityUserId, CancellationToken cancellationToken);
        Task<IdentityUser?> GetByIdAsync(Guid identityUserId, CancellationToken cancellationToken);
        Task<IdentityUser?> GetByProviderUserIdAsync(string providerUserId, CancellationToken cancellationToken);
    }


    public partial class IdentityUserMongoDbService : IIdentityUserMongoDbService
    {
        private readonly IMongoDBView<IdentityUser> _mongoDBView;

        public IdentityUserMongoDbService(IMongoDBView<IdentityUser> mongoDBView)
        {
            _mongoDBView = mongoDBView;
        }

        public Task<bool> AnyAsync(Guid identityUserId, CancellationToken cancellationToken) 
        {
          return _mongoDBView.AnyAsync(identityUser => identityUser.Id == identityUserId, cancellationToken);
        }


        public Task<IdentityUser?> GetByIdAsync(Guid identityUserId, CancellationToken cancellationToken)
        {
            // The result is nullable, so a missing id gives no user rather than a value to use.
            return _mongoDBView.FirstOrDefaultAsync(identityUser => identityUser.Id == identityUserId, cancellationToken);
        }

        public Task<IdentityUser?> GetByProviderUserIdAsync(string providerUserId, CancellationToken cancellationToken)
        {
            // Matches a user when any one of its Authentications entries has this provider user
            // id. A user with several logins is found through whichever one matches. If more than
            // one user matches, only the first is returned.
            return _mongoDBView.FirstOrDefaultAsync(i => i.Authentications.Any(a => a.ProviderUserId == providerUserId), cancellationToken);
        }
    }
}
