/*
 * Builds the sitemap entries for the site: the home page, the blog listing page and one entry per
 * published post. Each URL starts from the configured default URL with trailing slashes trimmed.
 * Each entry carries a last-modified time, a change frequency and a priority, falling from 1.0 for
 * home to 0.8 for the listing and 0.6 for posts.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Contracts.Models;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.GetSitemap;

internal class GetSitemapUseCase : BaseQueryHandler, IRequestHandler<GetSitemapRequest, IEnumerable<GetSitemapDto>>
{
    private readonly IPostRepository _postRepository;
    private readonly ApplicationSettings _applicationSettings;

    public GetSitemapUseCase(IMapper mapper, IPostRepository postRepository, ILogger<GetSitemapUseCase> logger, ApplicationSettings applicationSettings) : base(mapper, logger)
    {
        _postRepository = postRepository;
        _applicationSettings = applicationSettings;
    }

    public async Task<IEnumerable<GetSitemapDto>> Handle(GetSitemapRequest request, CancellationToken cancellationToken)
    {
        // Get all published posts for sitemap
        var posts = await _postRepository.SearchAsync(
            status: PostStatus.Published,  // Only include published posts
            term: null,
            categoryId: null,
            pageNumber: 1,
            recordsPerPage: int.MaxValue,
            sortOrder: Core.Helpers.SortOrder.Descending,
            fromDateTime: null,
            toDateTime: null);
        
        // The two fixed entries come first and take the current UTC time as last-modified, so that
        // value changes on every request.
        var sitemapItems = new List<GetSitemapDto>();
        
        // Add static pages
        sitemapItems.Add(new GetSitemapDto
        {
            Url = _applicationSettings.Default.Url.TrimEnd('/') ?? "",
            LastModified = DateTime.UtcNow,
            ChangeFrequency = "monthly",
            Priority = 1.0m
        });
        
        // Add blog listing page
        sitemapItems.Add(new GetSitemapDto
        {
            Url = $"{_applicationSettings.Default.Url.TrimEnd('/')}/blog/posts",
            LastModified = DateTime.UtcNow,
            ChangeFrequency = "daily",
            Priority = 0.8m
        });
        
        // Add individual posts
        foreach (var post in posts)
        {
            // Trimming the base first avoids a doubled slash: a base ending in a slash plus slug
            // my-post gives the base without it, then /blog/post/my-post; last-modified comes from
            // the post's ModificationTime.
            sitemapItems.Add(new GetSitemapDto
            {
                Url = $"{_applicationSettings.Default.Url.TrimEnd('/')}/blog/post/{post.UrlSlug.Value}",
                LastModified = post.ModificationTime.DateTime,
                ChangeFrequency = "monthly",
                Priority = 0.6m
            });
        }
        
        return sitemapItems;
    }
}
