/*
 * Converts a type that enumerates string-keyed pairs to and from a BSON document whose element
 * names are the keys. Each value is handled by the registered serializer for TValue. A JSON-schema
 * fragment for validation is kept in one cached field: GetValidationSchema builds it once, and
 * UpdateValidationSchema can replace it.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using Weltetor.Wildcat.MongoDb.Extensions;

namespace Weltetor.Wildcat.MongoDb.Serializers;

/// <summary>
/// T must be a type that a Dictionary&lt;string, TValue&gt; can be cast to, because Deserialize
/// returns one cast to T.
/// </summary>
public class DictionaryStringKeySerializer<T, TValue> : SerializerBase<T>, IMongoDbTypeMap, IBsonDictionarySerializer
    where T : IEnumerable<KeyValuePair<string, TValue>>
{
    public Type Type => typeof(T);
    public Type DictionaryValueType => typeof(TValue);

    public MongoDB.Bson.Serialization.Options.DictionaryRepresentation DictionaryRepresentation =>
        MongoDB.Bson.Serialization.Options.DictionaryRepresentation.Document;

    public IBsonSerializer KeySerializer => BsonSerializer.LookupSerializer(typeof(string));
    public IBsonSerializer ValueSerializer => BsonSerializer.LookupSerializer(DictionaryValueType);
    /// <summary>
    /// Once set, this is returned by every later GetValidationSchema call, whatever propertyType is
    /// passed.
    /// </summary>
    private BsonDocument? _validationSchema;

    public override T Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        // A BSON null is consumed and read back as default, mirroring Serialize, which writes null
        // for a null value.
        if (context.Reader.GetCurrentBsonType() == BsonType.Null)
        {
            context.Reader.ReadNull();
            return default!;
        }

        // Any other BSON type is skipped and yields default.
        if (context.Reader.GetCurrentBsonType() != BsonType.Document)
        {
            context.Reader.SkipValue();
            return default!;
        }

        var serializer = BsonSerializer.LookupSerializer(DictionaryValueType);
        IDictionary<string, TValue> dictionary = new Dictionary<string, TValue>();

        context.Reader.ReadStartDocument();

        // Each element name becomes a key, and Dictionary.Add throws ArgumentException if a name
        // repeats.
        while (context.Reader.ReadBsonType() != BsonType.EndOfDocument)
        {
            dictionary
                .Add(context.Reader.ReadName(),
                    (TValue)serializer.Deserialize(context, new BsonDeserializationArgs { NominalType = DictionaryValueType }));
        }

        context.Reader.ReadEndDocument();

        return (T)dictionary;
    }

    public BsonDocument GetValidationSchema(Type propertyType)
    {
        if (_validationSchema == null)
        {
            // Allowing "object" and "null" matches what Serialize can write.
            var typesArray = new BsonArray() { "object", "null" };
            var propertyClassType = propertyType.GetPropertyClassType();

            // additionalProperties is true because the keys are data rather than a fixed set of
            // fields.
            _validationSchema = new BsonDocument
            {
                { "additionalProperties", true },
                { "description", $"IDictionary<string,{DictionaryValueType.Name}>|{BsonType.Document}|{propertyClassType}" },
                { "bsonType", typesArray }
            };
        }
        return _validationSchema;
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, T? value)
    {
        if (value == null)
        {
            context.Writer.WriteNull();
            return;
        }

        context.Writer.WriteStartDocument();

        var serializer = BsonSerializer.LookupSerializer(DictionaryValueType);

        // Keys are written in the enumeration order of value; with TValue int, pairs ("a", 1) and
        // ("b", 2) become { a: 1, b: 2 }.
        foreach (var item in value)
        {
            context.Writer.WriteName(item.Key);
            // Each element is written with its value type as nominal type, as a class map needs to
            // tell whether to write a discriminator.
            serializer.Serialize(context, new BsonSerializationArgs { NominalType = DictionaryValueType }, item.Value!);
        }

        context.Writer.WriteEndDocument();
    }

    public void UpdateValidationSchema(BsonDocument validationSchema, Type propertyType)
    {
        // A null schema throws before assignment, so the cached schema stays as it was.
        _validationSchema = validationSchema ?? throw new ArgumentNullException(nameof(validationSchema));
    }
}
