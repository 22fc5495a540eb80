/*
 * Marks UpsellGroup for MongoDb storage in the UpsellGroup collection at model version 1.1 and
 * gives it a JSON constructor that stores each argument unchanged.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.MongoDb.Abstractions;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.UpsellGroups
{
    [DatabaseModelProperties(
        databaseType: DatabaseType.MongoDb,
        collectionName: "UpsellGroup",
        version: "1.1")]
    public partial class UpsellGroup : IArchiveModel, ICacheableDto, IVersionableDto, IDto
    {
        /// <summary>
        /// Parameters bind by name, ignoring case. Products and outletShares are kept by reference
        /// and, like deleted, may be null when absent from the JSON.
        /// </summary>
        [JsonConstructor]
        public UpsellGroup(
            Guid id,
            DateTime created,
            DateTime modified,
            Guid tenantId,
            string name,
            DateTime? deleted,
            IReadOnlyCollection<UpsellGroupProduct> products,
            IReadOnlyCollection<UpsellGroupShareItem> outletShares)
        {
            Id = id;
            Created = created;
            Modified = modified;
            TenantId = tenantId;
            Name = name;
            Deleted = deleted;
            Products = products;
            OutletShares = outletShares;
        }
    }
}
