/*
 * Declares itself an array serializer for non-generic IEnumerable values, but passes both reading
 * and writing straight to SerializerBase.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace Weltetor.Wildcat.MongoDb.Serializers;

public class MongoDbCollectionMap :
    SerializerBase<System.Collections.IEnumerable>,
    IBsonArraySerializer
{
    public override System.Collections.IEnumerable Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
    {
        return base.Deserialize(context, args);
    }

    public override void Serialize(BsonSerializationContext context,
        BsonSerializationArgs args, System.Collections.IEnumerable value)
    {
        base.Serialize(context, args, value);
    }

    public bool TryGetItemSerializationInfo(out BsonSerializationInfo serializationInfo)
    {
        // Returning false with null info tells callers that item serialization details cannot be
        // obtained from this serializer.
        serializationInfo = null!;
        return false;
    }
}
