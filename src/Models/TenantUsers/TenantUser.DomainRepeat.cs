/*
 * Defines the MongoDB model for a tenant user, stored in the TenantUser collection at version 1.0.
 * System.Text.Json builds it through the constructor, which copies identity, contact, integration,
 * status and membership values onto properties without validating them.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "TenantUser", Version = "1.0")]
public partial class TenantUser : IArchiveModel
{
    [JsonConstructor]
    public TenantUser(
        Guid id,
        Guid tenantId,
        DateTime created,
        DateTime modified,
        Guid? identityUserId,
        EmailAddress? email,
        PersonalName? name,
        string socialSecurityNumber,
        bool receiveBroadcastEmails,
        bool isSystemUser,
        Guid? integrationId,
        IntegrationTypes? integrationType,
        DateTime? disabled,
        DateTime? deleted,
        bool isTenantAdmin,
        IReadOnlyCollection<TenantUserAuthentication>? authentications,
        IReadOnlyCollection<TenantUserOutlet>? outlets,
        IReadOnlyCollection<TenantUserPermissionGroup>? permissionGroups)
    {
        this.Id = id;
        this.TenantId = tenantId;
        this.Created = created;
        this.Modified = modified;
        // IdentityUserId, Email and Name are all nullable and stored as given. A user may exist
        // without any of them set.
        this.IdentityUserId = identityUserId;
        this.Email = email;
        this.Name = name;
        this.SocialSecurityNumber = socialSecurityNumber;
        this.ReceiveBroadcastEmails = receiveBroadcastEmails;
        this.IsSystemUser = isSystemUser;
        // IntegrationId and IntegrationType are set independently. One can be null while the other
        // has a value.
        this.IntegrationId = integrationId;
        this.IntegrationType = integrationType;
        this.Disabled = disabled;
        this.Deleted = deleted;
        this.IsTenantAdmin = isTenantAdmin;
        // All three membership collections are nullable, so code that reads them must handle null
        // as well as empty.
        this.Authentications = authentications;
        this.Outlets = outlets;
        this.PermissionGroups = permissionGroups;
    }
}
