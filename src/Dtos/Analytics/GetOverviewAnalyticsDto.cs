/*
 * Holds site-wide totals for views, posts and distinct viewers, each as a 64-bit count.
 */
namespace SeldeLia.DevKit.Blogging.Dtos.Analytics;

public class GetOverviewAnalyticsDto
{
    public long TotalViewsCount { get; set; }
    public long TotalPostsCount { get; set; }
    public long UniqueViewersCount { get; set; }
}
