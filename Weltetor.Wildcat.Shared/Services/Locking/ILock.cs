namespace Weltetor.Wildcat.Shared.Services.Locking;

/// <summary>A lock attempt; disposing releases the lock when it was taken.</summary>
public interface ILock : IDisposable
{
    bool Successful { get; }
}
