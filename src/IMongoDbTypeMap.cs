/*
 * BSON serializer for one CLR Type that can also produce or update a validation schema for a
 * property type.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace Weltetor.Wildcat.MongoDb
{
    public interface IMongoDbTypeMap : IBsonSerializer
    {
        Type Type { get; }

        BsonDocument GetValidationSchema(Type propertyType);

        void UpdateValidationSchema(BsonDocument validationSchema, Type propertyType);
    }
}
