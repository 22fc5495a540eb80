/*
 * Immutable DTO pairing its own Id with a guest group Id, bound by System.Text.Json through the
 * annotated constructor.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.Companies;

public class CompanyGuestGroup : IDto
{
    [JsonConstructor]
    public CompanyGuestGroup(Guid id, Guid guestGroupId)
    {
        Id = id;
        GuestGroupId = guestGroupId;
    }

    public Guid Id { get; }

    public Guid GuestGroupId { get; }
}
