/*
 * Maps nullable decimals to BSON and back, and builds a MongoDB validation schema fragment for
 * them. Values are always written as Decimal128 or BSON null. Reading is more lenient: Decimal128,
 * double, Int32, Int64 and numeric strings are converted, and any other type yields null. The
 * schema accepts decimal and string, plus null for nullable property types. It is cached per
 * nullability in a two-slot array that UpdateValidationSchema can overwrite.
 */
using System;
using System.Globalization;
using System.Linq;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.Shared.Extensions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace Weltetor.Wildcat.MongoDb.Serializers;

internal class DecimalSerializerNullable : SerializerBase<decimal?>, IMongoDbTypeMap
{
    private readonly BsonDocument[] _validationSchema = new BsonDocument[2];
    public Type Type => typeof(decimal?);
    public override decimal? Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        // The type is peeked once and then reused. Each branch below must consume exactly one
        // value so that the reader ends up on the next element.
        var bsonType = context.Reader.GetCurrentBsonType();
        if (bsonType == BsonType.Null)
        {
            context.Reader.ReadNull();
            return null;
        }
        // A string that does not parse as a decimal is still consumed and yields null. It is read
        // with a dot as decimal separator whatever the current culture.
        if (bsonType == BsonType.String && decimal.TryParse(context.Reader.ReadString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var strValue))
            return strValue;
        if (bsonType == BsonType.Decimal128)
            return Decimal128.ToDecimal(context.Reader.ReadDecimal128());
        if (bsonType == BsonType.Double)
            return (decimal)context.Reader.ReadDouble();
        if (bsonType == BsonType.Int32)
            return context.Reader.ReadInt32();
        if (bsonType == BsonType.Int64)
            return context.Reader.ReadInt64();
        // Any other BSON type is skipped and yields null.
        if (bsonType != BsonType.String)
            context.Reader.SkipValue();
        // Reached after a string that failed to parse, which was already consumed, or after a
        // skipped value of another type.
        return null;
    }
    
    public BsonDocument GetValidationSchema(Type? propertyType)
    {
        var type = propertyType ?? Type;
        
        // A null propertyType falls back to Type, which is decimal?, so it selects the nullable
        // slot 1.
        var i = type.IsNullable() ? 1 : 0;
        if (_validationSchema[i] is null)
        {
            _validationSchema[i] = new BsonDocument();

            var bsonAlternativeTypes = new BsonArray
            {
                "decimal",
                "string"
            };

            var classTypeName = type.Name;
            if (type.IsNullable())
            {
                bsonAlternativeTypes.Add("null");
                // For decimal? this gives "Nullable<Decimal>", because Type.Name of the
                // constructed generic would only be "Nullable`1".
                classTypeName = $"Nullable<{type.GenericTypeArguments.First().Name}>";
            }

            _validationSchema[i].Add("bsonType", bsonAlternativeTypes);
            // The middle part of the description names Decimal128, the type that Serialize writes,
            // even though strings are also accepted.
            _validationSchema[i].Add("description", $"{classTypeName}|{BsonType.Decimal128}|{MongoDbExtensions.GetPropertyClassType(type)}");
        }

        return _validationSchema[i];
    }

    public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, decimal? value)
    {
        if (value.HasValue == false)
        {
            context.Writer.WriteNull();
            return;
        }

        // Passes the decimal through its implicit Decimal128 conversion, which keeps the exact
        // decimal digits rather than a binary double approximation.
        context.Writer.WriteDecimal128(value.Value);
    }
    
    public void UpdateValidationSchema(BsonDocument validationSchema, Type? propertyType)
    {
        var type = propertyType ?? Type;
        var i = type.IsNullable() ? 1 : 0;
        _validationSchema[i] = validationSchema ?? throw new ArgumentNullException(nameof(validationSchema));
    }
}
