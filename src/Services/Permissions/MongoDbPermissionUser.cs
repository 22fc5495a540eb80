/*
 * Builds or rebuilds a read-only MongoDB view named "IdentityUserAdminCheck" over the IdentityUser
 * collection and defines the type its documents are read into. The view's pipeline drops deleted
 * or disabled identity users and joins each remaining one to admin records, to active tenant
 * users, to the active outlets of those tenants and to the permission groups named by those tenant
 * users. The static method first reads the stored migration data and returns early when the
 * recorded view version is already current. Otherwise it drops any existing view, creates it again
 * and writes the new version, run count, timing and run time back through the migration manager.
 * The aliased model types only supply field names through nameof, so renaming a model property
 * changes the field the pipeline reads.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Weltetor.Wildcat.MongoDb.Migrations;
using IdentityUser = Weltetor.Wildcat.MongoDb.Models.IdentityUsers.IdentityUser;
using IdentityUserDeleted = Weltetor.Wildcat.MongoDb.Models.IdentityUsers.IdentityUser;
using IdentityUserDisabled = Weltetor.Wildcat.MongoDb.Models.IdentityUsers.IdentityUser;
using MongoDbAdminUser = Weltetor.Wildcat.MongoDb.Models.AdminUsers.AdminUser;
using AdminUserDeleted = Weltetor.Wildcat.MongoDb.Models.AdminUsers.AdminUser;
using MongoDbTenantUser = Weltetor.Wildcat.MongoDb.Models.TenantUsers.TenantUser;
using TenantUserDeleted = Weltetor.Wildcat.MongoDb.Models.TenantUsers.TenantUser;
using TenantUserDisabled = Weltetor.Wildcat.MongoDb.Models.TenantUsers.TenantUser;
using TenantUserOutletDto = Weltetor.Wildcat.MongoDb.Models.TenantUsers.TenantUserOutlet;
using TenantUserPermissionGroupDto = Weltetor.Wildcat.MongoDb.Models.TenantUsers.TenantUserPermissionGroup;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Services.Permissions.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;
using MongoDB.Bson;
using System;
using System.Linq;
using System.Text.Json.Nodes;
using MongoDbOutlet = Weltetor.Wildcat.MongoDb.Models.Outlets.Outlet;
using MongoDB.Driver;

namespace Weltetor.Wildcat.MongoDb.Services.Permissions;

/// <summary>
/// The collection name here is the same string as the view name used below, so this type reads the
/// view documents rather than a stored collection.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "IdentityUserAdminCheck", Version = "1.0")]
public class MongoDbPermissionUser : PermissionUser
{
    /// <summary>
    /// The serializer uses this constructor to build objects from view documents, and every
    /// argument is passed straight to the base type. The pipeline's output field names
    /// (IdentityUserId, Authentications, Name, Email, IsAdmin, TenantUsers, Outlets,
    /// PermissionGroups) line up with these parameters.
    /// </summary>
    [JsonConstructor]
    public MongoDbPermissionUser(
        Guid identityUserId,
        IReadOnlyCollection<PermissionUserAuthentication> authentications,
        PersonalName name,
        string email,
        bool isAdmin,
        IReadOnlyCollection<PermissionTenantUser> tenantUsers,
        IReadOnlyCollection<PermissionOutlet> outlets,
        IReadOnlyCollection<PermissionGroup> permissionGroups) : base(identityUserId, authentications, name, email,
        isAdmin,
        tenantUsers, outlets, permissionGroups)
    {
    }

    /// <summary>
    /// Creates a MongoDB view combining identity users with their admin, tenant user, outlet and permission group data
    /// </summary>
    public static async Task CreateViewIfNotExists(MongoDbMigrationManager mongoDbMigrationManager,
        CancellationToken cancellationToken)
    {
        // Started before the existence check so that the Elapsed value recorded at the end covers
        // the check, the drop and the creation.
        var stopwatch = Stopwatch.StartNew();

        // The same string serves as the view name, as the filter for finding an existing view, and
        // as the key under which the migration data is fetched and saved.
        const string viewName = "IdentityUserAdminCheck";

        var mongoDatabase = mongoDbMigrationManager.Database;

        // Raising this value forces the view to be rebuilt on the next run wherever the stored
        // version is lower.
        var expectedVersion = new Version("1.2");

        // Listing collections filtered by name finds the view whether or not it is current, so
        // that an outdated one can be dropped before it is recreated.
        var viewCursor = await mongoDatabase.ListCollectionsAsync(new ListCollectionsOptions
        {
            Filter = Builders<BsonDocument>.Filter.Eq("name", viewName)
        }, cancellationToken);

        // Null here means no collection or view with this name exists yet, so the drop step is
        // skipped.
        var currentView = await viewCursor?.FirstOrDefaultAsync(cancellationToken)!;

        // The returned record carries a JSON object in Data, where the last built view version is
        // stored as a string under "Version".
        var migrationData = await mongoDbMigrationManager.GetMigrationDataAsync(viewName, cancellationToken);

        // Version.TryParse compares the parts as numbers, not as text. For example, a stored
        // "1.10" parses to major 1, minor 10, which is at least 1.2, so the method returns. A
        // stored "1.2" is equal and also returns. A missing, non-string or unparsable value falls
        // through to a rebuild.
        if (migrationData != null &&
            migrationData.Data.TryGetPropertyValue("Version",
                out var versionString) &&
            Version.TryParse((string)versionString!, out var version) && version >= expectedVersion)
        {
            // Returning here leaves both the view and the migration record untouched, so repeated
            // startups do no work once the current version is in place.
            return;
        }


        // The view has to be dropped first because creating a view under a name that is already in
        // use fails.
        if (currentView != null)
        {
            // The existing view is outdated so drop it before recreating it
            await mongoDatabase.DropCollectionAsync(viewName, cancellationToken);
        }

        var pipeline = new[]
        {
            new BsonDocument("$match",
                new BsonDocument // exclude deleted and disabled identity users
                {
                    { nameof(IdentityUserDeleted.Deleted), BsonNull.Value },
                    { nameof(IdentityUserDisabled.Disabled), BsonNull.Value }
                }),
            new BsonDocument("$project", new BsonDocument
            {
                { nameof(PermissionUser.IdentityUserId), "$Id" },
                { nameof(PermissionUser.Authentications), 1 },
                { nameof(PermissionUser.Name), 1 },
                { nameof(PermissionUser.Email), $"${nameof(IdentityUser.Email)}.Email" },
            }),
            new BsonDocument("$lookup", new BsonDocument
            {
                { "from", "AdminUser" },
                { "localField", nameof(PermissionUser.IdentityUserId) },
                { "foreignField", nameof(MongoDbAdminUser.IdentityUserId) },
                {
                    "as", "Admins"
                }
            }),
            new BsonDocument("$project", new BsonDocument
            {
                { "_id", 0 },
                { nameof(PermissionUser.IdentityUserId), 1 },
                { nameof(PermissionUser.Authentications), 1 },
                { nameof(PermissionUser.Name), 1 },
                { nameof(PermissionUser.Email), 1 },
                // Determine if the user is an admin
                {
                    nameof(PermissionUser.IsAdmin), new BsonDocument
                    {
                        {
                            "$anyElementTrue", new BsonDocument
                            {
                                {
                                    "$map", new BsonDocument
                                    {
                                        { "input", "$Admins" },
                                        { "as", "admin" },
                                        {
                                            "in", new BsonDocument
                                            {
                                                {
                                                    "$eq", new BsonArray
                                                    {
                                                        $"$$admin.{nameof(AdminUserDeleted.Deleted)}", BsonNull.Value
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                },
            }),
            new BsonDocument("$lookup", new BsonDocument
            {
                { "from", "TenantUser" },
                { "localField", nameof(PermissionUser.IdentityUserId) },
                { "foreignField", nameof(MongoDbTenantUser.IdentityUserId) },
                {
                    "as", "TenantUsers"
                },
                {
                    "pipeline", new BsonArray
                    {
                        new BsonDocument("$match", new BsonDocument
                        {
                            {
                                "$expr", new BsonDocument
                                {
                                    {
                                        "$and", new BsonArray
                                        {
                                            new BsonDocument("$eq", new BsonArray
                                            {
                                                $"${nameof(TenantUserDeleted.Deleted)}", BsonNull.Value
                                            }),
                                            new BsonDocument("$eq", new BsonArray
                                            {
                                                $"${nameof(TenantUserDisabled.Disabled)}", BsonNull.Value
                                            })
                                        }
                                    }
                                }
                            }

                        }),
                        new BsonDocument("$project", new BsonDocument
                        {
                            { "_id", 0 },
                            { nameof(MongoDbTenantUser.Id), 1 },
                            { nameof(MongoDbTenantUser.TenantId), 1 },
                            { nameof(PermissionUser.Authentications), 1 },
                            { nameof(MongoDbTenantUser.IntegrationId), 1 },
                            { nameof(MongoDbTenantUser.IntegrationType), 1 },
                            {
                                "OutletIds", new BsonDocument
                                {

                                    {
                                        "$filter", new BsonDocument
                                        {
                                            {
                                                "input", new BsonDocument
                                                {
                                                    {
                                                        "$map", new BsonDocument
                                                        {
                                                            {
                                                                "input", $"${nameof(MongoDbTenantUser.Outlets)}"
                                                            },
                                                            { "as", "outlet" },
                                                            { "in", $"$$outlet.{nameof(TenantUserOutletDto.OutletId)}" }
                                                        }
                                                    }
                                                }

                                            },
                                            { "as", "outletId" },
                                            {
                                                "cond", new BsonDocument
                                                {
                                                    {
                                                        "$ne", new BsonArray
                    
                                                        {
                                                            "$$outletId", BsonNull.Value
                                                        }
                                                    }
                                                }
                                            }
                    
                                        }
                    
                                    }
                                }
                            },
                            { "IsTenantAdmin", 1 },
                            {
                                // convert to format for PermissionGroups
                                nameof(MongoDbTenantUser.PermissionGroups), new BsonDocument
                                {
                                    {
                                        "$map",
                                        new BsonDocument
                                        {
                                            { "input", $"${nameof(MongoDbTenantUser.PermissionGroups)}" },
                                            {
                                                "as", "pg"
                                            },
                                            {
                                                "in", new BsonDocument
                                                {
                                                    { nameof(PermissionGroup.Id), $"$$pg.{nameof(TenantUserPermissionGroupDto.PermissionGroupId)}" },
                                                    {
                                                        nameof(PermissionGroup.OutletId),
                                                        $"$$pg.{nameof(TenantUserPermissionGroupDto.OutletId)}"
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        })
                    }
                }
            }),
            new BsonDocument("$lookup", new BsonDocument
            {
                { "from", "Outlet" },
                { "localField", $"TenantUsers.{nameof(MongoDbTenantUser.TenantId)}" },
                { "foreignField", nameof(MongoDbOutlet.TenantId) },
                {
                    "as", "Outlets"
                },
                {
                    "pipeline", new BsonArray
                    {
                        new BsonDocument("$match", new BsonDocument
                        {
                            {
                                "$expr", new BsonDocument
                                {
                                    {
                                        "$and", new BsonArray
                                        {
                                            new BsonDocument("$eq", new BsonArray
                                            {
                                                $"${nameof(MongoDbOutlet.Deleted)}", BsonNull.Value
                                            }),
                                            new BsonDocument("$eq", new BsonArray
                                            {
                                                $"${nameof(MongoDbOutlet.Disabled)}", BsonNull.Value
                                            })
                                        }
                                    }
                                }
                            }

                        }),
                        new BsonDocument("$project", new BsonDocument
                        {
                            { "_id", 0 },
                            { nameof(PermissionOutlet.Id), 1 },
                            { nameof(PermissionOutlet.TenantId), 1 },
                        })
                    }
                }
            }),
            new BsonDocument("$addFields", new BsonDocument
            {
                {
                    // collate the unique permission group IDs possessed by the user
                    $"{nameof(PermissionUser.PermissionGroups)}", new BsonDocument
                    {
                        {
                            "$reduce", new BsonDocument
                            {
                                { "input", "$TenantUsers" },
                                { "initialValue", new BsonArray { } },
                                {
                                    "in", new BsonDocument
                                    {
                                        {
                                            "$setUnion", new BsonArray
                                            {
                                                "$$value",
                                                $"$$this.PermissionGroups.{nameof(PermissionGroup.Id)}"
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }),
            new BsonDocument("$lookup", new BsonDocument
            {
                { "from", "PermissionGroup" },
                {
                    // the aggregated permission group IDs possessed by the user
                    "localField", $"{nameof(PermissionUser.PermissionGroups)}"
                },
                {
                    // the corresponding permission group IDs from the permission groups collection
                    "foreignField", $"{nameof(PermissionGroup.Id)}"
                },
                {
                    // the joined permission group objects possessed by the user
                    "as", $"{nameof(PermissionUser.PermissionGroups)}"
                },
                {
                    "pipeline", new BsonArray
                    {
                        new BsonDocument("$project", new BsonDocument
                        {
                            { "_id", 0 },
                            { nameof(PermissionGroup.Id), 1 },
                            { nameof(PermissionGroup.Name), 1 },
                            { nameof(PermissionGroup.Permissions), 1 },
                            { nameof(PermissionGroup.Type), 1 },
                            { nameof(PermissionGroup.TenantId), 1 },
                        })
                    }
                }
            })
        };

        // The source is nameof(IdentityUser), the IdentityUser collection. A view stores no data,
        // so the pipeline runs again on every read and always reflects the current state of the
        // joined collections.
        await mongoDatabase.CreateViewAsync<BsonDocument, BsonDocument>(viewName, nameof(IdentityUser), pipeline,
            new CreateViewOptions<BsonDocument>(), cancellationToken);

        // Elapsed is measured from the start of the method, so it includes the time spent listing,
        // dropping and creating.
        migrationData!.Elapsed = stopwatch.Elapsed;
        // TimesRan counts only actual rebuilds, because the early return above skips this update.
        migrationData.TimesRan++;
        migrationData.LastRunTime = DateTime.UtcNow;
        // The old entry is removed before adding, because JsonObject.Add throws when the key is
        // already present. The version is written as a string so the TryParse check above can read
        // it back on the next run.
        migrationData.Data.Remove("Version");
        migrationData.Data.Add("Version", expectedVersion.ToString());

        // The new version is saved only after CreateViewAsync has completed. If creation throws,
        // the stored version stays old and the next run retries the drop and rebuild.
        await mongoDbMigrationManager.UpdateMigrationAsync(migrationData, cancellationToken);
    }
}
