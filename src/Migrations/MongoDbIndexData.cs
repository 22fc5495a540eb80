namespace Weltetor.Wildcat.MongoDb.Migrations;

/// <summary>
/// An ascending index on one field, for MongoDbMigrationManager.EnsureIndicesAsync.
/// </summary>
public class MongoDbIndexData(string field, string name)
{
    public string Field { get; } = field;
    public string Name { get; } = name;
}
