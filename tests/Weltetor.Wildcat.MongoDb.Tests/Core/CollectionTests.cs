/*
 * Exercises the generic collection and the connection against the shared Mongo fixture, using
 * ApiToken documents. Each test runs its work through InScopeAsync. That helper opens a lifetime
 * scope, resolves the collection and connection from it, and saves on the connection before
 * disposing the scope unless told not to. A fresh tenant id per test keeps each test's documents
 * apart in the shared database, so every count and list filters on it. The tests show three
 * things: writes persist only once saved, write methods return counts from the server, and raw
 * JSON access reads the same documents.
 */
using System.Text.Json.Nodes;
using Autofac;
using MongoDB.Driver;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.ApiTokens;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.Core;

[Collection("mongo")]
public class CollectionTests(MongoFixture fixture)
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own tenant id and its
    /// filters see only its own tokens.
    /// </summary>
    private readonly Guid _tenantId = Guid.NewGuid();

    /// <summary>
    /// Each token gets fresh ids and the given name. The other constructor arguments are fixed.
    /// </summary>
    private ApiToken Token(string name) => new(Guid.NewGuid(), _tenantId, null, DateTime.UtcNow, DateTime.UtcNow, null, name, Guid.NewGuid(), false);

    /// <summary>
    /// Passing save: false lets a test check what survives when a scope is disposed without a final
    /// save.
    /// </summary>
    private async Task<T> InScopeAsync<T>(Func<IMongoDBCollection<ApiToken>, IMongoDBConnection, Task<T>> work, bool save = true)
    {
        using var scope = fixture.Container.BeginLifetimeScope();
        var connection = scope.Resolve<IMongoDBConnection>();
        var result = await work(scope.Resolve<IMongoDBCollection<ApiToken>>(), connection);
        // The result is computed inside the scope before the save. The scope is disposed on return
        // either way.
        if (save)
            await connection.SaveChangesAsync(default);
        return result;
    }

    [Fact]
    public async Task InsertsAndQueriesByIdWithPagingAndCount()
    {
        var tokens = new[] { Token("a"), Token("b"), Token("c") };
        await InScopeAsync(async (collection, _) =>
        {
            await collection.InsertAsync(tokens[0], default);
            // The IEnumerable overload inserts the remaining two tokens in one call.
            await collection.InsertAsync(tokens.Skip(1), default);
            return 0;
        });

        // Reading in a second scope proves the inserts were saved, not just visible inside their
        // own scope.
        var (found, page, count) = await InScopeAsync(async (collection, _) => (
            await collection.FirstOrDefaultAsync(i => i.Id == tokens[1].Id, default),
            await collection.ToListAsync(i => i.TenantId == _tenantId, 1, 1, default),
            await collection.CountAsync(i => i.TenantId == _tenantId, default)));

        Assert.Equal("b", found!.Name);
        Assert.Equal(tokens[1].AccessToken, found.AccessToken);
        Assert.Equal("b", Assert.Single(page).Name);
        Assert.Equal(3, count);
        // The stored archive metadata carries the type name ApiToken and model version 1.0.
        Assert.Equal(("ApiToken", new Version(1, 0)), (found.ArchiveMetadata!.TypeName, found.ArchiveMetadata.Version));
        // The stored time matches the in-memory token's to within a millisecond, the precision a
        // BSON date keeps.
        Assert.Equal(tokens[1].ArchiveMetadata!.Modified, found.ArchiveMetadata.Modified, TimeSpan.FromMilliseconds(1));
    }

    [Fact]
    public async Task UpdateSynchronizeAndDeleteReturnTheServersCounts()
    {
        var (a, b, c) = (Token("a"), Token("b"), Token("c"));
        var counts = await InScopeAsync(async (collection, _) =>
        {
            await collection.InsertAsync(a, default);
            return new[]
            {
                await collection.UpdateAsync(a, default),
                await collection.UpdateAsync(b, default),
                await collection.SynchronizeAsync(b, default),
                await collection.SynchronizeAsync(new[] { a, b, c }, default),
                await collection.UpdateAsync(new[] { a, c }, default),
                await collection.CountAsync(i => i.TenantId == _tenantId, default),
                await collection.DeleteAsync(i => i.TenantId == _tenantId && i.Name != "c", default),
                await collection.CountAsync(i => i.TenantId == _tenantId, default),
            };
        });

        // Traced: updating a, which exists, gives 1; updating b, not yet stored, gives 0;
        // synchronizing b gives 1, so it inserts b; synchronizing a, b and c gives 3; updating a
        // and c gives 2; the count is 3; deleting all but c gives 2; the count is then 1.
        Assert.Equal(new long[] { 1, 0, 1, 3, 2, 3, 2, 1 }, counts);
    }

    [Fact]
    public async Task SetsMetadataTagsAndPropertiesAndRemovesProperties()
    {
        var token = Token("a");
        var counts = await InScopeAsync(async (collection, _) =>
        {
            // Two tokens share the tenant, so the tenant-wide tag below touches both.
            await collection.InsertAsync(new[] { token, Token("b") }, default);
            return new[]
            {
                await collection.SetMetadataTagAsync(i => i.TenantId == _tenantId, "source", "test", default),
                await collection.UpdateMetadataAsync(i => i.Id == token.Id, "Note", JsonValue.Create("x"), default),
                await collection.SetPropertyAsync(i => i.Id == token.Id, i => i.Name, "renamed", default),
                await collection.SetPropertyAsync(i => i.Id == token.Id, nameof(ApiToken.IsDisabled), true, default),
                await collection.SetPropertyAsync(i => i.Id == token.Id, "Legacy", "old", default),
                await collection.RemovePropertyAsync(i => i.Id == token.Id, "Legacy", default),
                await collection.RemovePropertyAsync(i => i.Id == token.Id, "Legacy", default),
            };
        });
        var stored = await InScopeAsync((collection, _) => collection.FirstOrDefaultAsync(i => i.Id == token.Id, default));

        // The tag reaches both tokens and each Id-filtered write reaches one. The second removal
        // of Legacy finds no such field and returns 0.
        Assert.Equal(new long[] { 2, 1, 1, 1, 1, 1, 0 }, counts);
        Assert.Equal("test", stored!.ArchiveMetadata!.Tags["source"]);
        Assert.Equal("x", stored.ArchiveMetadata.Data["Note"]!.GetValue<string>());
        Assert.Equal(("renamed", true), (stored.Name, stored.IsDisabled));
    }

    [Fact]
    public async Task WorkNotSavedIsGoneAfterDispose()
    {
        var (saved, unsaved) = (Token("saved"), Token("unsaved"));
        await InScopeAsync(async (collection, connection) =>
        {
            await collection.InsertAsync(saved, default);
            // This save commits "saved". "unsaved" is inserted after it and dropped when the scope
            // is disposed without another save.
            await connection.SaveChangesAsync(default);
            await collection.InsertAsync(unsaved, default);
            return await collection.CountAsync(i => i.TenantId == _tenantId, default);
        }, save: false);

        // Read from a new scope, only "saved" remains for the tenant.
        Assert.Equal(new[] { "saved" }, (await InScopeAsync((collection, _) => collection.ToListAsync(i => i.TenantId == _tenantId, null, null, default))).Select(i => i.Name));
    }

    [Fact]
    public async Task AfterAFailedCommitWorkNotSavedIsStillGoneAfterDispose()
    {
        var (refused, unsaved) = (Token("refused"), Token("unsaved"));
        await InScopeAsync(async (collection, connection) =>
        {
            await collection.InsertAsync(refused, default);
            // The server refuses removing Name from the stored token.
            await Assert.ThrowsAnyAsync<MongoException>(() => collection.RemovePropertyAsync(i => i.Id == refused.Id, nameof(ApiToken.Name), default));
            // After the refused write, the save throws as well.
            await Assert.ThrowsAnyAsync<MongoException>(() => connection.SaveChangesAsync(default));
            await collection.InsertAsync(unsaved, default);
            return 0;
        }, save: false);

        // The count is 0: neither the insert before the failure nor the one after it was kept.
        Assert.Equal(0, await InScopeAsync((collection, _) => collection.CountAsync(i => i.TenantId == _tenantId, default)));
    }

    [Fact]
    public async Task JsonAccessFiltersDocumentsAndReturnsJson()
    {
        var token = Token("json");
        await InScopeAsync(async (collection, _) =>
        {
            await collection.InsertAsync(new[] { token, Token("other") }, default);
            return 0;
        });

        using var scope = fixture.Container.BeginLifetimeScope();
        // GetJsonAsync addresses the collection by its name and returns documents as JSON nodes.
        var json = await scope.Resolve<IMongoDBConnection>().GetJsonAsync("ApiToken", default);
        var tenant = _tenantId;
        // Filters index the document by field name and cast the node to the type being compared.
        var found = await json.FirstOrDefaultAsync(i => (string)i["Name"] == "json", default);
        var all = await json.ToListAsync(i => (Guid)i["TenantId"] == tenant, null, null, default);

        Assert.Equal("json", found!["Name"]!.GetValue<string>());
        Assert.Equal(token.Id, found["Id"]!.GetValue<Guid>());
        Assert.Equal("ApiToken", found["ArchiveMetadata"]!["TypeName"]!.GetValue<string>());
        // Both of the tenant's tokens are returned, with no paging applied.
        Assert.Equal(2, all.Count);
        Assert.Equal(1, await json.CountAsync(i => (Guid)i["TenantId"] == tenant && (string)i["Name"] == "other", default));
    }
}
