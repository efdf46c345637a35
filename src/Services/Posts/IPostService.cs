/*
 * Application operations on posts: create, update and remove return a CommandResult inside a
 * Result, reads return post DTOs, search returns a SearchOutputDto page, and the sitemap returns a
 * list of sitemap DTOs.
 */
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Blogging.Services.Posts
{
    public interface IPostService
    {
        Task<Result<CommandResult>> CreatePost(CreatePostDto input);
        Task<Result<CommandResult>> UpdatePost(string id, UpdatePostDto input);
        Task<Result<GetPostDto>> GetPostById(string id, QueryOptions? queryOptions = null);
        /// <summary>
        /// This is the only read that accepts an IP address; with the post, that forms the pair of
        /// values a PostVisit records.
        /// </summary>
        Task<Result<GetPostDto>> GetPostByUrlSlug(string urlSlug, string? ipAddress = null, QueryOptions? queryOptions = null);
        /// <summary>
        /// Search criteria arrive in one DTO rather than as the separate filters that
        /// IPostRepository.SearchAsync takes.
        /// </summary>
        Task<Result<SearchOutputDto<GetPostDto>>> SearchPosts(SearchPostsDto input, QueryOptions? queryOptions = null);
        Task<Result<CommandResult>> RemovePost(string id);
        /// <summary>
        /// Generates sitemap for the blog posts
        /// </summary>
        Task<Result<IEnumerable<GetSitemapDto>>> GetSitemap(QueryOptions? queryOptions = null);
    }
}
