/*
 * Maps nullable DateOnly values to BSON and back, and builds a MongoDB validation schema fragment
 * for them. A non-null date is written through the registered DateTime serializer as midnight UTC
 * and read back by keeping only the date part. BSON null maps to null in both directions. Schemas
 * are built on first request and cached in one of two slots, chosen by whether the property type
 * is nullable, and UpdateValidationSchema can overwrite a cached slot.
 */
using System;
using System.Linq;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.Shared.Extensions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace Weltetor.Wildcat.MongoDb.Serializers;

internal class DateOnlySerializerNullable : SerializerBase<DateOnly?>, IMongoDbTypeMap
{
    private readonly BsonDocument[] _validationSchema = new BsonDocument[2];
    public Type Type => typeof(DateOnly?);

    public override DateOnly? Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        if (context.Reader.GetCurrentBsonType() == BsonType.Null)
        {
            context.Reader.ReadNull();
            return null;
        }

        var dateTimeSerializer = BsonSerializer.LookupSerializer<DateTime>();
        var value = dateTimeSerializer.Deserialize(context);

        // Any time of day in the stored value is dropped, so a value written by other code with a
        // non-midnight time still reads as just its date.
        return DateOnly.FromDateTime(value);
    }

    public BsonDocument GetValidationSchema(Type? propertyType)
    {
        var type = propertyType ?? Type;

        // A null propertyType falls back to Type, which is DateOnly?, so it selects slot 1.
        var i = type.IsNullable() ? 1 : 0;
        if (_validationSchema[i] is null)
        {
            _validationSchema[i] = new BsonDocument();

            var bsonAlternativeTypes = new BsonArray
            {
                "date"
            };

            var classTypeName = type.Name;
            if (type.IsNullable())
            {
                bsonAlternativeTypes.Add("null");
                // Type.Name alone would be "Nullable`1", so for DateOnly? the name is rebuilt as
                // "Nullable<DateOnly>".
                classTypeName = $"Nullable<{type.GenericTypeArguments.First().Name}>";
            }

            _validationSchema[i].Add("bsonType", bsonAlternativeTypes);
            _validationSchema[i].Add("description", $"{classTypeName}|{BsonType.DateTime}|{MongoDbExtensions.GetPropertyClassType(type)}");
        }

        return _validationSchema[i];
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, DateOnly? value)
    {
        if (value.HasValue == false)
        {
            context.Writer.WriteNull();
            return;
        }

        var dateTimeSerializer = BsonSerializer.LookupSerializer<DateTime>();

        // The time is fixed at midnight with UTC kind, so the stored instant does not depend on
        // the machine's local time zone.
        var dt = value.Value.ToDateTime(TimeOnly.MinValue, DateTimeKind.Utc);

        dateTimeSerializer.Serialize(context, dt);
    }

    public void UpdateValidationSchema(BsonDocument validationSchema, Type? propertyType)
    {
        var type = propertyType ?? Type;
        var i = type.IsNullable() ? 1 : 0;
        _validationSchema[i] = validationSchema ?? throw new ArgumentNullException(nameof(validationSchema));
    }
}
