using MongoDB.Bson;
using System.Text.Json.Nodes;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// The record of one migration or view in the _migrations collection, unique by Name.
    /// </summary>
    public class MongoDbMigrationData
    {
        public ObjectId Id { get; set; }
        public string Name { get; set; }
        public int TimesRan { get; set; }
        public DateTime? LastRunTime { get; set; }
        public TimeSpan Elapsed { get; set; }
        public JsonObject Data { get; set; }
    }
}
