/*
 * Defines the blog's MongoDB context: it exposes the post, category and post-visit collections and
 * declares the indexes on them. The constructor passes the settings and the "CB_" string to the
 * MongoDbContext base. The three collection properties start as null! with private setters, and
 * CreateIndexes, which overrides the base, dereferences each of them, so it must run only after
 * all three are assigned.
 */
using MongoDB.Driver;

using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Infrastructure.Database;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Domain.Analytics;

namespace SeldeLia.DevKit.Blogging.Infrastructure
{
    internal class BloggingDbContext : MongoDbContext
    {
        public BloggingDbContext(MongoDbSettings mongoDbSettings)
            : base(mongoDbSettings, "CB_")
        {

        }

        public IMongoCollection<Post> Posts { get; private set; } = null!;

        public IMongoCollection<Category> PostCategories { get; private set; } = null!;

        public IMongoCollection<PostVisit> PostVisits { get; private set; } = null!;

        protected override void CreateIndexes()
        {
            // Unique index, so the server rejects a second post with the same slug value with a
            // duplicate-key error.
            Posts.Indexes.CreateOne(new CreateIndexModel<Post>(Builders<Post>.IndexKeys.Ascending(x => x.UrlSlug),
                new CreateIndexOptions { Unique = true }));
            Posts.Indexes.CreateOne(new CreateIndexModel<Post>(Builders<Post>.IndexKeys.Ascending(x => x.Status)));
            // One text index covers both Title and Content, so full-text queries search the two
            // fields together; MongoDB allows only one text index per collection, so further
            // searchable fields belong in this index.
            Posts.Indexes.CreateOne(new CreateIndexModel<Post>(Builders<Post>.IndexKeys
                    .Text(x => x.Title)
                    .Text(x => x.Content)));

            PostCategories.Indexes.CreateOne(new CreateIndexModel<Category>(Builders<Category>.IndexKeys.Ascending(x => x.UrlSlug),
                new CreateIndexOptions { Unique = true }));
            PostCategories.Indexes.CreateOne(new CreateIndexModel<Category>(Builders<Category>.IndexKeys.Ascending(x => x.Title)));

            // Explicitly named compound index; besides PostId plus IpAddress lookups, its PostId
            // prefix also serves queries on PostId alone.
            PostVisits.Indexes.CreateOne(new CreateIndexModel<PostVisit>(
               Builders<PostVisit>.IndexKeys
                   .Ascending(x => x.PostId)
                   .Ascending(x => x.IpAddress),
               new CreateIndexOptions { Name = "PostId_IpAddress" }));

            PostVisits.Indexes.CreateOne(new CreateIndexModel<PostVisit>(
                Builders<PostVisit>.IndexKeys.Ascending(x => x.PostId)));

            PostVisits.Indexes.CreateOne(new CreateIndexModel<PostVisit>(
                Builders<PostVisit>.IndexKeys.Ascending(x => x.CreationTime)));

            PostVisits.Indexes.CreateOne(new CreateIndexModel<PostVisit>(
                Builders<PostVisit>.IndexKeys.Ascending(x => x.IpAddress)));
        }
    }
}
