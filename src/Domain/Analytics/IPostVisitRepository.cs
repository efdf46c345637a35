/*
 * Declares the post-visit store's queries beside the base repository: a per-post cooldown check by
 * IP, visit and unique-visitor counts per post or site-wide, daily totals and a top-posts ranking.
 */
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Blogging.Domain.Analytics
{
    public interface IPostVisitRepository : IBaseAggregateRepository<PostVisit>
    {
        /// <summary>
        /// cooldownMinutes falls back to 2 when omitted.
        /// </summary>
        Task<bool> HasRecentVisitAsync(string postId, string ipAddress, int cooldownMinutes = 2);
        Task<long> GetTotalVisitsAsync(string postId);
        Task<long> GetUniqueVisitorsAsync(string postId);
        Task<long> GetTotalVisitsAsync();
        Task<long> GetUniqueVisitorsAsync();
        Task<Dictionary<DateTime, long>> GetDailyVisitsAsync(DateTime fromDate, DateTime toDate);
        Task<List<(string postId, long visits)>> GetMostViewedPostsAsync(int limit = 10);
    }
}
