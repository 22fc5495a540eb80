/*
 * Rebuilds an Account from serialized JSON. The attribute tags the type for the MongoDB collection
 * named Account at model version 1.0, and the constructor copies each argument into its property
 * without any checks.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.Accounts;

[Domain.Abstractions.Databases.DatabaseModelProperties(Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "Account", Version = "1.0")]
public partial class Account : IArchiveModel
{
    /// <summary>
    /// System.Text.Json binds each parameter to the property of the same name, ignoring case, so a
    /// parameter must be renamed together with its property.
    /// </summary>
    [JsonConstructor]
    public Account
    (
        Guid id,
        Guid tenantId,
        DateTime created,
        DateTime modified,
        string name,
        string number,
        string description,
        DateTime? deleted
    )
    {
        Id = id;
        TenantId = tenantId;
        Created = created;
        Modified = modified;
        Name = name;
        Number = number;
        Description = description;
        Deleted = deleted;
    }
}
