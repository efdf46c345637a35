/*
 * Reads post-visit records from a MongoDB collection to answer analytics queries. These cover
 * recent visits from one address, visit and distinct-address counts per post or overall, per-day
 * counts over a date range and the most-visited posts. The collection comes from the blogging
 * database context and is also passed to the base repository, so both work on the same collection.
 * The database does the counting and grouping; only lists of distinct addresses and grouped rows
 * come back into memory.
 */
using SeldeLia.DevKit.Blogging.Domain.Analytics;
using SeldeLia.DevKit.Infrastructure.Database;
using MongoDB.Driver;

namespace SeldeLia.DevKit.Blogging.Infrastructure;

internal class PostVisitRepository : MongoDbBaseAggregateRepository<PostVisit>, IPostVisitRepository
{
    private readonly IMongoCollection<PostVisit> _postVisits;

    public PostVisitRepository(BloggingDbContext dbContext)
        : base(dbContext.PostVisits)
    {
        _postVisits = dbContext.PostVisits;
    }

    /// <summary>
    /// Returns true if this post has a visit from the same address within the last cooldownMinutes.
    /// For example, with the default of 2 at 10:05 UTC, any visit stamped 10:03 or later matches.
    /// </summary>
    public async Task<bool> HasRecentVisitAsync(string postId, string ipAddress, int cooldownMinutes = 2)
    {
        var threshold = DateTime.UtcNow.AddMinutes(-cooldownMinutes);

        var filter = Builders<PostVisit>.Filter.And(
            Builders<PostVisit>.Filter.Eq(x => x.PostId, postId),
            Builders<PostVisit>.Filter.Eq(x => x.IpAddress, ipAddress),
            Builders<PostVisit>.Filter.Gte(x => x.CreationTime.DateTime, threshold)
        );

        return await _postVisits.Find(filter).AnyAsync();
    }

    public async Task<long> GetTotalVisitsAsync(string postId)
    {
        var filter = Builders<PostVisit>.Filter.Eq(x => x.PostId, postId);
        return await _postVisits.CountDocumentsAsync(filter);
    }

    /// <summary>
    /// Fetches the full list of distinct addresses and counts it in memory, so the data transferred
    /// grows with the number of visitors.
    /// </summary>
    public async Task<long> GetUniqueVisitorsAsync(string postId)
    {
        var filter = Builders<PostVisit>.Filter.Eq(x => x.PostId, postId);
        var uniqueVisitors = await _postVisits.Distinct(x=>x.IpAddress, filter).ToListAsync();
        return uniqueVisitors.Count;
    }

    public async Task<long> GetTotalVisitsAsync()
    {
        return await _postVisits.CountDocumentsAsync(Builders<PostVisit>.Filter.Empty);
    }

    public async Task<long> GetUniqueVisitorsAsync()
    {
        var filter = Builders<PostVisit>.Filter.Empty;
        var uniqueVisitors = await _postVisits.Distinct(x=>x.IpAddress, filter).ToListAsync();
        return uniqueVisitors.Count;
    }

    /// <summary>
    /// Both bounds are converted to UTC before filtering, and both are inclusive.
    /// </summary>
    public async Task<Dictionary<DateTime, long>> GetDailyVisitsAsync(DateTime fromDate, DateTime toDate)
    {
        var from = fromDate.ToUniversalTime();
        var to = toDate.ToUniversalTime();
        
        var filter = Builders<PostVisit>.Filter.And(
            Builders<PostVisit>.Filter.Gte(x => x.CreationTime.DateTime, from),
            Builders<PostVisit>.Filter.Lte(x => x.CreationTime.DateTime, to)
        );

        // Groups visits by the calendar day of CreationTime, so a day with no visits is missing
        // from the result rather than shown as zero.
        var visits = await _postVisits.Aggregate()
            .Match(filter)
            .Group(
                x => new
                {
                    x.CreationTime.Year,
                    x.CreationTime.Month,
                    x.CreationTime.Day
                },
                g => new
                {
                    Date = new DateTime(g.Key.Year, g.Key.Month, g.Key.Day),
                    Count = g.LongCount()
                })
            .SortBy(x => x.Date)
            .ToListAsync();
        // Grouping by year, month and day yields one row per date, so ToDictionary meets no
        // duplicate keys.
        return visits.ToDictionary(r => r.Date, r => r.Count);
    }

    /// <summary>
    /// Groups every visit by post id, sorts the groups by count in descending order and keeps the
    /// first limit entries.
    /// </summary>
    public async Task<List<(string postId, long visits)>> GetMostViewedPostsAsync(int limit = 10)
    {
        var mostViewed = await _postVisits.Aggregate()
            .Group(
                x => x.PostId,
                g => new
                {
                    PostId = g.Key,
                    VisitCount = g.LongCount()
                })
            .SortByDescending(x => x.VisitCount)
            .Limit(limit)
            .ToListAsync();

        return mostViewed.Select(x => (x.PostId, x.VisitCount)).ToList();
    }
}
