/*
 * Extends the base category repository with slug lookup and checks for duplicate titles or slugs
 * and for attached posts.
 */
using SeldeLia.DevKit.Blogging.Domain.ValueObjects;
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Blogging.Domain.Categories
{
    public interface ICategoryRepository : IBaseAggregateRepository<Category>
    {
        Task<Category> GetByUrlSlug(string urlSlug);
        /// <summary>
        /// The excludeId parameter lets an update skip the category's own record when checking.
        /// </summary>
        bool TitleExists(string title, string excludeId);
        bool UrlSlugExists(UrlSlug urlSlug, string excludeId);
        bool HasPosts(string categoryId);
    }
}
