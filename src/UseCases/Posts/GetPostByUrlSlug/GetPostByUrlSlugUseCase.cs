/*
 * Handles the post-by-slug query, which also counts visits. It loads the post by slug and throws a
 * not-found exception when none matches. It records a visit for the caller's address if one was
 * supplied. It then maps the post to a GetPostDto and attaches its category when that category
 * exists.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Domain.Analytics;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.GetPostByUrlSlug;

internal class GetPostByUrlSlugUseCase : BaseQueryHandler, IRequestHandler<GetPostByUrlSlugRequest, GetPostDto>
{
    private readonly IPostRepository _postRepository;
    private readonly ICategoryRepository _categoryRepository;
    private readonly IPostVisitRepository _postVisitRepository;

    public GetPostByUrlSlugUseCase(
        IMapper mapper, 
        IPostRepository postRepository,
        ICategoryRepository categoryRepository,
        IPostVisitRepository postVisitRepository,
        ILogger<GetPostByUrlSlugUseCase> logger) : base(mapper, logger)
    {
        _postRepository = postRepository;
        _categoryRepository = categoryRepository;
        _postVisitRepository = postVisitRepository;
    }

    public async Task<GetPostDto> Handle(GetPostByUrlSlugRequest request, CancellationToken cancellationToken)
    {
        var post = await _postRepository.GetByUrlSlug(request.UrlSlug);
        
        if (post is null) 
            throw PostExceptions.PostNotFound();

        // Track visit if IP address is provided and validate uniqueness
        if (!string.IsNullOrWhiteSpace(request.IpAddress))
        {
            // Tracking runs before mapping and the category lookup, so a visit is stored even if a
            // later step throws; a null, empty or whitespace-only address skips tracking.
            await TrackVisit(post.Id, request.IpAddress);
        }

        var postDto = _mapper.Map<GetPostDto>(post);
        
        // Load category information
        var category = await _categoryRepository.GetByIdAsync(post.CategoryId);
        if (category is not null)
        {
            postDto.Category = _mapper.Map<GetCategoryDto>(category);
        }
        
        return postDto;
    }

    private async Task TrackVisit(string postId, string ipAddress)
    {
        // Check if there was already a visit from this IP in the last 2 hours
        var hasRecentVisit = await _postVisitRepository.HasRecentVisitAsync(postId, ipAddress, cooldownMinutes: 120);
        
        // A visit is added only when the repository reports none for this post and address within
        // the 120-minute window; for example, a second read from the same address 30 minutes later
        // adds nothing.
        if (!hasRecentVisit)
        {
            var visit = PostVisit.Create(postId, ipAddress);
            await _postVisitRepository.AddAsync(visit);
        }
    }
}
