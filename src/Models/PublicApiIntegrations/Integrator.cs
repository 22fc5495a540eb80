/*
 * Immutable name and email pair, set once by its JSON constructor, that a PublicApiIntegration
 * stores as its Integrator.
 */
using Weltetor.Wildcat.Domain.Abstractions.Dtos;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.PublicApiIntegrations
{
    public class Integrator : IDto
    {
        [JsonConstructor]
        public Integrator(string name, string email)
        {
            Name = name;
            Email = email;
        }

        public string Name { get; }
        public string Email { get; }
    }
}
