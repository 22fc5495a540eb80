/*
 * Converts Json.NET token trees to and from BSON for the MongoDB driver, so a JToken value is
 * stored as a native BSON document, array or scalar. Serialize passes the value through
 * JToken.FromObject and into WriteJToken, which recurses through WriteObject and WriteArray and
 * hands scalars to the driver's registered serializers. Deserialize walks the reader with
 * ReadJToken, ReadJObject and ReadJArray, then casts the result to T. The class also presents
 * itself to the driver as a string-keyed dictionary of JToken values, and it holds a validation
 * schema that is built lazily or replaced from outside.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Options;
using MongoDB.Bson.Serialization.Serializers;
using Newtonsoft.Json.Linq;
using Weltetor.Wildcat.MongoDb.Extensions;

namespace Weltetor.Wildcat.MongoDb.Serializers;

internal class NewtonsoftSerializer<T> : SerializerBase<T>, IBsonDocumentSerializer, IMongoDbTypeMap,
    IBsonDictionarySerializer where T : JToken
{
    /// <summary>
    /// Built on the first GetValidationSchema call and returned unchanged after that, whatever
    /// propertyType later callers pass, until UpdateValidationSchema replaces it.
    /// </summary>
    private BsonDocument _validationSchema;

    public Type Type => typeof(T);

    /// <summary>
    /// Members are described as document keys: names use the string serializer and values use
    /// whatever serializer is registered for JToken.
    /// </summary>
    public DictionaryRepresentation DictionaryRepresentation => DictionaryRepresentation.Document;

    public IBsonSerializer KeySerializer => BsonSerializer.LookupSerializer<string>();

    public IBsonSerializer ValueSerializer => BsonSerializer.LookupSerializer<JToken>();

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, T value)
    {
        if (value == null)
        {
            context.Writer.WriteNull();
            return;
        }

        var token = JToken.FromObject(value);

        WriteJToken(context, token);
    }

    /// <summary>
    /// The `as` cast yields null when the stored shape does not match T. For example, with T as
    /// JObject, a stored string reads as a JValue and comes back as null.
    /// </summary>
    public override T Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args) => ReadJToken(context.Reader) as T;

    /// <summary>
    /// No member is ever resolved, so member lookups through this serializer always find nothing.
    /// </summary>
    public bool TryGetMemberSerializationInfo(string memberName, out BsonSerializationInfo serializationInfo)
    {
        serializationInfo = null;
        return false;
    }

    public BsonDocument GetValidationSchema(Type propertyType)
    {
        // The description uses the property type's name, falling back to T's name. For a JObject
        // property it begins "JObject|Undefined|".
        if (_validationSchema == null)
            _validationSchema = new BsonDocument
            {
                { "description", $"{propertyType?.Name ?? Type.Name}|{BsonType.Undefined}|{ValueClassType.Json}" }
            };

        return _validationSchema;
    }

    public void UpdateValidationSchema(BsonDocument validationSchema, Type propertyType)
    {
        // Null is rejected, so once the schema is set it never returns to null and is never
        // rebuilt.
        _validationSchema = validationSchema ?? throw new ArgumentNullException(nameof(validationSchema));
    }

    protected JToken ReadJToken(IBsonReader bsonReader)
    {
        // The current BSON type must already have been read. ReadJArray and ReadJObject do this
        // with ReadBsonType before each element.
        var bsonType = bsonReader.GetCurrentBsonType();
        switch (bsonType)
        {
            case BsonType.EndOfDocument:
                bsonReader.ReadEndDocument();
                return JValue.CreateUndefined();
            case BsonType.Double:
                return new JValue(bsonReader.ReadDouble());
            case BsonType.String:
                return new JValue(bsonReader.ReadString());
            case BsonType.Document:
                return ReadJObject(bsonReader);
            case BsonType.Array:
                return ReadJArray(bsonReader);
            case BsonType.Binary:
                var data = bsonReader.ReadBinaryData();
                // Only the legacy UUID subtype becomes a Guid, built from the raw bytes in .NET's
                // Guid(byte[]) order. Every other subtype comes back as a byte array.
                if (data.SubType == BsonBinarySubType.UuidLegacy)
                    return new JValue(new Guid(data.AsByteArray));
                return new JValue(data.AsByteArray);
            case BsonType.Undefined:
                bsonReader.ReadUndefined();
                return JValue.CreateUndefined();
            case BsonType.ObjectId:
                // An ObjectId comes back as its 12 raw bytes, giving a Bytes token, which
                // WriteJToken then writes through the byte[] serializer.
                return new JValue(bsonReader.ReadObjectId().ToByteArray());
            case BsonType.Boolean:
                return new JValue(bsonReader.ReadBoolean());
            case BsonType.DateTime:
                // The reader yields milliseconds since the Unix epoch. For example, 1500 becomes
                // an instant 1.5 seconds after the epoch, with a zero offset.
                return new JValue(DateTimeOffset.FromUnixTimeMilliseconds(bsonReader.ReadDateTime()));
            case BsonType.Null:
                bsonReader.ReadNull();
                return JValue.CreateNull();
            case BsonType.RegularExpression:
                // The pattern and its options are kept only as the regex's string form.
                return new JValue(bsonReader.ReadRegularExpression().ToString());
            case BsonType.JavaScript:
                return new JValue(bsonReader.ReadJavaScript());
            case BsonType.Symbol:
                return new JValue(bsonReader.ReadSymbol());
            case BsonType.JavaScriptWithScope:
                // Only the code is kept; its scope document is read past.
                return new JValue(BsonJavaScriptWithScopeSerializer.Instance.Deserialize(BsonDeserializationContext.CreateRoot(bsonReader)).Code);
            case BsonType.Int32:
                return new JValue(bsonReader.ReadInt32());
            case BsonType.Timestamp:
                // Seconds since the epoch sit in the high 32 bits, an ordinal in the low ones; the
                // seconds are read as a TimeSpan.
                return new JValue(TimeSpan.FromSeconds(bsonReader.ReadTimestamp() >> 32));
            case BsonType.Int64:
                return new JValue(bsonReader.ReadInt64());
            case BsonType.Decimal128:
                return new JValue((decimal)bsonReader.ReadDecimal128());
            // MinKey and MaxKey are consumed but carry no value, so they become undefined, which
            // WriteJToken stores as null.
            case BsonType.MinKey:
                bsonReader.ReadMinKey();
                return JValue.CreateUndefined();
            case BsonType.MaxKey:
                bsonReader.ReadMaxKey();
                return JValue.CreateUndefined();
            // Any type not listed here yields undefined.
            default:
                return JValue.CreateUndefined();
        }
    }

    private JArray ReadJArray(IBsonReader bsonReader)
    {
        bsonReader.ReadStartArray();
        var jArray = new JArray();
        while (bsonReader.ReadBsonType() != BsonType.EndOfDocument)
            jArray.Add(ReadJToken(bsonReader));

        bsonReader.ReadEndArray();
        return jArray;
    }

    private JObject ReadJObject(IBsonReader bsonReader)
    {
        bsonReader.ReadStartDocument();
        var jObject = new JObject();
        while (bsonReader.ReadBsonType() != BsonType.EndOfDocument)
            jObject.Add(bsonReader.ReadName(), ReadJToken(bsonReader));

        bsonReader.ReadEndDocument();
        return jObject;
    }

    private void WriteJToken(BsonSerializationContext context, JToken jToken)
    {
        var writer = context.Writer;
        // Null, Undefined and None all collapse to BSON null, so a value that reads back as
        // undefined is written as null.
        if (jToken == null || jToken.Type == JTokenType.Null || jToken.Type == JTokenType.Undefined ||
            jToken.Type == JTokenType.None)
        {
            writer.WriteNull();
            return;
        }

        if (jToken.Type == JTokenType.Object)
        {
            WriteObject(context, jToken as JObject);
            return;
        }

        if (jToken.Type == JTokenType.Array)
        {
            WriteArray(context, jToken as JArray);
            return;
        }

        if (jToken.Type == JTokenType.Bytes)
        {
            BsonSerializer.LookupSerializer(typeof(byte[])).Serialize(context, (byte[])jToken);
            return;
        }

        if (jToken.Type == JTokenType.Integer)
        {
            // Every integer token goes through the long serializer. A BSON Int32 that is read and
            // then written again is therefore handled as a 64-bit value.
            BsonSerializer.LookupSerializer(typeof(long)).Serialize(context, (long)jToken);
            return;
        }

        if (jToken.Type == JTokenType.Float)
        {
            // Floats, including those read from BSON doubles, pass through the decimal serializer,
            // so the stored BSON type is whatever that registered serializer chooses.
            BsonSerializer.LookupSerializer(typeof(decimal)).Serialize(context, (decimal)jToken);
            return;
        }

        if (jToken.Type == JTokenType.Boolean)
        {
            BsonSerializer.LookupSerializer(typeof(bool)).Serialize(context, (bool)jToken);
            return;
        }

        if (jToken.Type == JTokenType.Date)
        {
            // A DateTimeOffset is stored as its UTC instant; the DateTime cast would drop its offset.
            BsonSerializer.LookupSerializer(typeof(DateTime)).Serialize(context, ((JValue)jToken).Value is DateTimeOffset offset ? offset.UtcDateTime : (DateTime)jToken);
            return;
        }

        if (jToken.Type == JTokenType.TimeSpan)
        {
            // A TimeSpan, including one produced from a Timestamp on read, is written by the
            // registered TimeSpan serializer, not as a Timestamp.
            BsonSerializer.LookupSerializer(typeof(TimeSpan)).Serialize(context, (TimeSpan)jToken);
            return;
        }

        if (jToken.Type == JTokenType.Guid)
        {
            BsonSerializer.LookupSerializer(typeof(Guid)).Serialize(context, (Guid)jToken);
            return;
        }

        if (jToken.Type == JTokenType.Uri)
        {
            BsonSerializer.LookupSerializer(typeof(Uri)).Serialize(context, (Uri)jToken);
            return;
        }

        // Every remaining token type, such as String, is written as the text returned by
        // ToString().
        BsonSerializer.LookupSerializer(typeof(string)).Serialize(context, jToken.ToString());
    }

    private void WriteObject(BsonSerializationContext context, JObject jObject)
    {
        var writer = context.Writer;
        if (jObject == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartDocument();
        // Properties are written in the JObject's own order, each name followed by its value,
        // which may recurse into nested objects and arrays.
        foreach (var jProperty in jObject)
        {
            writer.WriteName(jProperty.Key);
            WriteJToken(context, jProperty.Value);
        }

        writer.WriteEndDocument();
    }

    private void WriteArray(BsonSerializationContext context, JArray jArray)
    {
        var writer = context.Writer;
        if (jArray == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartArray();
        // Elements are written in index order, and each may recurse through WriteJToken.
        for (var i = 0; i < jArray.Count; i++)
            WriteJToken(context, jArray[i]);

        writer.WriteEndArray();
    }
}
