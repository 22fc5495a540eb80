/*
 * Holds an archive record's identity, JSON payload, string tags and UTC timestamps, built through
 * a constructor that both System.Text.Json and Newtonsoft.Json use when deserializing, which fills
 * in defaults for missing values.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb
{
    public class MongoDbArchiveMetadata : IArchiveMetadata
    {
        [JsonConstructor]
        [Newtonsoft.Json.JsonConstructorAttribute]
        internal MongoDbArchiveMetadata(Version version, string serviceName, string typeName, JsonObject data, IDictionary<string, string> tags, DateTime? created, DateTime? modified)
        {
            Version = version;
            ServiceName = serviceName;
            TypeName = typeName;
            this.UnaccountedForProperties = new Dictionary<string, object>();
            this.Data = data ?? new JsonObject();
            this.Tags = tags ?? new Dictionary<string, string>();
            // A null created becomes the current UTC time, and a null modified then copies
            // Created, so a new record starts with both timestamps equal.
            this.Created = created ?? DateTime.UtcNow;
            this.Modified = modified ?? this.Created;
        }
        // Mandatory
        public Version Version { get; }
        public string ServiceName { get; }
        public string TypeName { get; }
        
        /// <summary>
        /// Both serializers skip this, and the constructor always starts it empty.
        /// </summary>
        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public IDictionary<string, object> UnaccountedForProperties { get; }
        
        public JsonObject Data { get; }
        public IDictionary<string, string> Tags { get; }
        public DateTime Created { get; }
        public DateTime Modified { get; private set; }

        /// <summary>
        /// Only Modified changes; Created keeps its original value.
        /// </summary>
        public void UpdateModified()
        {
            this.Modified = DateTime.UtcNow;
        }
    }
}
