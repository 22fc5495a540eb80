/*
 * Checks Fee's account lookups against one shared sample of outlet settings. G turns a small
 * integer into a Guid, so outlets and accounts can be written as plain numbers in the test data.
 */
using Weltetor.Wildcat.MongoDb.Models.Fees;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.Models;

public class FeeTests
{
    /// <summary>
    /// The integer fills the first field and the rest is zero, so equal numbers always give equal
    /// Guids.
    /// </summary>
    private static Guid G(int n) => new(n, 0, 0, new byte[8]);

    private static FeeOutletSettings Setting(int outlet, int? account) =>
        new(Guid.NewGuid(), G(outlet), account is null ? null : G(account.Value), default!, "", "", "", "", "");

    private static Fee CreateFee(params FeeOutletSettings[]? settings) =>
        new(Guid.NewGuid(), DateTime.UtcNow, DateTime.UtcNow, Guid.NewGuid(), "Fee", default!, default!, null, [], settings!);

    // Outlet 1: accounts 11, none, 12; outlet 2: none, 13, 11.
    private static readonly Fee Sample = CreateFee(
        Setting(1, 11), Setting(1, null), Setting(1, 12), Setting(2, null), Setting(2, 13), Setting(2, 11));

    [Theory]
    [InlineData(1, 11)]   // first entry wins over a later one for the same outlet
    [InlineData(2, null)] // first entry has no account: no fallback to the next
    [InlineData(3, null)] // no entry for the outlet
    public void GetAccountId_returns_the_first_matching_entrys_account(int outlet, int? expected) =>
        Assert.Equal(expected is null ? null : G(expected.Value), Sample.GetAccountId(G(outlet)));

    [Fact]
    public void GetAccountIds_returns_every_distinct_account() =>
        Assert.Equal(new[] { G(11), G(12), G(13) }, Sample.GetAccountIds().Order());

    [Theory]
    [InlineData(1, new[] { 11, 12 })]
    [InlineData(2, new[] { 11, 13 })]
    [InlineData(3, new int[0])]
    public void GetAccountIds_by_outlet_collects_every_matching_entry(int outlet, int[] expected) =>
        Assert.Equal(expected.Select(G), Sample.GetAccountIds(G(outlet)).Order());

    [Fact]
    public void Null_outlet_settings_give_no_account()
    {
        // Passing null explicitly to a params parameter passes a null array, not an array holding
        // null.
        var fee = CreateFee(null);
        Assert.Null(fee.GetAccountId(G(1)));
        Assert.Empty(fee.GetAccountIds());
        Assert.Empty(fee.GetAccountIds(G(1)));
    }
}
