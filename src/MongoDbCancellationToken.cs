namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// The token of one lifetime scope; it is cancelled when the scope ends.
    /// </summary>
    public class MongoDbCancellationToken : IDisposable
    {
        private readonly CancellationTokenSource _cancellationTokenSource = new();

        public CancellationToken GetToken() => _cancellationTokenSource.Token;

        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
}
