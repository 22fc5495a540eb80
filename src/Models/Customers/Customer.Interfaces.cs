using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Customers;

public partial class Customer : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
}
