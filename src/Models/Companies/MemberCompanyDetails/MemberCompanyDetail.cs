/*
 * Describes one company member joined with their company, tenant and identity user, read from a
 * MongoDB view rather than a stored collection. CreateViewIfNotExists takes the view name and
 * version for this type and returns early when the recorded migration version is already at least
 * that high. Otherwise it ensures an index on Company, drops any existing object with the view's
 * name, and recreates the view from an aggregation pipeline over Company. It then records timing,
 * run count and the new version through the migration manager.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

using Weltetor.Wildcat.MongoDb.Migrations;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Extensions;
using Weltetor.Wildcat.Shared.ValueObjects;

using MongoDB.Bson;
using MongoDB.Driver;

namespace Weltetor.Wildcat.MongoDb.Models.Companies.MemberCompanyDetails;

/// <summary>
/// CollectionName here names the view; raising Version makes the next CreateViewIfNotExists call
/// rebuild it.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDB, CollectionName = "MemberCompanyDetail", Version = "1.1")]
public class MemberCompanyDetail : IDto
{
    [JsonConstructor]
    public MemberCompanyDetail(
        Guid id,
        PersonalName name,
        string email,
        string phoneNumber,
        string department,
        Guid? identityUserId,
        Guid? customerId,
        bool emailVerified,
        bool isDeleted,
        MemberCompany company)
    {
        Id = id;
        Name = name;
        Email = email;
        PhoneNumber = phoneNumber;
        Department = department;
        IdentityUserId = identityUserId;
        CustomerId = customerId;
        EmailVerified = emailVerified;
        IsDeleted = isDeleted;
        Company = company;
    }

    /// <summary>
    /// Leaves every property at its default; the suppression stops the unused-member warning.
    /// </summary>
    [SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "Json Serialization")]
    private MemberCompanyDetail()
    {
    }

    public Guid Id { get; }
    public PersonalName Name { get; }
    public string Email { get; }
    public string PhoneNumber { get; }
    public string Department { get; }
    public Guid? IdentityUserId { get; }
    public Guid? CustomerId { get; }
    public bool EmailVerified { get; }
    public bool IsDeleted { get; }

    public MemberCompany Company { get; }

    public static async Task CreateViewIfNotExists(
        MongoDbMigrationManager mongoDbMigrationManager,
        CancellationToken cancellationToken)
    {
        // Started before any database call, so the Elapsed value recorded at the end covers index
        // creation and the view rebuild.
        var stopwatch = Stopwatch.StartNew();
        var database = mongoDbMigrationManager.Database;
        var databaseCollectionName = typeof(MemberCompanyDetail).GetDatabaseCollectionName(DatabaseType.MongoDB);
        var newVersion = typeof(MemberCompanyDetail).GetDatabaseVersion(DatabaseType.MongoDB);

        var filterBuilder = new FilterDefinitionBuilder<BsonDocument>();
        // Finds any existing collection or view with the target name; the result later decides
        // whether a drop is needed.
        var cursor = await database.ListCollectionsAsync(
            new ListCollectionsOptions
            {
                Filter = filterBuilder.Eq(field: "name", databaseCollectionName)
            },
            cancellationToken);

        var existingCollectionDocument = await cursor?.FirstOrDefaultAsync(cancellationToken)!;

        var migrationData = await mongoDbMigrationManager.GetMigrationDataAsync(databaseCollectionName, cancellationToken);
        // For example, a recorded "1.1" against version 1.1 returns early. A recorded "1.0", or a
        // missing or unparsable value, falls through and rebuilds. Version compares numerically,
        // so 1.10 is newer than 1.9.
        if (migrationData is not null &&
            migrationData.Data.TryGetPropertyValue("Version", out var value) &&
            Version.TryParse((string?)value, out var currentVersion) &&
            currentVersion >= newVersion)
        {
            return;
        }

        var indexData = new[]
        {
            new MongoDbIndexData(
                field: "Deleted",
                name: "Deleted"),
        };

        // The index goes on Company, not the view, because the view's first stage filters Company
        // documents on Deleted.
        await mongoDbMigrationManager.EnsureIndicesAsync(
            typeof(Company).GetDatabaseCollectionName(DatabaseType.MongoDB),
            indexData,
            cancellationToken);

        // Creating a view under an existing name fails, so the old one is dropped first; until the
        // create succeeds, no view exists.
        if (existingCollectionDocument is not null)
        {
            await database.DropCollectionAsync(databaseCollectionName, cancellationToken);
        }

        // Keeps Company documents whose Deleted is null or missing and joins Tenant on TenantId,
        // keeping companies with no tenant but leaving TenantName absent. Unwinding Members
        // without preserving means a company with no members yields no rows, and one with three
        // members yields three. Each member then joins its IdentityUser, and the row is kept even
        // when no user matches, leaving EmailVerified missing. The projection lifts member fields
        // to the top and nests company fields under Company. InvoiceAddress is the Address of the
        // first entry in Addresses whose AddressType equals Active, and it is absent when no entry
        // is active.
        var pipeline = new BsonDocument[]
        {
            new(
                name: "$match",
                new BsonDocument(
                    name: "Deleted",
                    value: BsonNull.Value)),
            new(
                name: "$lookup",
                new BsonDocument
                {
                    ["from"] = "Tenant",
                    ["localField"] = "TenantId",
                    ["foreignField"] = "Id",
                    ["as"] = "Tenant",
                }),
            new(
                name: "$unwind",
                new BsonDocument
                {
                    ["path"] = "$Tenant",
                    ["preserveNullAndEmptyArrays"] = true,
                }),
            new(
                name: "$unwind",
                new BsonDocument
                {
                    ["path"] = "$Members",
                    ["preserveNullAndEmptyArrays"] = false,
                }),
            new(
                name: "$lookup",
                new BsonDocument
                {
                    ["from"] = "IdentityUser",
                    ["localField"] = "Members.IdentityUserId",
                    ["foreignField"] = "Id",
                    ["as"] = "IdentityUser",
                }),
            new(
                name: "$unwind",
                new BsonDocument
                {
                    ["path"] = "$IdentityUser",
                    ["preserveNullAndEmptyArrays"] = true,
                }),
            new(
                name: "$project",
                new BsonDocument()
                {
                    ["Id"] = "$Members.Id",
                    ["Name"] = "$Members.Name",
                    ["Email"] = "$Members.Email",
                    ["PhoneNumber"] = "$Members.PhoneNumber",
                    ["Department"] = "$Members.Department",
                    ["IdentityUserId"] = "$Members.IdentityUserId",
                    ["CustomerId"] = "$Members.CustomerId",
                    ["IsDeleted"] = "$Members.IsDeleted",
                    ["EmailVerified"] = "$IdentityUser.EmailVerified",
                    ["Company"] = new BsonDocument
                    {
                        ["Id"] = "$Id",
                        ["TenantId"] = "$TenantId",
                        ["TenantName"] = "$Tenant.Name",
                        ["Name"] = "$Name",
                        ["BusinessNumber"] = "$BusinessNumber",
                        ["InvoiceEmail"] = "$InvoiceEmail",
                        ["InvoiceAddress"] = new BsonDocument(
                            name: "$let",
                            new BsonDocument
                            {
                                [name: "vars"] = new BsonDocument(
                                    name: "firstActive",
                                    new BsonDocument(
                                        name: "$first",
                                        new BsonDocument(
                                            name: "$filter",
                                            new BsonDocument
                                            {
                                                ["input"] = "$Addresses",
                                                ["as"] = "address",
                                                ["cond"] = new BsonDocument(
                                                    name: "$eq",
                                                    new BsonArray
                                                    {
                                                        "$$address.AddressType",
                                                        (int)AddressTypes.Active
                                                    })
                                            }))),
                                ["in"] = "$$firstActive.Address"
                            }),
                        ["OriginatingOutletId"] = "$OriginatingOutletId",
                        ["DefaultInvoiceReferenceNote"] = "$DefaultInvoiceReferenceNote",
                        ["Status"] = "$Status",
                    },
                }),
        };

        // MongoDB runs the pipeline against Company on each query, so the view stores no data of
        // its own.
        await database.CreateViewAsync<BsonDocument, BsonDocument>(
            viewName: databaseCollectionName,
            viewOn: typeof(Company).GetDatabaseCollectionName(DatabaseType.MongoDB),
            pipeline,
            new CreateViewOptions<BsonDocument>(),
            cancellationToken);

        // Reached only after the create succeeds, so an earlier exception leaves the recorded
        // version unchanged and the next call retries.
        migrationData!.Elapsed = stopwatch.Elapsed;
        migrationData.TimesRan++;
        migrationData.LastRunTime = DateTime.UtcNow;
        // Removing the Version key first keeps Add from meeting an existing key.
        migrationData.Data.Remove("Version");
        migrationData.Data.Add("Version", newVersion.ToString());

        // Persists the record so the version check above returns early on later runs.
        await mongoDbMigrationManager.UpdateMigrationAsync(migrationData, cancellationToken);
    }
}
