namespace Weltetor.Wildcat.Shared.Services.Locking;

/// <summary>Named locks; handed in by the caller.</summary>
public interface ILockManager
{
    void RegisterLockName(Guid lockId, string name, string description);
    Task<ILock> TryLockAsync(Guid lockId, CancellationToken cancellationToken);
}
