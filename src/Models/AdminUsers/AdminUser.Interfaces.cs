using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.AdminUsers;

public partial class AdminUser : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
}
