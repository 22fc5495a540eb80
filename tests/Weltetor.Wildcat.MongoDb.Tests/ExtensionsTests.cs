/*
 * Unit tests for the MongoDb extension methods that need no database. Named pairs each property
 * with a constructor parameter of the same name, so one theory checks the field-name rules for
 * both. Those rules cover Newtonsoft's JsonProperty, System.Text.Json's JsonPropertyName, the
 * DatabaseModelMetadata alias, prefix and lower-case options, the Id mapping and a type-level
 * attribute. Other tests cover three things. They check how types are classified and how the
 * database name is chosen. They also check that the flat property map of a type matches the map
 * read back from its generated validation schema.
 */
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.MongoDb.Serializers;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Services;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests;

public class ExtensionsTests
{
    [DatabaseModelMetadata(LowerCase = true)]
    public class Lowered { }

    public class Named
    {
        public Named([JsonProperty("nj")] int both, int plain, [JsonProperty("")] int emptyNewtonsoft, [DatabaseModelMetadata(FieldAlias = "al", LowerCase = true, Prefix = "x")] int alias,
            [DatabaseModelMetadata(LowerCase = true, Prefix = "x")] int id, Lowered byType) { }

        [JsonProperty("nj"), JsonPropertyName("sj")] public int Both { get; set; }
        public int Plain { get; set; }
        [JsonProperty(""), JsonPropertyName("sj")] public int EmptyNewtonsoft { get; set; }
        [DatabaseModelMetadata(FieldAlias = "al", LowerCase = true, Prefix = "x")] public int Alias { get; set; }
        [DatabaseModelMetadata(LowerCase = true, Prefix = "x")] public int Id { get; set; }
        public Lowered? ByType { get; set; }
    }

    public class Inner { public string? Author { get; set; } public int? Pages { get; set; } }

    public class Outer
    {
        [JsonPropertyName("title")] public string? Name { get; set; }
        public Inner? Meta { get; set; }
        public List<Inner>? Items { get; set; }
        public Dictionary<string, int>? Counts { get; set; }
        public decimal? Price { get; set; }
        public string[]? Tags { get; set; }
        public Outer? Parent { get; set; }
        [Newtonsoft.Json.JsonIgnore] public int Hidden { get; set; }
    }

    [Theory]
    [InlineData("Both", "nj", "nj")]
    [InlineData("Plain", "Plain", "plain")]
    [InlineData("EmptyNewtonsoft", "sj", "emptyNewtonsoft")]
    [InlineData("Alias", "al", "al")]
    [InlineData("Id", "_id", "_id")]
    [InlineData("ByType", "bytype", "bytype")]
    public void GetJsonPropertyName_FollowsTheNameRules(string property, string expected, string expectedForParameter)
    {
        Assert.Equal(expected, typeof(Named).GetProperty(property)!.GetJsonPropertyName());
        // Parameters are matched to properties ignoring case, since their names differ only in the
        // first letter.
        var parameter = typeof(Named).GetConstructors()[0].GetParameters().Single(p => string.Equals(p.Name, property, StringComparison.OrdinalIgnoreCase));
        Assert.Equal(expectedForParameter, parameter.GetJsonPropertyName());
    }

    [Theory]
    [InlineData(typeof(string), ValueClassType.Simple)]
    [InlineData(typeof(int?), ValueClassType.Simple)]
    [InlineData(typeof(DayOfWeek), ValueClassType.Simple)]
    [InlineData(typeof(byte[]), ValueClassType.Simple)]
    [InlineData(typeof(JsonObject), ValueClassType.Json)]
    [InlineData(typeof(JObject), ValueClassType.Json)]
    [InlineData(typeof(Dictionary<string, int>), ValueClassType.Json)]
    [InlineData(typeof(Dictionary<int, string>), ValueClassType.Array)]
    [InlineData(typeof(List<Inner>), ValueClassType.Array)]
    [InlineData(typeof(string[]), ValueClassType.Array)]
    [InlineData(typeof(IArchiveMetadata), ValueClassType.Document)]
    [InlineData(typeof(Inner), ValueClassType.Document)]
    [InlineData(typeof(IDisposable), ValueClassType.Undefined)]
    public void GetPropertyClassType_ClassifiesTypes(Type type, ValueClassType expected)
    {
        Assert.Equal(expected, type.GetPropertyClassType());
    }

    [Fact]
    public void ValidationSchemaProperties_OfTypeAndOfItsSchema_Agree()
    {
        var fromType = typeof(Outer).GetValidationSchemaPropertiesFromType();
        // Builds Outer's validation schema and flattens it back into a property map, for
        // comparison with the map read from the type.
        var fromSchema = new MongoDbValidationSchemaManager().CreateValidationSchemaFromType(typeof(Outer)).GetValidationSchemaProperties();

        // The nested Inner is flattened into dotted paths. Parent, the list and the dictionary
        // each stay single entries. Hidden, marked JsonIgnore, is left out, and title replaces
        // Name.
        Assert.Equal(new Dictionary<string, string>
        {
            ["title"] = "String", ["Meta.Author"] = "String", ["Meta.Pages"] = "Nullable`1", ["Items"] = "List`1",
            ["Counts"] = "Dictionary`2", ["Price"] = "Nullable`1", ["Tags"] = "String[]", ["Parent"] = "Outer"
        }, fromType);
        Assert.Equal(fromType.Keys.Order(), fromSchema.Keys.Order());
        // Schema entries read as the declared type, the BSON type and the value class, joined by
        // bars.
        Assert.Equal("String|String|Simple", fromSchema["title"]);
        Assert.Equal("Nullable<Int32>|Int32|Simple", fromSchema["Meta.Pages"]);
        // decimal? is stored as Decimal128, yet its value class is Undefined.
        Assert.Equal("Nullable<Decimal>|Decimal128|Undefined", fromSchema["Price"]);
        Assert.Equal("IDictionary<string,Int32>|Document|Json", fromSchema["Counts"]);
        // int exposes no properties to map, so the result is empty.
        Assert.Empty(typeof(int).GetValidationSchemaPropertiesFromType());
    }

    private class Environment(bool development) : IEnvironmentService
    {
        public string EnvironmentName => "Staging";
        public bool IsDevelopment() => development;
    }

    [Theory]
    [InlineData("Override", true, "Override")]
    [InlineData(" ", true, null)]
    [InlineData(null, false, "Staging")]
    public void GetDatabaseName_OverrideThenMachineNameInDevelopmentThenEnvironment(string? databaseNameOverride, bool development, string? expected)
    {
        // The null-forgiving operator lets the InlineData null reach the string property.
        var settings = new MongoDBSettings { DatabaseNameOverride = databaseNameOverride! };

        Assert.Equal(expected ?? System.Environment.MachineName, new Environment(development).GetDatabaseName(settings));
    }
}
