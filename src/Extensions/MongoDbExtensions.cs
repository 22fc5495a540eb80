/*
 * Reflection and BSON helpers that map CLR members to database field names and turn schemas into
 * flat field lists. Member names come from the JSON attributes and from
 * DatabaseModelMetadataAttribute. GetPropertyClassType sorts each type into the simple, JSON,
 * array or document kind. GetValidationSchemaPropertiesFromType uses both of these to flatten a
 * type into dotted paths, and GetValidationSchemaProperties flattens an existing BSON schema into
 * the same dotted-path shape.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Extensions;
using Weltetor.Wildcat.Shared.Services;
using MongoDB.Bson;
using Newtonsoft.Json;
using System.Collections.Immutable;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Weltetor.Wildcat.MongoDb.Extensions
{

    public static class MongoDbExtensions
    {
        /// <summary>
        /// Returns the schema's nested properties document; a null schema, a missing key or a
        /// non-document value all give null.
        /// </summary>
        public static BsonDocument? GetPropertiesFromValidationSchema(this BsonDocument? validationSchema)
        {
            if (validationSchema != null && validationSchema.TryGetElement("properties", out var element) && element.Value.IsBsonDocument)
            {
                return element.Value.AsBsonDocument;
            }

            return null;
        }

        /// <summary>
        /// Names are resolved in this order: a non-empty Newtonsoft JsonProperty name, then the
        /// System.Text.Json JsonPropertyName, then the parameter's own name. A
        /// DatabaseModelMetadataAttribute on the parameter, or failing that on its type, then
        /// applies. A non-empty FieldAlias replaces the name outright; otherwise LowerCase
        /// lowercases it, and any non-empty Prefix adds a leading underscore.
        /// </summary>
        public static string? GetJsonPropertyName(this ParameterInfo item)
        {
            var jsonPropertyAttribute = item.GetCustomAttribute<JsonPropertyAttribute>();

            var propertyName = !string.IsNullOrEmpty(jsonPropertyAttribute?.PropertyName)
                ? jsonPropertyAttribute.PropertyName
                : item.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name;

            var dataBaseAttributeMetadata = item.GetCustomAttribute<DatabaseModelMetadataAttribute>() ?? item.ParameterType.GetCustomAttribute<DatabaseModelMetadataAttribute>();

            if (propertyName == null)
                propertyName = item.Name;

            if (dataBaseAttributeMetadata != null)
            {
                if (!string.IsNullOrEmpty(dataBaseAttributeMetadata.FieldAlias))
                {
                    propertyName = dataBaseAttributeMetadata.FieldAlias;
                }
                else
                {
                    propertyName = dataBaseAttributeMetadata.LowerCase ? propertyName!.ToLower() : propertyName;

                    if (!string.IsNullOrEmpty(dataBaseAttributeMetadata.Prefix))
                    {
                        // Only the underscore is added, and the Prefix value itself is not part of
                        // the name; for example, Author with LowerCase and any Prefix gives
                        // _author.
                        propertyName = "_" + propertyName;
                    }
                }
            }

            return propertyName;
        }

        /// <summary>
        /// Follows the same rules as the ParameterInfo overload, using the property's name and
        /// type, and falls back to item.Name when no attribute names the property.
        /// </summary>
        public static string GetJsonPropertyName(this PropertyInfo item)
        {
            var jsonPropertyAttribute = item.GetCustomAttribute<JsonPropertyAttribute>();

            var propertyName = !string.IsNullOrEmpty(jsonPropertyAttribute?.PropertyName)
                ? jsonPropertyAttribute.PropertyName
                : item.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name;

            var dataBaseAttributeMetadata = item.GetCustomAttribute<DatabaseModelMetadataAttribute>() ?? item.PropertyType.GetCustomAttribute<DatabaseModelMetadataAttribute>();

            if (propertyName == null)
                propertyName = item.Name;

            if (dataBaseAttributeMetadata != null)
            {
                if (!string.IsNullOrEmpty(dataBaseAttributeMetadata.FieldAlias))
                {
                    propertyName = dataBaseAttributeMetadata.FieldAlias;
                }
                else
                {
                    propertyName = dataBaseAttributeMetadata.LowerCase ? propertyName.ToLower() : propertyName;

                    if (!string.IsNullOrEmpty(dataBaseAttributeMetadata.Prefix))
                    {
                        propertyName = "_" + propertyName;
                    }
                }
            }

            return propertyName;
        }


        /// <summary>
        /// Scans the properties linearly and compares their mapped names, so any alias, lowercasing
        /// and prefix must match; returns the first hit, or null if none matches.
        /// </summary>
        public static PropertyInfo? GetPropertyByJsonName(this Type t, string propertyName)
        {
            return t.GetPublicNonStaticProperties().FirstOrDefault(p => p.GetJsonPropertyName() == propertyName);
        }

        /// <summary>
        /// True when either Newtonsoft's or System.Text.Json's JsonIgnore attribute is present on
        /// the property.
        /// </summary>
        public static bool GetIsJsonIgnored(this PropertyInfo item)
        {
            var jsonIgnoreAttribute = item.GetCustomAttribute<Newtonsoft.Json.JsonIgnoreAttribute>();
            var systemTextJsonIgnoreAttribute = item.GetCustomAttribute<System.Text.Json.Serialization.JsonIgnoreAttribute>();

            return jsonIgnoreAttribute != null || systemTextJsonIgnoreAttribute != null;
        }

        /// <summary>
        /// A non-blank override wins. Otherwise development uses the machine name, which gives each
        /// machine its own database, and every other environment uses the environment name.
        /// </summary>
        public static string GetDatabaseName(this IEnvironmentService environmentService, IMongoDBSettings mongoDBSettings)
        {
            if (!mongoDBSettings.DatabaseNameOverride.IsNullEmptyOrWhiteSpace())
                return mongoDBSettings.DatabaseNameOverride!;

            if (environmentService.IsDevelopment()) 
                return Environment.MachineName;

            return environmentService.EnvironmentName;
        }

        /// <summary>
        /// True when the type implements IEnumerable&lt;KeyValuePair&lt;string, TValue&gt;&gt;; for
        /// example, Dictionary&lt;string, int&gt; is true and Dictionary&lt;int, string&gt; is
        /// false.
        /// </summary>
        public static bool IsTypeADictionary(this Type type)
        {
            return type.GetInterfaces()
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            .Where(i => i.GenericTypeArguments[0].IsGenericType && i.GenericTypeArguments[0].GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            .Select(i => i.GenericTypeArguments[0]).Any(i => i.GenericTypeArguments[0] == typeof(string));
        }

        /// <summary>
        /// Nullable&lt;T&gt; is unwrapped first, so int? is classified like int. The order of the
        /// checks matters: string and byte[] are enumerable but land in Simple first, and
        /// string-keyed dictionaries land in Json before the generic Array test. IArchiveMetadata
        /// types count as documents even when abstract or interfaces, and so do other concrete
        /// classes, including non-generic collections. Remaining structs and interfaces, such as
        /// decimal or Guid, give Undefined.
        /// </summary>
        public static ValueClassType GetPropertyClassType(this Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = type.GenericTypeArguments[0];
            }

            if (type == typeof(string)
                    || type == typeof(char)
                    || type == typeof(bool)
                    || type == typeof(byte)
                    || type == typeof(sbyte)
                    || type == typeof(int)
                    || type == typeof(uint)
                    || type == typeof(short)
                    || type == typeof(ushort)
                    || type == typeof(long)
                    || type == typeof(ulong)
                    || type == typeof(float)
                    || type == typeof(double)
                    || type.IsEnum
                    || type == typeof(ObjectId)
                    || type == typeof(DateTime)
                    || type == typeof(TimeSpan)
                    || type == typeof(Regex)
                    || type == typeof(byte[])
                    || type == typeof(Version))
            {
                return ValueClassType.Simple;
            }
            else if (typeof(BsonValue).IsAssignableFrom(type)
                    || typeof(Newtonsoft.Json.Linq.JToken).IsAssignableFrom(type)
                    || typeof(System.Text.Json.Nodes.JsonNode).IsAssignableFrom(type)
                    || type.IsTypeADictionary())
            {
                return ValueClassType.Json;
            }
            else if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type) && (type.IsGenericType || type.IsArray))
            {
                return ValueClassType.Array;
            }
            else if (typeof(IArchiveMetadata).IsAssignableFrom(type))
            {
                return ValueClassType.Document;
            }
            else if (type.IsClass && !type.IsAbstract)
            {
                return ValueClassType.Document;
            }

            return ValueClassType.Undefined;
        }

        /// <summary>
        /// Flattens a document type into dotted field paths mapped to CLR type names, recursing
        /// into nested documents. Example: property Meta { Author } gives "meta.author" -&gt;
        /// "String" when lower-cased. A type nested in itself is not entered again.
        /// </summary>
        public static IReadOnlyDictionary<string, string> GetValidationSchemaPropertiesFromType(this Type roottype, string root = "", ImmutableHashSet<Type>? path = null)
        {
            var result = new Dictionary<string, string>();
            // Path holds only the types on the current recursion branch. Because the set is
            // immutable, each branch adds to its own copy, so sibling properties of the same type
            // are both expanded.
            path = (path ?? ImmutableHashSet<Type>.Empty).Add(roottype);

            // A non-document root, such as an int or a List, yields an empty map.
            if(GetPropertyClassType(roottype) != ValueClassType.Document) 
                return result;

            foreach(var property in roottype.GetPublicNonStaticProperties())
            {
                if (property.GetIsJsonIgnored())
                    continue;

                // A document property whose type is already on the branch is written as a leaf
                // with its type name instead of being recursed into again.
                if (GetPropertyClassType(property.PropertyType) == ValueClassType.Document && !path.Contains(property.PropertyType))
                {
                    // Child keys already carry the dotted prefix, and Dictionary.Add throws if two
                    // properties map to the same path.
                    foreach (var kvp in GetValidationSchemaPropertiesFromType(property.PropertyType, root + property.GetJsonPropertyName() + ".", path))
                        result.Add(kvp.Key, kvp.Value);

                }
                else
                {
                    // Type.Name is the short CLR name, so int? gives Nullable`1 and List<string>
                    // gives List`1.
                    result.Add(root+property.GetJsonPropertyName(), property.PropertyType.Name);
                }
            }

            return result;
        }


        /// <summary>
        /// Walks a BSON JSON schema. A field that has its own properties document is recursed into
        /// with a dotted prefix, and any other field maps to its string description or to an empty
        /// string. For example, properties { meta { properties { author { description Name } } } }
        /// yields meta.author -&gt; Name. Unlike GetPropertiesFromValidationSchema, this method has
        /// no null check on the schema.
        /// </summary>
        public static IReadOnlyDictionary<string, string> GetValidationSchemaProperties(this BsonDocument validationSchema, string root = "")
        {
            var result = new Dictionary<string, string>();

            if (validationSchema.TryGetElement("properties", out var element) && element.Value.IsBsonDocument)
            {
                foreach (var field in element.Value.AsBsonDocument)
                {
                    if (field.Value.IsBsonDocument && field.Value.AsBsonDocument.TryGetElement("properties", out var subElement) && subElement.Value.IsBsonDocument)
                    {
                        foreach(var kvp in GetValidationSchemaProperties(field.Value.AsBsonDocument, root + field.Name + "."))
                            result.Add(kvp.Key, kvp.Value);
                    }
                    else
                    { 
                        if (field.Value.IsBsonDocument && field.Value.AsBsonDocument.TryGetElement("description", out var descriptionElement) && descriptionElement.Value.IsString)
                        {
                            result.Add(root + field.Name, descriptionElement.Value.AsString);
                        }
                        else
                        {
                            result.Add(root + field.Name, string.Empty);
                        }

                    }
                }
            }

            return result;
        }
    }
}
