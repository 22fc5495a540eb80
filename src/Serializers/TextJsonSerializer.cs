/*
 * Converts System.Text.Json nodes to and from BSON for the MongoDB driver. Reading is recursive:
 * ReadJsonNode switches on the current BSON type and hands documents to ReadJsonObject and arrays
 * to ReadJsonArray, which call back into ReadJsonNode for each element. Writing mirrors this, with
 * WriteJsonNode sending objects and arrays to WriteJsonObject and WriteJsonArray and mapping
 * scalars by their JSON kind and held CLR type. The serializer also describes itself as a
 * dictionary of string keys to JsonNode values and keeps one cached validation schema document.
 */
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Options;
using MongoDB.Bson.Serialization.Serializers;
using System;
using System.Text.Json.Nodes;
using Weltetor.Wildcat.MongoDb.Extensions;

namespace Weltetor.Wildcat.MongoDb.Serializers;

/// <summary>
/// T is constrained to JsonNode, so the same read and write code serves JsonNode, JsonObject,
/// JsonArray or JsonValue properties.
/// </summary>
internal class TextJsonSerializer<T> : SerializerBase<T>, IBsonDocumentSerializer, IMongoDbTypeMap, IBsonDictionarySerializer
  where T : JsonNode
{
  /// <summary>
  /// Null until the first GetValidationSchema or UpdateValidationSchema call; from then on the same
  /// document is returned.
  /// </summary>
  private BsonDocument? _validationSchema;

  public Type Type => typeof(T);

  /// <summary>
  /// Reports a document whose keys use the string serializer and whose values use the serializer
  /// registered for JsonNode.
  /// </summary>
  public DictionaryRepresentation DictionaryRepresentation => DictionaryRepresentation.Document;

  public IBsonSerializer KeySerializer => BsonSerializer.LookupSerializer<string>();

  public IBsonSerializer ValueSerializer => BsonSerializer.LookupSerializer<JsonNode>();

  /// <summary>
  /// The node is cast with as, so a BSON null, or a node that is not a T, such as a BSON string
  /// read for a JsonObject property, gives null.
  /// </summary>
  public override T Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args) => ReadJsonNode(context) as T;

  /// <summary>
  /// Null values are accepted; WriteJsonNode writes them as BSON null.
  /// </summary>
  public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, T value) => WriteJsonNode(context, value);

  /// <summary>
  /// Answers false for every member name, so no serialization info is offered for paths inside the
  /// node.
  /// </summary>
  public bool TryGetMemberSerializationInfo(string memberName, out BsonSerializationInfo? serializationInfo)
  {
    serializationInfo = default;
    return false;
  }

  public BsonDocument GetValidationSchema(Type? propertyType)
  {
    // Built only when nothing is cached, so later calls return the same document even for another
    // propertyType; with a null propertyType and T = JsonObject the description starts
    // JsonObject|Undefined|.
    _validationSchema ??= new()
    {
      { "description", $"{propertyType?.Name??Type.Name}|{BsonType.Undefined}|{ValueClassType.Json}" }
    };

    return _validationSchema;
  }

  public void UpdateValidationSchema(BsonDocument validationSchema, Type? propertyType)
  {
    // Replaces the cache so later GetValidationSchema calls return this document; null throws
    // ArgumentNullException and leaves the cache unchanged.
    _validationSchema = validationSchema ?? throw new ArgumentNullException(nameof(validationSchema));
  }

  /// <summary>
  /// Every branch except EndOfDocument and the default consumes exactly one value from
  /// the reader, keeping it positioned for the next element.
  /// </summary>
  protected JsonNode ReadJsonNode(BsonDeserializationContext context)
  {
    IBsonReader bsonReader = context.Reader;

    // DateTime milliseconds become a DateTimeOffset with zero offset, ObjectId becomes its bytes,
    // Binary of subtype UuidLegacy becomes a Guid built from its bytes while other subtypes stay
    // bytes, and Decimal128 becomes decimal. Undefined, Null, MaxKey and MinKey are consumed and,
    // like EndOfDocument, come back as a null node, since JsonValue.Create returns null for a null
    // value.
    return context.Reader.GetCurrentBsonType() switch
    {
      BsonType.EndOfDocument => JsonValue.Create<object>(null),
      BsonType.Double => JsonValue.Create(bsonReader.ReadDouble()),
      BsonType.String => bsonReader.ReadString(),
      BsonType.Document => ReadJsonObject(context),
      BsonType.Array => ReadJsonArray(context),
      BsonType.Binary => new Func<JsonNode?>(() => { var binaryData = bsonReader.ReadBinaryData(); return binaryData.SubType != BsonBinarySubType.UuidLegacy ? JsonValue.Create(binaryData.AsByteArray) : JsonValue.Create(new Guid(binaryData.AsByteArray)); })(),
      BsonType.Undefined => new Func<JsonNode?>(() => { bsonReader.ReadUndefined(); return JsonValue.Create<object>(null); })(),
      BsonType.ObjectId => JsonValue.Create(bsonReader.ReadObjectId().ToByteArray()),
      BsonType.Boolean => JsonValue.Create(bsonReader.ReadBoolean()),
      BsonType.DateTime => JsonValue.Create(DateTimeOffset.FromUnixTimeMilliseconds(bsonReader.ReadDateTime())),
      BsonType.Null => new Func<JsonNode?>(() => { bsonReader.ReadNull(); return JsonValue.Create<object>(null); })(),
      BsonType.RegularExpression => bsonReader.ReadRegularExpression().ToString(),
      BsonType.JavaScript => JsonValue.Create(bsonReader.ReadJavaScript()),
      BsonType.Symbol => bsonReader.ReadSymbol(),
      // Only the code is kept; its scope document is read past.
      BsonType.JavaScriptWithScope => JsonValue.Create(BsonJavaScriptWithScopeSerializer.Instance.Deserialize(context).Code),
      BsonType.Int32 => JsonValue.Create(bsonReader.ReadInt32()),
      // A timestamp holds seconds since the epoch in its high 32 bits and an ordinal in its low
      // ones; the seconds are read as a TimeSpan.
      BsonType.Timestamp => JsonValue.Create(TimeSpan.FromSeconds(bsonReader.ReadTimestamp() >> 32)),
      BsonType.Int64 => JsonValue.Create(bsonReader.ReadInt64()),
      BsonType.Decimal128 => JsonValue.Create((decimal)bsonReader.ReadDecimal128()),
      BsonType.MaxKey => new Func<JsonNode?>(() => { bsonReader.ReadMaxKey(); return JsonValue.Create<object>(null); })(),
      BsonType.MinKey => new Func<JsonNode?>(() => { bsonReader.ReadMinKey(); return JsonValue.Create<object>(null); })(),
      _ => JsonValue.Create<object>(null),
    };
  }

  /// <summary>
  /// Expects the reader at a document value and reads each name, then its value through
  /// ReadJsonNode; JsonObject.Add throws on a repeated name, so a BSON document with duplicate keys
  /// cannot be read.
  /// </summary>
  protected JsonObject ReadJsonObject(BsonDeserializationContext context)
  {
    context.Reader.ReadStartDocument();
    IBsonReader bsonReader = context.Reader;
    JsonObject jsonObject = new();

    while (bsonReader.ReadBsonType() != BsonType.EndOfDocument)
    {
      jsonObject.Add(bsonReader.ReadName(), ReadJsonNode(context));
    }

    // Leaves the nested document so the reader is back in the parent context for its next element.
    context.Reader.ReadEndDocument();

    return jsonObject;
  }

  /// <summary>
  /// Array elements carry no names, so only values are read, in stored order; an empty BSON array
  /// yields an empty JsonArray.
  /// </summary>
  protected JsonArray ReadJsonArray(BsonDeserializationContext context)
  {
    IBsonReader bsonReader = context.Reader;
    bsonReader.ReadStartArray();
    JsonArray jsonArray = new();

    while (bsonReader.ReadBsonType() != BsonType.EndOfDocument)
    {
      jsonArray.Add(ReadJsonNode(context));
    }

    bsonReader.ReadEndArray();

    return jsonArray;
  }

  /// <summary>
  /// Dispatches on the node's runtime type; a null node, or one that is neither object, array nor
  /// value, is written as BSON null.
  /// </summary>
  protected void WriteJsonNode(BsonSerializationContext context, JsonNode? jsonNode)
  {
    switch (jsonNode)
    {
      case JsonObject @object:
        WriteJsonObject(context, @object);
        break;

      case JsonArray array:
        WriteJsonArray(context, array);
        break;

      case JsonValue jv:

        switch (jv.GetValueKind())
        {
          case System.Text.Json.JsonValueKind.Object:

            WriteJsonObject(context, jv.AsObject());

            break;

          case System.Text.Json.JsonValueKind.Array:

            WriteJsonArray(context, jv.AsArray());

            break;
          // String is tried first, so text parsed from JSON becomes a BSON string; the later
          // checks match values holding a CLR type, so a Guid read from a legacy UUID or a
          // TimeSpan read from a Timestamp goes back as text, and a DateTime as round-trip text.
          case System.Text.Json.JsonValueKind.String:

            if (jv.TryGetValue<string>(out var stringValue))
              context.Writer.WriteString(stringValue);

            else if (jv.TryGetValue<Guid>(out var guidValue))
              context.Writer.WriteString(guidValue.ToString());

            else if (jv.TryGetValue<TimeSpan>(out var tsValue))
              context.Writer.WriteString(tsValue.ToString());

            else if (jv.TryGetValue<DateTime>(out var dtValue))
              context.Writer.WriteString(dtValue.ToString("O"));

            else if (jv.TryGetValue<Version>(out var versionValue))
              context.Writer.WriteString(versionValue.ToString());

            else if (jv.TryGetValue<ObjectId>(out var objectId))
              context.Writer.WriteString(objectId.ToString());

            else if (jv.TryGetValue<System.Text.RegularExpressions.Regex>(out var regexValue))
              context.Writer.WriteString(regexValue.ToString());

            // Dates and binary data read from BSON (an ObjectId comes back as bytes) are written back
            // as a BSON date and binary data.
            else if (jv.TryGetValue<DateTimeOffset>(out var dtoValue))
              context.Writer.WriteDateTime(dtoValue.ToUnixTimeMilliseconds());

            else if (jv.TryGetValue<byte[]>(out var bytesValue))
              context.Writer.WriteBinaryData(new BsonBinaryData(bytesValue));

            break;

          // Checks run from int and long first, so a number parsed from JSON text is stored as
          // Int32 or Int64 when it is an integer that fits, else as Double; the decimal branch is
          // reached only when the double conversion fails.
          case System.Text.Json.JsonValueKind.Number:

            // For example, 7 is written as Int32, 3000000000 as Int64 and 1.5 as Double, while a
            // node read from BSON Decimal128 holds a decimal and matches only the decimal check.
            if (jv.TryGetValue<int>(out var intValue))
              context.Writer.WriteInt32(intValue);

            else if (jv.TryGetValue<long>(out var longValue))
              context.Writer.WriteInt64(longValue);

            else if (jv.TryGetValue<double>(out var doubleValue))
              context.Writer.WriteDouble(doubleValue);

            else if (jv.TryGetValue<float>(out var floatValue))
              context.Writer.WriteDouble(floatValue);

            else if (jv.TryGetValue<decimal>(out var decimalValue))
              context.Writer.WriteDecimal128(decimalValue);

            else if (jv.TryGetValue<ulong>(out var ulongValue))
              context.Writer.WriteInt64((long)ulongValue);

            else if (jv.TryGetValue<uint>(out var uintValue))
              context.Writer.WriteInt32((int)uintValue);

            else
              throw new NotSupportedException($"Numerical type {jv} {jv.GetType().Name} is not supported");

            break;

          case System.Text.Json.JsonValueKind.True:
            context.Writer.WriteBoolean(true);

            break;

          case System.Text.Json.JsonValueKind.False:
            context.Writer.WriteBoolean(false);

            break;

          // Covers the Null kind, so a JSON null held in a JsonValue is written as BSON null.
          default:

            context.Writer.WriteNull();

            break;
        }

        break;

      default:

        context.Writer.WriteNull();

        break;
    }
  }

  /// <summary>
  /// Writes properties in the JsonObject's order; a property whose value is null still gets its
  /// name and a BSON null.
  /// </summary>
  protected void WriteJsonObject(BsonSerializationContext context, JsonObject jsonObject)
  {
    context.Writer.WriteStartDocument();

    foreach (var node in jsonObject)
    {
      context.Writer.WriteName(node.Key);

      WriteJsonNode(context, node.Value);
    }

    context.Writer.WriteEndDocument();
  }

  /// <summary>
  /// Elements are written in order, and null entries become BSON null, so the array keeps its
  /// length.
  /// </summary>
  protected void WriteJsonArray(BsonSerializationContext context, JsonArray jsonArray)
  {
    context.Writer.WriteStartArray();

    foreach (var node in jsonArray)
    {
      WriteJsonNode(context, node);
    }

    context.Writer.WriteEndArray();
  }


}
