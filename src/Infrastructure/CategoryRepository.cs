/*
 * Stores categories in MongoDB on top of the generic aggregate repository and adds slug lookup
 * plus the duplicate and in-use checks a category needs. The blogging context supplies both the
 * category collection and the post collection; posts are read only to see whether any post still
 * points at a category. Each existence check matches one value, can leave out one id, and reports
 * whether the count is above zero.
 */
using MongoDB.Driver;

using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Infrastructure.Database;
using SeldeLia.DevKit.Blogging.Domain.Categories;

namespace SeldeLia.DevKit.Blogging.Infrastructure
{
    using UrlSlug = Domain.ValueObjects.UrlSlug;
    internal class CategoryRepository : MongoDbBaseAggregateRepository<Category>, ICategoryRepository
    {
        private readonly IMongoCollection<Category> _categories;
        private readonly IMongoCollection<Post> _posts;
        public CategoryRepository(BloggingDbContext dbContext)
            : base(dbContext.PostCategories)
        {
            _categories = dbContext.PostCategories;
            _posts = dbContext.Posts;
        }

        public async Task<Category?> GetByUrlSlug(string urlSlug)
        {
            // Matches the nested slug text and returns null when no category has it; the unique
            // slug index allows at most one match.
            return _categories.Find(e => e.UrlSlug.Value == urlSlug).FirstOrDefault();
        }

        public bool TitleExists(string title, string excludeId)
        {
            var builder = Builders<Category>.Filter;

            var filters = new List<FilterDefinition<Category>>
            {
                builder.Eq(x => x.Title, title),
            };

            // A blank excludeId checks every category; otherwise that id is skipped, so an updated
            // category does not clash with its own title. For example, with excludeId "a1" where
            // only "a1" has the title, the count is 0 and the result is false.
            if (!string.IsNullOrWhiteSpace(excludeId))
                filters.Add(builder.Ne(x => x.Id, excludeId));

            FilterDefinition<Category> filter = builder.And(filters);

            return _categories.CountDocuments(filter) > 0;
        }

        public bool UrlSlugExists(UrlSlug urlSlug, string excludeId)
        {
            var builder = Builders<Category>.Filter;
            var filters = new List<FilterDefinition<Category>>
            {
                builder.Eq("UrlSlug.Value", urlSlug.Value)
            };
            if (!string.IsNullOrWhiteSpace(excludeId))
                filters.Add(builder.Ne(x => x.Id, excludeId));
            var filter = builder.And(filters);
            return _categories.CountDocuments(filter) > 0;
        }

        public bool HasPosts(string categoryId)
        {
            // True when at least one post of any status references this category id.
            FilterDefinition<Post> filter = Builders<Post>.Filter.Eq(x => x.CategoryId, categoryId);
            return _posts.CountDocuments(filter) > 0;
        }
    }
}
