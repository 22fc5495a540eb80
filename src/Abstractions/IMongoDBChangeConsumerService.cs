/*
 * Contract for consuming change objects: StartConsumer takes a channel reader, Handle takes one
 * object, and MaxConsumerTasks exposes an integer limit.
 */
using System.Threading.Channels;

namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    public interface IMongoDBChangeConsumerService
    {
        int MaxConsumerTasks { get; }
        void StartConsumer(ChannelReader<IMongoDBChangeObject> channelReader, CancellationToken cancellationToken);
        Task Handle(IMongoDBChangeObject mongoDBChangeObject, CancellationToken cancellationToken);
    }
}
