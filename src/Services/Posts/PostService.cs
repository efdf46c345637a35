/*
 * Maps post operations onto dispatcher requests. Creates, updates and removals are sent as
 * commands, while lookups, search and the sitemap are sent as queries. Each method unpacks its DTO
 * into the positional arguments of a request constructor, so the order of fields here has to match
 * those constructors. The service holds nothing but the dispatcher passed to its base class.
 */
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Blogging.UseCases.Posts.CreatePost;
using SeldeLia.DevKit.Blogging.UseCases.Posts.GetPostById;
using SeldeLia.DevKit.Blogging.UseCases.Posts.GetPostByUrlSlug;
using SeldeLia.DevKit.Blogging.UseCases.Posts.GetSitemap;
using SeldeLia.DevKit.Blogging.UseCases.Posts.RemovePost;
using SeldeLia.DevKit.Blogging.UseCases.Posts.SearchPosts;
using SeldeLia.DevKit.Blogging.UseCases.Posts.UpdatePost;
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.Services.Posts;

internal class PostService : ApplicationService, IPostService
{
    public PostService(IRequestDispatcher requestDispatcher) : base(requestDispatcher)
    {
    }

    /// <summary>
    /// The DTO fields are passed by position, so a change to CreatePostRequest's parameter order
    /// has to be mirrored here or values of the same type will swap silently.
    /// </summary>
    public async Task<Result<CommandResult>> CreatePost(CreatePostDto input)
    {
        return await _requestDispatcher
            .SendCommand(new CreatePostRequest(input.Title, input.Content, input.Status, input.CategoryId));
    }

    /// <summary>
    /// The update carries the same fields as creation, preceded by the id of the post being
    /// changed.
    /// </summary>
    public async Task<Result<CommandResult>> UpdatePost(string id, UpdatePostDto input)
    {
        return await _requestDispatcher
            .SendCommand(new UpdatePostRequest(id, input.Title, input.Content, input.Status, input.CategoryId));
    }

    public async Task<Result<GetPostDto>> GetPostById(string id, QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetPostByIdRequest(id, queryOptions));
    }

    /// <summary>
    /// The caller may leave ipAddress null; it is forwarded with the slug unchanged.
    /// </summary>
    public async Task<Result<GetPostDto>> GetPostByUrlSlug(string urlSlug, string ipAddress = null, QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetPostByUrlSlugRequest(urlSlug, ipAddress, queryOptions));
    }

    /// <summary>
    /// All eight search fields are unpacked in constructor order, so a mix-up between FromDateTime
    /// and ToDateTime, or between PageNumber and RecordsPerPage, would still compile.
    /// </summary>
    public async Task<Result<SearchOutputDto<GetPostDto>>> SearchPosts(SearchPostsDto input, QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new SearchPostsRequest(input.Status, input.Term, input.CategoryId, input.PageNumber,
                input.RecordsPerPage, input.SortOrder, input.FromDateTime, input.ToDateTime, queryOptions));
    }

    public async Task<Result<CommandResult>> RemovePost(string id)
    {
        return await _requestDispatcher
            .SendCommand(new RemovePostRequest(id));
    }

    /// <summary>
    /// The sitemap query takes no arguments apart from the optional QueryOptions.
    /// </summary>
    public async Task<Result<IEnumerable<GetSitemapDto>>> GetSitemap(QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetSitemapRequest(queryOptions));
    }
}
