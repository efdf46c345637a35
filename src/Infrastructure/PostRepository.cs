/*
 * Stores and queries blog posts in a MongoDB collection: lookup by URL slug, filtered and paged
 * search, a matching count, and a slug-uniqueness check. SearchAsync and CountAsync build their
 * conditions through the same GetFilter, so a page of results and its total count always use
 * identical criteria.
 */
using System.Text.RegularExpressions;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Domain.ValueObjects;
using SeldeLia.DevKit.Core.Extensions;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Infrastructure.Database;
using MongoDB.Bson;
using MongoDB.Driver;

namespace SeldeLia.DevKit.Blogging.Infrastructure;

internal class PostRepository(BloggingDbContext dbContext) : MongoDbBaseAggregateRepository<Post>(dbContext.Posts),
    IPostRepository
{
    private readonly IMongoCollection<Post> _posts = dbContext.Posts;

    public async Task<Post?> GetByUrlSlug(string urlSlug)
    {
        // Returns the first post whose slug value equals the argument, or null when none matches.
        return await _posts.Find(x => x.UrlSlug!.Value == urlSlug).FirstOrDefaultAsync();
    }

    public async Task<IEnumerable<Post>> SearchAsync(PostStatus? status, string term, string categoryId, int pageNumber,
        int recordsPerPage, SortOrder sortOrder, DateTime? fromDateTime, DateTime? toDateTime)
    {
        var filter = GetFilter(status, term, categoryId, fromDateTime, toDateTime);
        // Posts are ordered by creation time in the direction given by sortOrder.
        var sort = sortOrder==SortOrder.Descending ? Builders<Post>.Sort.Descending(u => u.CreationTime.DateTime): Builders<Post>.Sort.Ascending(u => u.CreationTime.DateTime);
        
        // pageNumber is 1-based: page 3 with 10 records per page skips 20 posts and returns at
        // most 10.
        return await _posts.Find(filter).Sort(sort).Skip(recordsPerPage * (pageNumber - 1)).Limit(recordsPerPage).ToListAsync();
    }

    public async Task<long> CountAsync(PostStatus? status, string term, string categoryId, DateTime? fromDateTime,
        DateTime? toDateTime)
    {
        var filter = GetFilter(status, term, categoryId, fromDateTime, toDateTime);
        return await _posts.CountDocumentsAsync(filter);
    }

    public bool UrlSlugExists(UrlSlug urlSlug, string? excludeId = null)
    {
        var builder = Builders<Post>.Filter;

        var filters = new List<FilterDefinition<Post>>
        {
            builder.Eq("UrlSlug.Value", urlSlug.Value)
        };

        // When an id is given, the post with that id is left out of the check, so a post keeps its
        // own slug without counting as a clash.
        if (!string.IsNullOrWhiteSpace(excludeId))
        {
            filters.Add(builder.Ne(x => x.Id , excludeId));
        }
        
        var filter = builder.And(filters);

        // Runs a synchronous count and reports true if at least one other post already uses the
        // slug.
        return _posts.CountDocuments(filter) > 0;
    }
    
     #region Private methods 

        private FilterDefinition<Post> GetFilter(PostStatus? status, string term, string categoryId, DateTime? fromDateTime, DateTime? toDateTime)
        {
            var filterBuilder = Builders<Post>.Filter;
            var filters = new List<FilterDefinition<Post>>();
            
            if (status is not null)
            {
                filters.Add(filterBuilder.Eq(u => u.Status, status));
            }

            if(!categoryId.IsNullOrEmptyOrWhiteSpace())
            {
                filters.Add(filterBuilder.Eq(u => u.CategoryId, categoryId));
            }

            if (fromDateTime is not null)
            {
                // Both date bounds are converted to UTC before comparison and are inclusive.
                filters.Add(filterBuilder.Gte(t => t.CreationTime.DateTime, fromDateTime.Value.ToUniversalTime()));
            }
            
            if (toDateTime is not null)
            {
                filters.Add(filterBuilder.Lte(t => t.CreationTime.DateTime, toDateTime.Value.ToUniversalTime()));
            }

            if (!term.IsNullOrEmptyOrWhiteSpace())
            {
                // The term is escaped so it matches literally; "c++" matches that text rather than
                // acting as a pattern. Each field is matched case-insensitively, and any one field
                // matching is enough.
                var escapedTerm = Regex.Escape(term);
                filters.Add(filterBuilder.Or(
                    filterBuilder.Regex(u => u.Id, new BsonRegularExpression(escapedTerm, "i")),                
                    filterBuilder.Regex(u => u.Title, new BsonRegularExpression(escapedTerm, "i")),                
                    filterBuilder.Regex(u => u.Content, new BsonRegularExpression(escapedTerm, "i")),                
                    filterBuilder.Regex(u => u.UrlSlug!.Value, new BsonRegularExpression(escapedTerm, "i"))                
                ));
            }
                             
            // With no conditions, the empty filter matches every post.
            return filters.Count > 0 ? filterBuilder.And(filters) : filterBuilder.Empty;
        }

        #endregion
}
