/*
 * Rebuilds a client group record for the MongoDb "ClientGroup" collection from JSON. It assigns
 * the outlet id, name, cost center, project, timestamps and five custom strings exactly as
 * received.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ClientGroups
{
    [DatabaseModelProperties(Weltetor.Wildcat.Domain.Abstractions.Databases.DatabaseType.MongoDb, CollectionName = "ClientGroup", Version ="1.0") ]
    public partial class ClientGroup : IArchiveModel
    {
        /// <summary>
        /// As the serializer's constructor, every parameter name must match a property name,
        /// ignoring case. A missing JSON field leaves its string null or its date at
        /// DateTime.MinValue.
        /// </summary>
        [JsonConstructor]
        public ClientGroup(Guid id, DateTime created, DateTime modified, Guid outletId, string name, string costCenter, string project, DateTime? deleted, string custom1, string custom2, string custom3, string custom4, string custom5)
        {
            Id = id;
            Created = created;
            Modified = modified;
            OutletId = outletId;
            Name = name;
            CostCenter = costCenter;
            Project = project;
            Deleted = deleted;
            Custom1 = custom1;
            Custom2 = custom2;
            Custom3 = custom3;
            Custom4 = custom4;
            Custom5 = custom5;
        }
    }
}
