/*
 * Extends the base post repository with slug lookup, a paged and sorted search, a count over the
 * same filters and a slug duplicate check.
 */
using SeldeLia.DevKit.Blogging.Domain.ValueObjects;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Blogging.Domain.Posts
{
    public interface IPostRepository : IBaseAggregateRepository<Post>
    {
        Task<Post> GetByUrlSlug(string urlSlug);

        /// <summary>
        /// Status, term, category and both dates are nullable filters; paging and sort order are
        /// required.
        /// </summary>
        Task<IEnumerable<Post>> SearchAsync(
            PostStatus? status,
            string? term,
            string? categoryId,
            int pageNumber,
            int recordsPerPage,
            SortOrder sortOrder,
            DateTime? fromDateTime,
            DateTime? toDateTime);

        /// <summary>
        /// Takes the search filters without paging or sort, so its total can go beside one search
        /// page.
        /// </summary>
        Task<long> CountAsync(
            PostStatus? status,
            string? term,
            string? categoryId,
            DateTime? fromDateTime,
            DateTime? toDateTime);

        bool UrlSlugExists(UrlSlug urlSlug, string excludeId);
    }
}
