using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Accounts;

public partial class Account : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
}
