/*
 * TenantUser archive model for the TenantUser collection, version 1.2. Its JSON constructor
 * assigns each argument, including the authentication, outlet, permission group and product
 * favourite collections, to the property of the same name, with no checks in the constructor.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "TenantUser", Version = "1.2")]
public partial class TenantUser : IArchiveModel
{
    /// <summary>
    /// System.Text.Json matches these parameters to properties by name, ignoring case, so each
    /// renamed or added get-only property needs a matching parameter here and an assignment below.
    /// </summary>
    [JsonConstructor]
    public TenantUser(Guid id, Guid tenantId, DateTime created, DateTime modified, Guid? identityUserId, 
        EmailAddress email, PersonalName name, string socialSecurityNumber, bool receiveBroadcastEmails, 
        bool isSystemUser, Guid? integrationId, IntegrationTypes? integrationType, DateTime? disabled, 
        DateTime? deleted, bool isTenantAdmin, IReadOnlyCollection<TenantUserAuthentication> authentications, 
        IReadOnlyCollection<TenantUserOutlet> outlets, IReadOnlyCollection<TenantUserPermissionGroup> permissionGroups, 
        IReadOnlyCollection<TenantUserProductFavourite> productFavourites)
    {
        Id = id;
        TenantId = tenantId;
        Created = created;
        Modified = modified;
        IdentityUserId = identityUserId;
        Email = email;
        Name = name;
        SocialSecurityNumber = socialSecurityNumber;
        ReceiveBroadcastEmails = receiveBroadcastEmails;
        IsSystemUser = isSystemUser;
        IntegrationId = integrationId;
        IntegrationType = integrationType;
        Disabled = disabled;
        Deleted = deleted;
        IsTenantAdmin = isTenantAdmin;
        Authentications = authentications;
        Outlets = outlets;
        PermissionGroups = permissionGroups;
        ProductFavourites = productFavourites;
    }
}
