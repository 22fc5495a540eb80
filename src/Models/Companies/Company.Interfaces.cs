using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

public partial class Company : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
}
