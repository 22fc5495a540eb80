/*
 * Immutable DTO storing one authentication entry: its id, an AuthenticationTypes value and the
 * string that goes with it, all set by the JSON constructor.
 */
using Weltetor.Wildcat.Shared.Authentication.Enums;
using Weltetor.Wildcat.Shared.Dtos;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers
{
    [method: JsonConstructor]
    public class TenantUserAuthentication(Guid id, AuthenticationTypes authenticationType, string authentication) : IDto
    {
        public Guid Id { get;} = id;

        public AuthenticationTypes AuthenticationType { get;} = authenticationType;

        public string Authentication {get;} = authentication;
    }
}
