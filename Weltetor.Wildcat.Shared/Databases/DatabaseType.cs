namespace Weltetor.Wildcat.Shared.Databases;

public enum DatabaseType
{
    MongoDb,
    /// <summary>Alias of <see cref="MongoDb"/>.</summary>
    MongoDB = MongoDb,
    Tenant
}
