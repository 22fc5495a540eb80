using System;
using System.Text.Json.Serialization;

using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models;

[DatabaseModelProperties(DatabaseType.MongoDb)]
internal partial class NominalEntity : IArchiveModel, ICacheableDto, IVersionableDto, IDto, IMongoDbSyncable
{
    
    /// <summary>
    /// System.Text.Json deserializes through this constructor, binding the JSON "id" value by name.
    /// </summary>
    [JsonConstructor]
    public NominalEntity(Guid id) {
        this.Id = id;
    }
}
