/*
 * An exception that carries only a message and no inner exception.
 */
namespace Weltetor.Wildcat.MongoDb
{
    public class MongoDbException(string message) : Exception(message)
    {
    }
}
