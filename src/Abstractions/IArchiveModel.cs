using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Abstractions;

/// <summary>
/// A model stored in an archive collection; its metadata is kept in the document under ArchiveMetadata.
/// </summary>
public interface IArchiveModel : IMongoDbSyncable, IDto
{
    IArchiveMetadata? ArchiveMetadata { get; set; }
}
