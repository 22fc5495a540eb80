namespace Weltetor.Wildcat.MongoDb.Models.Accounts;

using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;

/// <inheritdoc cref="IArchiveModel" />
/// <inheritdoc cref="ICacheableDto" />
/// <inheritdoc cref="IVersionableDto" />
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Account", Version = "1.1")]
public partial class Account : IArchiveModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Account"/> class.
    /// </summary>
    /// <param name="id">.</param>
    /// <param name="tenantId">.</param>
    /// <param name="created">.</param>
    /// <param name="modified">.</param>
    /// <param name="name">.</param>
    /// <param name="number">.</param>
    /// <param name="description">.</param>
    /// <param name="deleted">.</param>
    [JsonConstructor]
    public Account(
        Guid id,
        Guid tenantId,
        DateTime created,
        DateTime modified,
        string name,
        string number,
        string description,
        DateTime? deleted)
    {
        // The account number is a string, not a number. Leading zeros and non-digit characters are
        // kept unchanged.
        this.Id = id;
        this.TenantId = tenantId;
        this.Created = created;
        this.Modified = modified;
        this.Name = name;
        this.Number = number;
        this.Description = description;
        // A non-null Deleted marks a soft-deleted account. The record stays, so fees may still
        // refer to it by id.
        this.Deleted = deleted;
    }

    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public string Name { get; }
    public string Number { get; }
    public string Description { get; }
    public DateTime? Deleted { get; }
}
