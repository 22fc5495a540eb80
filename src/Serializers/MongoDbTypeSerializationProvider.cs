using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Options;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Conventions;
using MongoDB.Bson.Serialization.Serializers;
using Newtonsoft.Json.Linq;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Extensions;

namespace Weltetor.Wildcat.MongoDb.Serializers;

/// <summary>
/// Maps a type to another type; the parameter and return are both Type.
/// </summary>
public delegate Type AbstractionTypeResolver(Type t);
/// <summary>
/// Try-pattern lookup: returns whether a map was found and passes it out through mongoDbTypeMap.
/// </summary>
public delegate bool TypeMapResolver(Type t, out IMongoDbTypeMap mongoDbTypeMap);

/// <summary>
/// Hands out the project's serializers: JsonNode and JToken types, decimal?/DateOnly?/TimeOnly?,
/// string-keyed dictionaries, and interfaces through their resolved implementation
/// (IArchiveMetadata as MongoDbArchiveMetadata). Any other type is left to the driver.
/// </summary>
public class MongoDbTypeSerializationProvider : IBsonSerializationProvider
{
    private static readonly object _registerLock = new();
    private static bool _defaultsRegistered;

    private readonly ConcurrentDictionary<Type, IBsonSerializer?> _serializers = new();
    private readonly AbstractionTypeResolver _abstractionTypeResolver;
    private readonly TypeMapResolver? _typeMapResolver;

    public MongoDbTypeSerializationProvider(AbstractionTypeResolver? abstractionTypeResolver = null, TypeMapResolver? typeMapResolver = null)
    {
        _abstractionTypeResolver = abstractionTypeResolver ?? ResolveAbstraction;
        _typeMapResolver = typeMapResolver;
    }

    /// <summary>
    /// The provider that RegisterDefaults registers.
    /// </summary>
    public static MongoDbTypeSerializationProvider Default { get; } = new();

    public static Type ResolveAbstraction(Type t) => t == typeof(IArchiveMetadata) ? typeof(MongoDbArchiveMetadata) : t;

    public IBsonSerializer? GetSerializer(Type type) => _serializers.GetOrAdd(type, CreateSerializer);

    /// <summary>
    /// TypeMapResolver-shaped lookup of the serializers that also build validation schemas.
    /// </summary>
    public bool TryGetTypeMap(Type t, out IMongoDbTypeMap mongoDbTypeMap) => (mongoDbTypeMap = (GetSerializer(t) as IMongoDbTypeMap)!) != null;

    private IBsonSerializer? CreateSerializer(Type type)
    {
        if (_typeMapResolver != null && _typeMapResolver(type, out var typeMap))
            return typeMap;
        if (type == typeof(decimal?))
            return new DecimalSerializerNullable();
        if (type == typeof(DateOnly?))
            return new DateOnlySerializerNullable();
        if (type == typeof(TimeOnly?))
            return new TimeOnlySerializerNullable();
        if (typeof(JsonNode).IsAssignableFrom(type))
            return Create(typeof(TextJsonSerializer<>), type);
        if (typeof(JToken).IsAssignableFrom(type))
            return Create(typeof(NewtonsoftSerializer<>), type);
        // ExpandoObject, which the driver reads the documents in object values into, keeps the
        // driver's serializer: DictionaryStringKeySerializer builds only a Dictionary.
        if (type.IsTypeADictionary() && type != typeof(System.Dynamic.ExpandoObject))
            return Create(typeof(DictionaryStringKeySerializer<,>), type, type.GetInterfaces()
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>) && i.GenericTypeArguments[0].IsGenericType
                    && i.GenericTypeArguments[0].GetGenericTypeDefinition() == typeof(KeyValuePair<,>) && i.GenericTypeArguments[0].GenericTypeArguments[0] == typeof(string))
                .GenericTypeArguments[0].GenericTypeArguments[1]);

        var implementation = _abstractionTypeResolver(type);
        if (type.IsInterface && implementation != type)
            return Create(typeof(ImpliedImplementationInterfaceSerializer<,>), type, implementation);

        return null;
    }

    private static IBsonSerializer Create(Type genericSerializer, params Type[] typeArguments) =>
        (IBsonSerializer)Activator.CreateInstance(genericSerializer.MakeGenericType(typeArguments))!;

    /// <summary>
    /// Registers once per process: this provider, Guids as C# legacy UUIDs (the form that TextJsonSerializer
    /// and NewtonsoftSerializer read back as Guids), and the conventions
    /// (extra elements ignored; Id stored as the element Id; immutable types bound through their
    /// constructor). Call before the first serializer or class map is looked up.
    /// </summary>
    public static void RegisterDefaults()
    {
        lock (_registerLock)
        {
            if (_defaultsRegistered)
                return;

            BsonSerializer.RegisterSerializationProvider(Default);
            BsonSerializer.TryRegisterSerializer(new GuidSerializer(GuidRepresentation.CSharpLegacy));

            // The driver's defaults without NamedIdMemberConvention, which would store Id as _id.
            ConventionRegistry.Remove("__defaults__");
            ConventionRegistry.Register("Weltetor.Wildcat.MongoDb", new ConventionPack
            {
                new ReadWriteMemberFinderConvention(),
                new NamedExtraElementsMemberConvention(new[] { "ExtraElements" }),
                new IgnoreExtraElementsConvention(true),
                new JsonConstructorConvention(),
                new StringObjectIdIdGeneratorConvention(),
                new LookupIdGeneratorConvention()
            }, _ => true);

            _defaultsRegistered = true;
        }
    }

    /// <summary>
    /// Stores a type's public properties under their JSON names, leaving out JSON-ignored ones, and
    /// binds it through its [JsonConstructor] (System.Text.Json or Newtonsoft) constructor, else its
    /// single public constructor, by parameter name, case-insensitive.
    /// </summary>
    private class JsonConstructorConvention : ConventionBase, IClassMapConvention
    {
        public void Apply(BsonClassMap classMap)
        {
            var type = classMap.ClassType;
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (property.GetIndexParameters().Length > 0 || property.GetMethod == null)
                    continue;
                // A property that hides or overrides a base one is stored through the base class map.
                if (property.GetIsJsonIgnored() || type.BaseType?.GetProperties().Any(p => p.Name == property.Name) == true)
                    classMap.UnmapMember(property);
                else
                {
                    // With its default value specified, a member missing from an older document binds as default.
                    var memberMap = classMap.GetMemberMap(property.Name) ?? classMap.MapMember(property);
                    memberMap.SetElementName(property.GetJsonPropertyName()).SetDefaultValue(memberMap.DefaultValue);
                }
            }

            if (type.IsAbstract)
                return;

            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(JsonConstructorAttribute)) || c.IsDefined(typeof(Newtonsoft.Json.JsonConstructorAttribute)))
                ?? (constructors.Count(c => c.IsPublic) == 1 ? constructors.First(c => c.IsPublic) : null);
            if (constructor == null || constructor.GetParameters().Length == 0)
                return;

            var arguments = constructor.GetParameters().Select(p => GetStoredProperty(type, p.Name!)).ToArray();
            if (arguments.All(a => a != null))
                classMap.MapConstructor(constructor).SetArguments(arguments!);
        }

        /// <summary>
        /// The property of that name (any case) on the most basic type declaring it: the class map that stores it.
        /// </summary>
        private static PropertyInfo? GetStoredProperty(Type? type, string name)
        {
            PropertyInfo? found = null;
            for (; type != null; type = type.BaseType)
                found = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)) ?? found;
            return found;
        }
    }
}
