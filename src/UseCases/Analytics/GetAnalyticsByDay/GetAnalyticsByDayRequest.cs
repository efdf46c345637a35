/*
 * Builds a per-day visit series over a date range. The request holds the two bounds, and the
 * handler expands them into every calendar date between them. It then fetches the stored daily
 * counts once and joins them onto those dates, so the output has no gaps.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Analytics;
using SeldeLia.DevKit.Blogging.Dtos.Analytics;
using SeldeLia.DevKit.Core.Extensions;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Analytics.GetAnalyticsByDay;

internal class GetAnalyticsByDayRequest : BaseQuery<IEnumerable<GetAnalyticsByDayDto>>
{
    public GetAnalyticsByDayRequest(DateTime fromDateTime, DateTime toDateTime, QueryOptions options = null) : base(options)
    {
        FromDateTime = fromDateTime;
        ToDateTime = toDateTime;
    }
    
    public DateTime FromDateTime { get; }
    
    public DateTime ToDateTime { get; }
}

internal class GetAnalyticsByDayUseCase : BaseQueryHandler, IRequestHandler<GetAnalyticsByDayRequest, IEnumerable<GetAnalyticsByDayDto>>
{
    private readonly IPostVisitRepository _postVisitRepository;

    public GetAnalyticsByDayUseCase(
        IMapper mapper,
        IPostVisitRepository postVisitRepository,
        ILogger<GetAnalyticsByDayUseCase> logger) : base(mapper, logger)
    {
        _postVisitRepository = postVisitRepository;
    }

    /// <summary>
    /// With From at 23:00 on day 1 and To at 01:00 on day 3, (3 − 1) + 1 gives three dates, each at
    /// midnight, and each is looked up in dailyVisits, a missing key giving 0. If To falls exactly
    /// one day before From, the count is 0 and the result is empty. If it is earlier still, the
    /// count is negative and Enumerable.Range throws ArgumentOutOfRangeException before the
    /// repository is queried.
    /// </summary>
    public async Task<IEnumerable<GetAnalyticsByDayDto>> Handle(GetAnalyticsByDayRequest request, CancellationToken cancellationToken)
    {
        // Get all dates in the range
        var allDates = Enumerable.Range(0, (request.ToDateTime.Date - request.FromDateTime.Date).Days + 1)
            .Select(offset => request.FromDateTime.AddDays(offset).Date)
            .ToList();

        // Get actual visit data from repository
        var dailyVisits = await _postVisitRepository.GetDailyVisitsAsync(request.FromDateTime, request.ToDateTime);

        // Create DTOs for all dates, defaulting to 0 for missing dates
        return allDates.Select(date => new GetAnalyticsByDayDto
        {
            Date = date.ToShortDateString(request.FromDateTime, request.ToDateTime),
            ViewsCount = dailyVisits.TryGetValue(date, out var visits) ? visits : 0
        }).ToList();
    }
}
