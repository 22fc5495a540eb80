using System;
using System.Text.Json.Serialization;

using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models;

internal partial class NominalEntity : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
}
