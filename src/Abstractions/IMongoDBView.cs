using System.Linq.Expressions;

namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    /// <summary>
    /// Read-only access to a model's collection or a MongoDB view.
    /// </summary>
    public interface IMongoDBView<T>
        where T : class
    {
        Task<bool> AnyAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken);

        Task<T?> FirstOrDefaultAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken);

        Task<IReadOnlyList<T>> ToListAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken);
    }
}
