/*
 * Checks the analytics service against the same fixture, built afresh in each test's own database:
 * PostsWithVisits makes four posts in one category, one a draft, and reads two of them.
 */
using System.Globalization;
using SeldeLia.DevKit.Blogging.Domain.Posts;

namespace SeldeLia.DevKit.Blogging.Tests;

public class AnalyticsTests : BloggingModule
{
    /// <summary>
    /// Three reads in all, "other" once and "popular" twice, from two addresses; "Unread" and the
    /// draft get none.
    /// </summary>
    private async Task<(string Popular, string Other)> PostsWithVisits()
    {
        var categoryId = await CreateCategory("News");
        var popular = await CreatePost("Popular", categoryId);
        var other = await CreatePost("Other", categoryId);
        await CreatePost("Draft", categoryId, PostStatus.Draft);
        await CreatePost("Unread", categoryId);
        await Posts.GetPostByUrlSlug("other", "198.51.100.1");
        await Posts.GetPostByUrlSlug("popular", "198.51.100.1");
        await Posts.GetPostByUrlSlug("popular", "198.51.100.2");
        return (popular, other);
    }

    [Fact]
    public async Task GetOverviewAnalytics_counts_visits_published_posts_and_unique_addresses()
    {
        await PostsWithVisits();

        var overview = (await Analytics.GetOverviewAnalytics()).Value!;

        // 3 visits; 3 published posts, as the draft is not counted; 2 distinct addresses among the
        // three reads.
        Assert.Equal((3L, 3L, 2L), (overview.TotalViewsCount, overview.TotalPostsCount, overview.UniqueViewersCount));
    }

    [Fact]
    public async Task GetAnalyticsByDay_gives_one_entry_per_day_with_zero_where_no_visit()
    {
        await PostsWithVisits();
        var today = DateTime.UtcNow.Date;

        var days = (await Analytics.GetAnalyticsByDay(today.AddDays(-2), DateTime.UtcNow)).Value!;

        // The label leaves out the year unless the first day falls in an earlier year than today,
        // as on the first two days of January.
        var expected = new[] { (today.AddDays(-2), 0L), (today.AddDays(-1), 0L), (today, 3L) }
            .Select(d => (d.Item1.ToString(today.Year == today.AddDays(-2).Year ? "MMM d" : "MMM d, yyyy", CultureInfo.InvariantCulture), d.Item2));
        Assert.Equal(expected, days.Select(d => (d.Date, d.ViewsCount)));
    }

    [Fact]
    public async Task GetMostViewedPosts_ranks_posts_by_visits_up_to_the_limit()
    {
        var (popular, other) = await PostsWithVisits();

        var ranked = (await Analytics.GetMostViewedPosts()).Value!;
        var top = (await Analytics.GetMostViewedPosts(1)).Value!;

        // Only the two posts that were read appear, most visits first; "Unread" and the draft are
        // absent.
        Assert.Equal([(popular, 2L), (other, 1L)], ranked.Select(r => (r.Post.Id, r.TotalViewsCount)));
        Assert.Equal("Popular", top.Single().Post.Title);
    }
}
