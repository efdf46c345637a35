/*
 * Service-level reads for blog analytics; each operation wraps its DTOs in a Result and accepts
 * optional QueryOptions.
 */
using SeldeLia.DevKit.Blogging.Dtos.Analytics;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Blogging.Services.Analytics
{
    public interface IAnalyticsService
    {
        Task<Result<GetOverviewAnalyticsDto>> GetOverviewAnalytics(QueryOptions? queryOptions = null);

        /// <summary>
        /// Both dates are required, giving the day range to report.
        /// </summary>
        Task<Result<IEnumerable<GetAnalyticsByDayDto>>> GetAnalyticsByDay(
            DateTime fromDateTime,
            DateTime toDateTime,
            QueryOptions? queryOptions = null);

        /// <summary>
        /// limit defaults to 10, the same default as IPostVisitRepository.GetMostViewedPostsAsync.
        /// </summary>
        Task<Result<IEnumerable<GetMostViewedPostsDto>>> GetMostViewedPosts(
            int limit = 10,
            QueryOptions? queryOptions = null);
    }
}
