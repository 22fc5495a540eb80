/*
 * Adds to the partial NominalEntity, which is tagged for MongoDb storage with no collection name
 * or version, a JSON constructor whose single id argument is stored in Id.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models
{
    [DatabaseModelProperties(DatabaseType.MongoDb)]
    internal partial class NominalEntity : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        [JsonConstructor]
        public NominalEntity(Guid id)
        {
            Id = id;
        }
    }
}
