/*
 * CreateValidationSchemaFromType starts a recursion. CreateDocumentSchema walks a type's
 * properties and asks CreatePropertySchema for each one. That method defers to a registered type
 * map, nests a document schema, or describes array items by recursing on the element type. A set
 * of the types being expanded is carried down so that a type does not expand inside itself.
 */
using System.Text.RegularExpressions;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.Shared.Extensions;

namespace Weltetor.Wildcat.MongoDb.Serializers;

/// <summary>
/// Builds a collection's $jsonSchema from a model type, as its documents are stored: every public
/// property that is not JSON-ignored, under its JSON name, required; nullable values may be null.
/// Descriptions read "Type|BsonType|ValueClassType".
/// </summary>
public class MongoDbValidationSchemaManager
{
    /// <summary>
    /// A type with a registered type map supplies its own schema and is not inspected any further.
    /// </summary>
    private readonly TypeMapResolver _typeMapResolver = MongoDbTypeSerializationProvider.Default.TryGetTypeMap;
    private readonly AbstractionTypeResolver _abstractionTypeResolver = MongoDbTypeSerializationProvider.ResolveAbstraction;

    // The schema follows the registered serializers, so they are registered first.
    public MongoDbValidationSchemaManager() => MongoDbTypeSerializationProvider.RegisterDefaults();

    public BsonDocument CreateValidationSchemaFromType(Type t) => CreateDocumentSchema(t, new HashSet<Type>());

    private BsonDocument CreateDocumentSchema(Type t, HashSet<Type> path)
    {
        // An abstraction is swapped for the type it resolves to before its properties are read,
        // and the resolved type is what goes into the path.
        var type = _abstractionTypeResolver(t);
        var properties = new BsonDocument();
        path.Add(type);
        foreach (var property in type.GetPublicNonStaticProperties())
        {
            if (!property.GetIsJsonIgnored() && property.GetIndexParameters().Length == 0)
                properties[property.GetJsonPropertyName()] = CreatePropertySchema(property.PropertyType, path);
        }
        // Removing the type on return keeps only the current chain in the path, so a type used by
        // two sibling properties is expanded for both.
        path.Remove(type);

        return new BsonDocument
        {
            { "bsonType", "object" },
            // MongoDB refuses an empty required list.
            { "required", new BsonArray(properties.Names), properties.ElementCount > 0 },
            { "properties", properties }
        };
    }

    private BsonDocument CreatePropertySchema(Type type, HashSet<Type> path)
    {
        if (_typeMapResolver(type, out var typeMap))
            return typeMap.GetValidationSchema(type);

        var classType = type.GetPropertyClassType();
        // Json values get no bsonType, so the schema accepts any value for them.
        var bsonType = classType switch
        {
            ValueClassType.Document => BsonType.Document,
            ValueClassType.Array => BsonType.Array,
            ValueClassType.Json => (BsonType?)null,
            _ => GetSimpleBsonType(Nullable.GetUnderlyingType(type) ?? type)
        };

        // A type nested in itself is described without its properties.
        var schema = classType == ValueClassType.Document && !path.Contains(_abstractionTypeResolver(type))
            ? CreateDocumentSchema(type, path)
            : new BsonDocument();
        // Items come from the array element type or from IEnumerable<T>, with the type itself
        // included in the search; for example, List<int> gives an int item schema.
        if (classType == ValueClassType.Array)
            schema["items"] = CreatePropertySchema(type.IsArray ? type.GetElementType()! : type.GetInterfaces().Append(type)
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GenericTypeArguments[0], path);
        // For example, int gives bsonType "int", while int? gives ["int", "null"] and string gives
        // ["string", "null"].
        if (bsonType != null)
            schema["bsonType"] = type.IsValueType && !type.IsNullable()
                ? GetBsonTypeAlias(bsonType.Value)
                : new BsonArray { GetBsonTypeAlias(bsonType.Value), "null" };

        // For example, int? gives a description starting "Nullable<Int32>|Int32|", followed by its
        // class type.
        var typeName = type.IsNullable() ? $"Nullable<{type.GenericTypeArguments.First().Name}>" : type.Name;
        schema["description"] = $"{typeName}|{bsonType ?? BsonType.Undefined}|{classType}";
        return schema;
    }

    /// <summary>
    /// The BSON type the registered serializer writes: value types are tried with their default
    /// value; null when it cannot be told.
    /// </summary>
    private static BsonType? GetSimpleBsonType(Type type)
    {
        if (type == typeof(string) || type == typeof(Version))
            return BsonType.String;
        if (type == typeof(byte[]))
            return BsonType.Binary;
        if (type == typeof(Regex))
            return BsonType.RegularExpression;
        // Reference types other than the four above give null, so such a property gets no
        // bsonType.
        if (!type.IsValueType)
            return null;

        var document = new BsonDocument();
        using (var writer = new BsonDocumentWriter(document))
        {
            writer.WriteStartDocument();
            writer.WriteName("v");
            // The type's default value is written under the temporary name "v", and the BSON type
            // the serializer wrote for it is the answer.
            BsonSerializer.LookupSerializer(type).Serialize(BsonSerializationContext.CreateRoot(writer), Activator.CreateInstance(type));
            writer.WriteEndDocument();
        }
        return document["v"].BsonType;
    }

    /// <summary>
    /// Names without a listed alias keep their spelling with the first letter lowered; for example,
    /// ObjectId gives "objectId" and String gives "string".
    /// </summary>
    private static string GetBsonTypeAlias(BsonType bsonType) => bsonType switch
    {
        BsonType.Document => "object",
        BsonType.Binary => "binData",
        BsonType.Boolean => "bool",
        BsonType.DateTime => "date",
        BsonType.RegularExpression => "regex",
        BsonType.Int32 => "int",
        BsonType.Int64 => "long",
        BsonType.Decimal128 => "decimal",
        _ => bsonType.ToString().Substring(0, 1).ToLowerInvariant() + bsonType.ToString().Substring(1)
    };
}
