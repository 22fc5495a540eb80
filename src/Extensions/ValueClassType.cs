/*
 * Names the kinds a value can be classed as; default is Undefined.
 */
using MongoDB.Bson;
using System.Text.Json;

namespace Weltetor.Wildcat.MongoDb.Extensions;

public enum ValueClassType
{
    Undefined,
    Simple,
    Document,
    Array,
    Json
}
