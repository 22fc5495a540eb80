/*
 * Describes one change event: the database and collection it concerns, its operation type from
 * ChangeStreamOperationType, and the document as JSON before and after, either of which may be
 * null.
 */
using System.Text.Json.Nodes;

namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    public enum ChangeStreamOperationType
    {
        Insert,
        Update,
        Replace,
        Delete,
        Invalidate,
        Rename,
        Drop,
        DropDatabase,
        CreateIndexes,
        DropIndexes,
        Modify,
        Create,
        ShardCollection,
        RefineCollectionShardKey,
        ReshardCollection
    }

    public interface IMongoDBChangeObject
    {
        string CollectionName { get; }
        string DatabaseName { get; }
        ChangeStreamOperationType OperationType { get; }
        JsonNode? DataAfter { get; }
        JsonNode? DataBefore { get; }
    }
}
