/*
 * Defines the JSON constructor for an account record tagged for the MongoDb "Account" collection.
 * It copies each incoming value straight onto its property, with no checks or defaults.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Accounts
{
    [DatabaseModelProperties(Weltetor.Wildcat.Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "Account", Version ="1.0") ]
    public partial class Account : IArchiveModel
    {
        /// <summary>
        /// System.Text.Json calls this constructor and binds each parameter to a property by name,
        /// so renaming one breaks deserialization.
        /// </summary>
        [JsonConstructor]
        public Account(Guid id, Guid tenantId, DateTime created, DateTime modified, string name, string number, string description, DateTime? deleted)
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
}
