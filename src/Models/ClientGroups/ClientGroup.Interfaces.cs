using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.ClientGroups;

public partial class ClientGroup : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
}
