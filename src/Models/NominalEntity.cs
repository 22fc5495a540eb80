/*
 * Minimal archive model for MongoDb holding id, version, timestamps and archive metadata; only Id
 * is fixed at construction.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models;

[DatabaseModelProperties(DatabaseType.MongoDb)]
internal partial class NominalEntity : IArchiveModel
{
	/// <inheritdoc />
	public IArchiveMetadata? ArchiveMetadata { get; set; }

    /// <summary>
    /// System.Text.Json passes only id here and fills the settable properties afterwards.
    /// </summary>
    [JsonConstructor]
	public NominalEntity(Guid id) => Id = id;
		
	public long Version { get; set; }

	public Guid Id { get; }
		
	public DateTime Created { get; set; }

	public DateTime Modified { get; set; }
}
