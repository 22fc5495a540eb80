/*
 * Immutable record tying an integration id to an external identifier string, with its own id; all
 * three values are set once by the JSON constructor.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

public class CompanyIntegration : IDto
{
    [JsonConstructor]
    public CompanyIntegration(Guid id, Guid integrationId, string externalId)
    {
        Id = id;
        IntegrationId = integrationId;
        ExternalId = externalId;
    }

    public Guid Id { get; }
    public Guid IntegrationId { get; }
    public string ExternalId { get; }
}
