/*
 * A tenant user record stored in a MongoDB collection named by the attribute, at version 1.0. Its
 * only behavior is the constructor that System.Text.Json uses to rebuild it, which sets every
 * property from the argument of the same name.
 */
using Weltetor.Wildcat.Domain.Abstractions.Consts;
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.Domain.Abstractions.ValueObjects;
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.TenantUsers;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = MongoDbCollectionNames.TenantUser, Version = "1.0")]
public partial class TenantUser : IArchiveModel
{
    /// <summary>
    /// Here tenantId comes second, before created. JSON binding matches parameters to properties by
    /// name, so parameter order only matters for direct callers. No value is checked, including the
    /// nullable identity, integration, disabled and deleted arguments.
    /// </summary>
    [JsonConstructor]
public TenantUser(Guid id, Guid tenantId, DateTime created, DateTime modified, Guid? identityUserId, EmailAddress email, PersonalName name, string socialSecurityNumber, bool receiveBroadcastEmails, bool isSystemUser, Guid? integrationId, IntegrationTypes? integrationType, DateTime? disabled, DateTime? deleted, bool isTenantAdmin, IReadOnlyCollection<TenantUserAuthentication> authentications, IReadOnlyCollection<TenantUserOutlet> outlets, IReadOnlyCollection<TenantUserPermissionGroup> permissionGroups)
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
        // The authentications, outlets and permission group collections are assigned as passed, so
        // a null in the stored JSON stays null.
        Authentications = authentications;
        Outlets = outlets;
        PermissionGroups = permissionGroups;
    }
}
