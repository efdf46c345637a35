/*
 * Gathers dashboard totals, namely all visits, published posts and unique visitors. The handler
 * starts all three repository calls before awaiting any of them and waits on them together. It
 * then copies the finished results into a single DTO.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Analytics;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Analytics;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Analytics.GetOverviewAnalytics;

internal class GetOverviewAnalyticsRequest : BaseQuery<GetOverviewAnalyticsDto>
{
    public GetOverviewAnalyticsRequest(QueryOptions options = null) : base(options)
    {
    }
}

internal class GetOverviewAnalyticsUseCase : BaseQueryHandler, IRequestHandler<GetOverviewAnalyticsRequest, GetOverviewAnalyticsDto>
{
    private readonly IPostVisitRepository _postVisitRepository;
    private readonly IPostRepository _postRepository;

    public GetOverviewAnalyticsUseCase(
        IMapper mapper,
        IPostVisitRepository postVisitRepository,
        IPostRepository postRepository,
        ILogger<GetOverviewAnalyticsUseCase> logger) : base(mapper, logger)
    {
        _postVisitRepository = postVisitRepository;
        _postRepository = postRepository;
    }

    public async Task<GetOverviewAnalyticsDto> Handle(GetOverviewAnalyticsRequest request, CancellationToken cancellationToken)
    {
        var totalViewsTask = _postVisitRepository.GetTotalVisitsAsync();
        // Only the published status filter is set, and term, category and date range are
        // explicitly null, so every published post is counted.
        var totalPostsTask = _postRepository.CountAsync(status: PostStatus.Published, term: null, categoryId: null, fromDateTime: null, toDateTime: null);
        var uniqueViewersTask = _postVisitRepository.GetUniqueVisitorsAsync();

        // If any of the three calls fails, WhenAll throws and no DTO is built.
        await Task.WhenAll(totalViewsTask, totalPostsTask, uniqueViewersTask);

        // Each task has already completed by this point, so these awaits only unwrap the results.
        return new GetOverviewAnalyticsDto
        {
            TotalViewsCount = await totalViewsTask,
            TotalPostsCount = await totalPostsTask,
            UniqueViewersCount = await uniqueViewersTask
        };
    }
}
