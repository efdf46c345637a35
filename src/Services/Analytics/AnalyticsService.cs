/*
 * Exposes the blog analytics reads as service methods. Each method wraps its arguments in a query
 * request and sends it through the dispatcher held by ApplicationService, then returns the
 * dispatcher's Result as it comes back. The service keeps no state of its own beyond that
 * dispatcher, so its methods can be called in any order.
 */
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Dtos.Analytics;
using SeldeLia.DevKit.Blogging.UseCases.Analytics.GetOverviewAnalytics;
using SeldeLia.DevKit.Blogging.UseCases.Analytics.GetAnalyticsByDay;
using SeldeLia.DevKit.Blogging.UseCases.Analytics.GetMostViewedPosts;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.Services.Analytics;

internal class AnalyticsService : ApplicationService, IAnalyticsService
{
    public AnalyticsService(IRequestDispatcher requestDispatcher) : base(requestDispatcher)
    {
    }

    public async Task<Result<GetOverviewAnalyticsDto>> GetOverviewAnalytics(QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetOverviewAnalyticsRequest(queryOptions));
    }

    /// <summary>
    /// Both bounds are forwarded as given, time of day included; the handler turns them into one
    /// entry per calendar day in the range, days without visits included.
    /// </summary>
    public async Task<Result<IEnumerable<GetAnalyticsByDayDto>>> GetAnalyticsByDay(DateTime fromDateTime, DateTime toDateTime,
        QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetAnalyticsByDayRequest(fromDateTime, toDateTime, queryOptions));
    }

    /// <summary>
    /// The limit is only an upper bound, because the handler drops ranked posts that can no longer
    /// be loaded.
    /// </summary>
    public async Task<Result<IEnumerable<GetMostViewedPostsDto>>> GetMostViewedPosts(int limit = 10, QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetMostViewedPostsRequest(limit, queryOptions));
    }
}
