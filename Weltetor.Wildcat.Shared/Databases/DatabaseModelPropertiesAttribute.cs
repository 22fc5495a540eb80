/*
 * TypeExtensions reads these attributes by taking the first whose DatabaseType matches the one
 * asked for. It uses CollectionName or else the type name, and a parsed Version or else 0.0.
 * AllowMultiple lets one type carry an entry per database.
 */
namespace Weltetor.Wildcat.Shared.Databases;

/// <summary>Names the collection and model version of a type for one database.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
public class DatabaseModelPropertiesAttribute : Attribute
{
    public DatabaseModelPropertiesAttribute(DatabaseType databaseType)
    {
        DatabaseType = databaseType;
    }

    public DatabaseModelPropertiesAttribute(DatabaseType databaseType, string collectionName, string version)
    {
        DatabaseType = databaseType;
        CollectionName = collectionName;
        Version = version;
    }

    public DatabaseType DatabaseType { get; }
    public string? CollectionName { get; set; }
    public string? Version { get; set; }
}
