/*
 * Immutable required name and optional email describing an integrator, nested inside the public
 * API integration model.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

public class Integrator : IDto
{
    [JsonConstructor]
    public Integrator(string name, string? email)
    {
        Name = name;
        Email = email;
    }

    public string Name { get; }
    public string? Email { get; }
}
