using Weltetor.Wildcat.MongoDb.Migrations;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// A registered model or view type; SyncFlags tell the next full sync that the collection was
    /// created now (Rebuilding) or its model version rose (Forced).
    /// </summary>
    public class MongoDbTypeRegistration(Type type, bool isReadonly)
    {
        public Type Type { get; } = type;
        public bool IsReadonly { get; } = isReadonly;
        public MongoDbSyncFlags SyncFlags { get; set; }
    }
}
