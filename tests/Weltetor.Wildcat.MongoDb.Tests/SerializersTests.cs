/*
 * Tests for the BSON conventions installed by MongoDbTypeSerializationProvider.RegisterDefaults.
 * Model is bound through a constructor and covers nullable decimals, DateOnly, TimeOnly,
 * JsonObject, JObject, dictionaries, collections and interface-typed archive metadata.
 * SerializersTests check round trips, missing fields and stored value forms in memory.
 * SerializersDatabaseTests write through the fixture's server into a collection whose validator is
 * the schema built from Model.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using MongoDB.Bson;
using Autofac;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using Weltetor.Wildcat.MongoDb.Models.ApiTokens;
using Newtonsoft.Json.Linq;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Serializers;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests;

public class SerializersTests
{
    /// <summary>
    /// xUnit constructs the class once per test, so RegisterDefaults runs before every test and
    /// must allow repeated calls.
    /// </summary>
    public SerializersTests() => MongoDbTypeSerializationProvider.RegisterDefaults();

    public record Line(string Name, int? Count);

    /// <summary>
    /// Id has no setter and is set only through the base constructor, so reading it back depends on
    /// constructor binding.
    /// </summary>
    public class Stored
    {
        public Stored(Guid id) => Id = id;
        public Guid Id { get; }
    }

    public class Model : Stored
    {
        /// <summary>
        /// Parameter ID differs from property Id only by case; the round-trip tests expect it to
        /// bind anyway.
        /// </summary>
        [JsonConstructor]
        public Model(Guid ID, decimal? price, DateOnly? day, TimeOnly? time, JsonObject data, JObject token, Dictionary<string, int> counts, IReadOnlyCollection<Line> lines) : base(ID)
        {
            Price = price; Day = day; Time = time; Data = data; Token = token; Counts = counts; Lines = lines;
        }

        /// <summary>
        /// Leaves every optional member null; the database test inserts such a model to show the
        /// schema accepts nulls.
        /// </summary>
        public Model(Guid id) : this(id, null, null, null, null!, null!, null!, null!) { }

        /// <summary>
        /// Declared as an interface. The round-trip test expects it to be written without a "_t"
        /// discriminator and read back as MongoDbArchiveMetadata.
        /// </summary>
        public IArchiveMetadata? ArchiveMetadata { get; set; }
        public decimal? Price { get; }
        public DateOnly? Day { get; }
        public TimeOnly? Time { get; }
        public JsonObject Data { get; }
        public JObject Token { get; }
        public Dictionary<string, int> Counts { get; }
        public IReadOnlyCollection<Line> Lines { get; }
        /// <summary>
        /// Left out of the stored document, as the element-name check shows.
        /// </summary>
        [JsonIgnore] public int Ignored => 1;
    }

    public class Amount { public decimal? Value { get; set; } }

    public class Named { public Dictionary<string, Line> ByName { get; set; } = new(); }

    /// <summary>
    /// The date is a leap day. Token holds a Guid value, and one Line has a null Count.
    /// </summary>
    internal static Model NewModel() => new(Guid.NewGuid(), 12.30m, new DateOnly(2024, 2, 29), new TimeOnly(14, 30),
        new JsonObject { ["a"] = "x", ["b"] = new JsonArray(1, true) }, new JObject { ["q"] = new JArray(1, "s"), ["g"] = Guid.NewGuid() },
        new Dictionary<string, int> { ["k"] = 3 }, [new Line("l", 2), new Line("m", null)])
    {
        // The metadata is itself read from BSON, so its text Version "1.2" must come back as
        // Version 1.2.
        ArchiveMetadata = BsonSerializer.Deserialize<IArchiveMetadata>(new BsonDocument
        {
            ["Version"] = "1.2", ["ServiceName"] = "svc", ["TypeName"] = "Model", ["Data"] = new BsonDocument("SyncTime", "t"),
            ["Tags"] = new BsonDocument("a", "b"), ["Modified"] = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc)
        })
    };

    [Fact]
    public void Model_RoundTripsThroughBson_WithTheStorageConventions()
    {
        var model = NewModel();
        var document = model.ToBsonDocument();
        var back = BsonSerializer.Deserialize<Model>(document);

        // Sorted ordinally. The names show no _id, no Ignored and nothing else beyond the model's
        // stored properties.
        Assert.Equal(["ArchiveMetadata", "Counts", "Data", "Day", "Id", "Lines", "Price", "Time", "Token"], document.Names.Order(StringComparer.Ordinal));
        Assert.Equal(BsonBinarySubType.UuidLegacy, document["Id"].AsBsonBinaryData.SubType);
        Assert.Equal(BsonType.Decimal128, document["Price"].BsonType);
        // DateOnly is stored as a BSON date at UTC midnight of that day.
        Assert.Equal(new DateTime(2024, 2, 29, 0, 0, 0, DateTimeKind.Utc), document["Day"].ToUniversalTime());
        Assert.Equal(new BsonDocument("k", 3), document["Counts"]);
        Assert.False(document["ArchiveMetadata"].AsBsonDocument.Contains("_t"));
        Assert.Equal(model.Id, back.Id);
        Assert.Equal((model.Price, model.Day, model.Time), (back.Price, back.Day, back.Time));
        Assert.Equal(model.Data.ToJsonString(), back.Data.ToJsonString());
        Assert.True(JToken.DeepEquals(model.Token, back.Token));
        Assert.Equal(model.Counts, back.Counts);
        Assert.Equal(model.Lines, back.Lines);
        Assert.IsType<MongoDbArchiveMetadata>(back.ArchiveMetadata);
        Assert.Equal((new Version(1, 2), "b", "t", model.ArchiveMetadata!.Modified), (back.ArchiveMetadata.Version, back.ArchiveMetadata.Tags["a"],
            (string?)back.ArchiveMetadata.Data["SyncTime"], back.ArchiveMetadata.Modified));
    }

    [Fact]
    public void Model_MissingElementsOfAnOlderDocument_BindAsDefault()
    {
        var id = Guid.NewGuid();
        // An older document has only Id, plus an _id and an unknown Gone that are skipped. Missing
        // members bind as null.
        var back = BsonSerializer.Deserialize<Model>(new BsonDocument { ["Id"] = new BsonBinaryData(id, GuidRepresentation.CSharpLegacy), ["_id"] = 1, ["Gone"] = 2 });

        Assert.Equal((id, null, null), (back.Id, back.Price, back.Lines));
    }

    [Fact]
    public void JsonNodeAndJToken_ReadEveryStoredValue_AndWriteItBack()
    {
        // BSON types with no JSON equivalent. A date and binary data stay as they are, an ObjectId
        // becomes its raw bytes, the timestamp becomes the TimeSpan text of its seconds, and
        // undefined becomes null.
        var stored = new BsonDocument { ["d"] = new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc), ["b"] = new byte[] { 1, 2 }, ["o"] = ObjectId.GenerateNewId(), ["t"] = new BsonTimestamp(1700000000, 1), ["u"] = BsonUndefined.Value };
        var back = new BsonDocument { ["d"] = stored["d"], ["b"] = stored["b"], ["o"] = stored["o"].AsObjectId.ToByteArray(), ["t"] = TimeSpan.FromSeconds(1700000000).ToString(), ["u"] = BsonNull.Value };
        var parsed = JsonNode.Parse("{\"id\":9007199254740993,\"n\":5,\"x\":1.5}")!.AsObject().ToBsonDocument();

        Assert.Equal(back, BsonSerializer.Deserialize<JsonObject>(stored).ToBsonDocument());
        Assert.Equal(back, BsonSerializer.Deserialize<JObject>(stored).ToBsonDocument());
        // 01:00 at +01:00 is 00:00 UTC, the same instant as stored["d"], so the offset is written
        // as that UTC date.
        Assert.Equal(stored["d"], new JObject { ["d"] = new DateTimeOffset(2024, 1, 2, 1, 0, 0, TimeSpan.FromHours(1)) }.ToBsonDocument()["d"]);
        // 9007199254740993 is 2^53 + 1, which a double can't hold exactly, so it must stay Int64;
        // 5 fits Int32.
        Assert.Equal((9007199254740993L, 5, 1.5), (parsed["id"].AsInt64, parsed["n"].AsInt32, parsed["x"].AsDouble));
    }

    [Fact]
    public void StringKeyedDictionary_OfDocumentValues_RoundTrips()
    {
        var document = new BsonDocument("ByName", new BsonDocument("a", new BsonDocument { ["Name"] = "l", ["Count"] = 2 }));

        // String keys become element names of a subdocument, not an array of key-value pairs.
        Assert.Equal(document, new Named { ByName = { ["a"] = new Line("l", 2) } }.ToBsonDocument());
        Assert.Equal(new Line("l", 2), BsonSerializer.Deserialize<Named>(document).ByName["a"]);
        Assert.Equal(document, BsonSerializer.Deserialize<Dictionary<string, object>>(document).ToBsonDocument());
    }

    /// <summary>
    /// Decimal128, numeric text, double, Int32 and Int64 all read as decimals. Unparsable text,
    /// null and a boolean read as null.
    /// </summary>
    public static TheoryData<BsonValue, decimal?> StoredDecimals => new()
    {
        { new Decimal128(1.25m), 1.25m }, { "2.5", 2.5m }, { "x", null }, { 0.5, 0.5m }, { 3, 3m }, { 4L, 4m }, { BsonNull.Value, null }, { true, null }
    };

    [Theory]
    [MemberData(nameof(StoredDecimals))]
    public void NullableDecimal_ReadsTheStoredForms(BsonValue stored, decimal? expected)
    {
        // Read where the culture's decimal separator is a comma.
        var culture = CultureInfo.CurrentCulture;
        // A comma is the decimal separator here, yet "2.5" must still read as 2.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(expected, BsonSerializer.Deserialize<Amount>(new BsonDocument("Value", stored)).Value);
        }
        finally
        {
            // Restores the caller's culture even when the assertion fails.
            CultureInfo.CurrentCulture = culture;
        }
    }
}

[Collection("mongo")]
public class SerializersDatabaseTests(MongoFixture fixture)
{
    [Fact]
    public async Task Model_RoundTripsThroughTheDatabase_AndTheSchemaRefusesAWrongType()
    {
        var database = new MongoClient(fixture.ConnectionString).GetDatabase(MongoFixture.DatabaseName);
        var schema = new MongoDbValidationSchemaManager().CreateValidationSchemaFromType(typeof(SerializersTests.Model));
        // The validator is the $jsonSchema built from Model, so every insert into this collection
        // is checked against it.
        await database.CreateCollectionAsync("SerializerModels", new CreateCollectionOptions<BsonDocument> { Validator = new BsonDocument("$jsonSchema", schema) });
        var collection = database.GetCollection<SerializersTests.Model>("SerializerModels");
        var model = SerializersTests.NewModel();

        await collection.InsertOneAsync(model);
        // A model with all optional members null must also satisfy the schema.
        await collection.InsertOneAsync(new SerializersTests.Model(Guid.NewGuid()));
        var back = await collection.Find(i => i.Id == model.Id).SingleAsync();

        Assert.Equal((model.Price, model.Day, model.Time), (back.Price, back.Day, back.Time));
        Assert.Equal(model.Lines, back.Lines);
        // A Guid inside the JObject must come back as a Guid token, not as text.
        Assert.Equal((JTokenType.Guid, model.Token["g"]), (back.Token["g"]!.Type, back.Token["g"]));
        Assert.Equal(model.ArchiveMetadata!.TypeName, back.ArchiveMetadata!.TypeName);
        // One wrong-typed value per field: a boolean for Price, text for Day, an array of numbers
        // for Lines, a number for Counts and text for Id.
        foreach (var (name, value) in new (string, BsonValue)[] { ("Price", true), ("Day", "2024-01-01"), ("Lines", new BsonArray { 1 }), ("Counts", 1), ("Id", "x") })
        {
            // Each copy gets a new legacy Guid Id unless Id is the field under test, so no two
            // inserts share an Id.
            var wrong = model.ToBsonDocument().Set(name, value).Set("Id", name == "Id" ? value : new BsonBinaryData(Guid.NewGuid(), GuidRepresentation.CSharpLegacy));
            var error = await Assert.ThrowsAsync<MongoWriteException>(() => database.GetCollection<BsonDocument>("SerializerModels").InsertOneAsync(wrong));
            // Every rejected insert is expected to fail with write error code 121.
            Assert.Equal(121, error.WriteError.Code);
        }
    }

    [Fact]
    public async Task ArchiveModel_StoredThroughTheLibrary_KeepsIdAndFitsItsSchema()
    {
        var token = new ApiToken(Guid.NewGuid(), Guid.NewGuid(), null, DateTime.UtcNow, DateTime.UtcNow, null, "token", Guid.NewGuid(), false);
        using (var scope = fixture.Container.BeginLifetimeScope())
        {
            var connection = scope.Resolve<IMongoDBConnection>();
            // Stored through the library's connection and committed with SaveChangesAsync, as
            // PermissionTests' Store does.
            await (await connection.GetCollectionAsync<ApiToken>(default)).InsertAsync(token, default);
            await connection.SaveChangesAsync(default);
        }

        // Read back raw from the collection named after the type, matching the Id stored as a
        // legacy Guid.
        var stored = await new MongoClient(fixture.ConnectionString).GetDatabase(MongoFixture.DatabaseName)
            .GetCollection<BsonDocument>("ApiToken").Find(new BsonDocument("Id", new BsonBinaryData(token.Id, GuidRepresentation.CSharpLegacy))).SingleAsync();
        Assert.Equal("token", stored["Name"]);
        // The library fills ArchiveMetadata.TypeName with the model's type name.
        Assert.Equal("ApiToken", stored["ArchiveMetadata"]["TypeName"]);
    }
}
