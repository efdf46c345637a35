/*
 * Returns the top viewed posts together with their view counts. The handler first gets ranked
 * (postId, visitCount) pairs from the visit repository, capped at Limit. It then loads and maps
 * each post in turn, so the result keeps the repository's ranking.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Analytics;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Analytics;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Analytics.GetMostViewedPosts;

internal class GetMostViewedPostsRequest : BaseQuery<IEnumerable<GetMostViewedPostsDto>>
{
    public GetMostViewedPostsRequest(int limit = 10, QueryOptions options = null) : base(options)
    {
        Limit = limit;
    }
    
    /// <summary>
    /// The limit is passed unchanged to GetMostViewedPostsAsync, which is the only place it is
    /// applied.
    /// </summary>
    public int Limit { get; }
}

internal class GetMostViewedPostsUseCase : BaseQueryHandler, IRequestHandler<GetMostViewedPostsRequest, IEnumerable<GetMostViewedPostsDto>>
{
    private readonly IPostVisitRepository _postVisitRepository;
    private readonly IPostRepository _postRepository;

    public GetMostViewedPostsUseCase(
        IMapper mapper,
        IPostVisitRepository postVisitRepository,
        IPostRepository postRepository,
        ILogger<GetMostViewedPostsUseCase> logger) : base(mapper, logger)
    {
        _postVisitRepository = postVisitRepository;
        _postRepository = postRepository;
    }

    public async Task<IEnumerable<GetMostViewedPostsDto>> Handle(GetMostViewedPostsRequest request, CancellationToken cancellationToken)
    {
        var mostViewedPostVisits = await _postVisitRepository.GetMostViewedPostsAsync(request.Limit);
        var result = new List<GetMostViewedPostsDto>();

        // Posts are loaded one at a time, so a limit of 10 costs up to ten sequential repository
        // calls after the ranking query.
        foreach (var (postId, visitCount) in mostViewedPostVisits)
        {
            var post = await _postRepository.GetByIdAsync(postId);
            // A post that has visits but no longer exists is skipped, so the list can be shorter
            // than Limit.
            if (post != null)
            {
                var postDto = _mapper.Map<Dtos.Posts.GetPostDto>(post);
                result.Add(new GetMostViewedPostsDto
                {
                    Post = postDto,
                    TotalViewsCount = visitCount
                });
            }
        }

        return result;
    }
}
