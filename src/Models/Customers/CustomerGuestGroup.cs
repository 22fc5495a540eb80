/*
 * Immutable customer record pairing its Id with a guest group Id.
 */
using Weltetor.Wildcat.Shared.Dtos;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Customers;

public class CustomerGuestGroup : IDto
{
    /// <summary>
    /// Since the properties have no setters, System.Text.Json fills them through these constructor
    /// parameters, matched by name.
    /// </summary>
    [JsonConstructor]
    public CustomerGuestGroup(Guid id, Guid guestGroupId)
    {
        Id = id;
        GuestGroupId = guestGroupId;
    }

    public Guid Id { get; }
    public Guid GuestGroupId { get; }
}
