/*
 * Extension helpers that turn CLR properties and constructor-style parameters into the field names
 * their documents use, and pull the "properties" sub-document out of a BSON validation schema.
 * Both GetJsonPropertyName overloads use the same order of sources: the Newtonsoft JsonProperty
 * name, then the System.Text.Json JsonPropertyName, then the member's own name, then
 * DatabaseModelMetadataAttribute adjustments. GetPropertyByJsonName reverses that mapping by
 * matching names, so the overloads must stay in step with each other.
 */
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Extensions;
using MongoDB.Bson;
using Newtonsoft.Json;

namespace Weltetor.Wildcat.MongoDb.Extensions
{
    public static class BsonExtensions
    {
        public static BsonDocument? GetPropertiesFromValidationSchema(this BsonDocument? validationSchema)
        {
            // Returns null when the schema is null, has no "properties" element, or holds a
            // non-document value there, such as an array.
            if (validationSchema != null && validationSchema.TryGetElement("properties", out var properties) && properties.Value.IsBsonDocument)
            {
                return properties.Value.AsBsonDocument;
            }

            return null;
        }
        public static string? GetJsonPropertyName(this System.Reflection.ParameterInfo item)
        {
            var jsonPropertyAttr = item.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>();
            var jsonPropertyNameAttr = item.GetCustomAttribute<System.Text.Json.Serialization.JsonPropertyNameAttribute>();
            // An empty Newtonsoft name counts as absent and falls through to the System.Text.Json
            // name.
            var name = !string.IsNullOrEmpty(jsonPropertyAttr?.PropertyName) ? jsonPropertyAttr.PropertyName : jsonPropertyNameAttr?.Name;
            // A metadata attribute on the parameter itself wins over one declared on the
            // parameter's type.
            var anno = item.GetCustomAttribute<Weltetor.Wildcat.Domain.Abstractions.Databases.DatabaseModelMetadataAttribute>() ?? item.ParameterType.GetCustomAttribute<Weltetor.Wildcat.Domain.Abstractions.Databases.DatabaseModelMetadataAttribute>();
            name ??= item.Name;
            if (anno != null)
            {
                // A non-empty alias replaces the name outright, so lowercasing and prefixing are
                // skipped.
                if (!string.IsNullOrEmpty(anno.FieldAlias))
                {
                    name = anno.FieldAlias;
                }
                else
                {
                    // ToLower uses the current culture; for example "UserId" becomes "userid".
                    name = anno.LowerCase ? name.ToLower() : name;
                    if (!string.IsNullOrEmpty(anno.Prefix))
                    {
                        name = "_" + name;
                    }
                }
            }

            return name;
        }
        public static string? GetJsonPropertyName(this System.Reflection.PropertyInfo item)
        {
            var jsonPropertyAttr = item.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>();
            var jsonPropertyNameAttr = item.GetCustomAttribute<System.Text.Json.Serialization.JsonPropertyNameAttribute>();
            var name = !string.IsNullOrEmpty(jsonPropertyAttr?.PropertyName) ? jsonPropertyAttr.PropertyName : jsonPropertyNameAttr?.Name;
            // As with parameters, the property's own metadata attribute takes precedence over the
            // property type's.
            var anno = item.GetCustomAttribute<Weltetor.Wildcat.Domain.Abstractions.Databases.DatabaseModelMetadataAttribute>() ?? item.PropertyType.GetCustomAttribute<Weltetor.Wildcat.Domain.Abstractions.Databases.DatabaseModelMetadataAttribute>();
            name ??= item.Name;
            if (anno != null)
            {
                if (!string.IsNullOrEmpty(anno.FieldAlias))
                {
                    name = anno.FieldAlias;
                }
                else
                {
                    name = anno.LowerCase ? name.ToLower() : name;
                    if (!string.IsNullOrEmpty(anno.Prefix))
                    {
                        name = "_" + name;
                    }
                }
            }

            return name;
        }
        public static System.Reflection.PropertyInfo? GetPropertyByJsonName(this System.Type t, string? propertyName)
        {
            // Returns the first match in enumeration order. Since a property name is never null
            // here, a null propertyName yields null.
            return t.GetPublicNonStaticProperties().FirstOrDefault(p => GetJsonPropertyName(p) == propertyName);
        }
        public static bool GetIsJsonIgnored(this System.Reflection.PropertyInfo item)
        {
            Newtonsoft.Json.JsonIgnoreAttribute? jsonIg = item.GetCustomAttribute<Newtonsoft.Json.JsonIgnoreAttribute>();
            System.Text.Json.Serialization.JsonIgnoreAttribute? jsonIg2 = item.GetCustomAttribute<System.Text.Json.Serialization.JsonIgnoreAttribute>();
            // Either library's ignore attribute is enough to mark the property ignored.
            return jsonIg != null || jsonIg2 != null;
        }
    }
}
