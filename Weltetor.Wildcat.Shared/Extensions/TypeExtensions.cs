using System.Reflection;
using Weltetor.Wildcat.Shared.Databases;

namespace Weltetor.Wildcat.Shared.Extensions;

public static class TypeExtensions
{
    public static IEnumerable<PropertyInfo> GetPublicNonStaticProperties(this Type type) =>
        type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

    /// <summary>True for <see cref="Nullable{T}"/> types.</summary>
    public static bool IsNullable(this Type type) => Nullable.GetUnderlyingType(type) != null;

    /// <summary>The CollectionName of the type's [DatabaseModelProperties] for the database type, else the type name.</summary>
    public static string GetDatabaseCollectionName(this Type type, DatabaseType databaseType) =>
        type.GetDatabaseModelProperties(databaseType)?.CollectionName ?? type.Name;

    /// <summary>The Version of the type's [DatabaseModelProperties] for the database type, else 0.0.</summary>
    public static Version GetDatabaseVersion(this Type type, DatabaseType databaseType) =>
        Version.TryParse(type.GetDatabaseModelProperties(databaseType)?.Version, out var version) ? version : new Version();

    private static DatabaseModelPropertiesAttribute? GetDatabaseModelProperties(this Type type, DatabaseType databaseType) =>
        type.GetCustomAttributes<DatabaseModelPropertiesAttribute>().FirstOrDefault(i => i.DatabaseType == databaseType);
}
