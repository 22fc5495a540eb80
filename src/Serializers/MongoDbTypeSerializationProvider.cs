using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Options;
using System.Collections.Concurrent;

namespace Weltetor.Wildcat.MongoDb.Serializers;

/// <summary>
/// Maps a type to another type; the parameter and return are both Type.
/// </summary>
public delegate Type AbstractionTypeResolver(Type t);
/// <summary>
/// Try-pattern lookup: returns whether a map was found and passes it out through mongoDbTypeMap.
/// </summary>
public delegate bool TypeMapResolver(Type t, out IMongoDbTypeMap mongoDbTypeMap);
