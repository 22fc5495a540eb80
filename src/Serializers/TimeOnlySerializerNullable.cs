/*
 * Maps nullable TimeOnly values to BSON DateTime and back, and builds a cached MongoDB validation
 * schema fragment for each nullability. A time is written as that time of day on DateOnly.MinValue
 * in UTC. It is read back by taking the time of day of the stored DateTime. BSON null maps to null
 * in both directions.
 */
using System;
using System.Linq;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.Shared.Extensions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace Weltetor.Wildcat.MongoDb.Serializers;

internal class TimeOnlySerializerNullable : SerializerBase<TimeOnly?>, IMongoDbTypeMap
{
    private readonly BsonDocument[] _validationSchema = new BsonDocument[2];
    public Type Type => typeof(TimeOnly?);

    public override TimeOnly? Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        if (context.Reader.GetCurrentBsonType() == BsonType.Null)
        {
            context.Reader.ReadNull();
            return null;
        }

        var dateTimeSerializer = BsonSerializer.LookupSerializer<DateTime>();
        var value = dateTimeSerializer.Deserialize(context);

        // The date part of the stored value is ignored, so only hours down to ticks are kept.
        return TimeOnly.FromDateTime(value);
    }

    public BsonDocument GetValidationSchema(Type? propertyType)
    {
        // Slot 1 is used only when a nullable propertyType is passed. A null propertyType selects
        // slot 0, but the schema built there still comes from Type, which is TimeOnly?, and so
        // lists null as allowed.
        int i = 0;
        if (propertyType != null && propertyType.IsNullable())
        {
            i = 1;
        }

        if (_validationSchema[i] is null)
        {
            var type = propertyType ?? Type;
            _validationSchema[i] = new BsonDocument();
            var bsonAlternativeTypes = new BsonArray
            {
                "date"
            };

            var classTypeName = type.Name;
            if (type.IsNullable())
            {
                bsonAlternativeTypes.Add("null");
                classTypeName = $"Nullable<{type.GenericTypeArguments.First().Name}>";
            }

            _validationSchema[i].Add("bsonType", bsonAlternativeTypes);
            // The class-type part is fixed at ValueClassType.Simple instead of being asked of
            // MongoDbExtensions.GetPropertyClassType.
            _validationSchema[i].Add("description", $"{classTypeName}|{BsonType.DateTime}|{ValueClassType.Simple}");
            // The pattern matches an optional minus sign, optional digits followed by a dot, hours
            // 0–23, then minutes and seconds with one or two digits, and an optional fraction of
            // one to seven digits.
            _validationSchema[i].Add("pattern", @"^(-)?(\d+\.)?([0-1]?\d|2[0-3]):([0-5]?\d):([0-5]?\d)(\.\d{1,7})?$");
        }

        return _validationSchema[i];
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, TimeOnly? value)
    {
        if (value.HasValue == false)
        {
            context.Writer.WriteNull();
            return;
        }

        var dateTimeSerializer = BsonSerializer.LookupSerializer<DateTime>();

        // Pinning every time to the same minimal date with UTC kind means only the time of day
        // carries information, and no time-zone shift is applied.
        var dt = new DateTime(DateOnly.MinValue, value.Value, DateTimeKind.Utc);

        dateTimeSerializer.Serialize(context, dt);
    }

    public void UpdateValidationSchema(BsonDocument validationSchema, Type? propertyType)
    {
        // Same slot rule as GetValidationSchema, so a schema stored with a null propertyType is
        // the one later returned for a null propertyType.
        int i = 0;
        if (propertyType != null && propertyType.IsNullable())
        {
            i = 1;
        }

        _validationSchema[i] = validationSchema ?? throw new ArgumentNullException(nameof(validationSchema));
    }
}
