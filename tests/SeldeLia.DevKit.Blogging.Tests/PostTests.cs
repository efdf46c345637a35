/*
 * Drives the post service end to end on a fresh database: creation and update rules, the version
 * check on concurrent updates, lookups that attach the category, visit recording, search with
 * paging and sorting, removal of drafts and the sitemap.
 */
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Domain.Exceptions;

namespace SeldeLia.DevKit.Blogging.Tests;

public class PostTests : BloggingModule
{
    [Fact]
    public async Task CreatePost_stores_the_post_with_a_slug_made_from_its_title()
    {
        var categoryId = await CreateCategory("News");

        var id = await CreatePost("Hello World", categoryId, PostStatus.Draft, "Body");

        var post = (await Posts.GetPostById(id)).Value!;
        Assert.Equal(("Hello World", "Body", "hello-world", PostStatus.Draft), (post.Title, post.Content, post.UrlSlug, post.Status));
    }

    [Fact]
    public async Task CreatePost_refuses_an_empty_title_category_or_content_and_a_used_slug()
    {
        var categoryId = await CreateCategory("News");
        await CreatePost("Hello World", categoryId);

        async Task<string> Refusal(string title, string category, string content)
        {
            var result = await Posts.CreatePost(new CreatePostDto { Title = title, Content = content, CategoryId = category });
            Assert.False(result.IsSuccess);
            return result.Message;
        }

        // A title of only whitespace counts as empty.
        Assert.Equal("Value cannot be empty.", await Refusal(" ", categoryId, "Body"));
        Assert.Equal("Category is required.", await Refusal("Other", "", "Body"));
        // "hello  WORLD!" differs from "Hello World" but reduces to the same slug "hello-world",
        // so the slug check refuses it.
        Assert.Equal("Post URL slug already exists!", await Refusal("hello  WORLD!", categoryId, "Body"));
        // Content of only whitespace is refused too.
        Assert.Equal("Post content cannot be empty!", await Refusal("Other", categoryId, " "));
    }

    [Fact]
    public async Task UpdatePost_changes_the_post_and_keeps_the_slug_rules()
    {
        var categoryId = await CreateCategory("News");
        var otherCategoryId = await CreateCategory("Tech");
        var id = await CreatePost("First", categoryId, PostStatus.Draft);
        await CreatePost("Second", categoryId);

        var updated = await Posts.UpdatePost(id, new UpdatePostDto { Title = "Renamed", Content = "New", Status = PostStatus.Published, CategoryId = otherCategoryId });

        Assert.True(updated.IsSuccess, updated.Message);
        var post = (await Posts.GetPostById(id)).Value!;
        Assert.Equal(("renamed", "New", PostStatus.Published, "Tech"), (post.UrlSlug, post.Content, post.Status, post.Category.Title));

        // Keeping its own title, and so its own slug, is not a conflict.
        var sameTitle = await Posts.UpdatePost(id, new UpdatePostDto { Title = "Renamed", Content = "Again", CategoryId = categoryId });
        Assert.True(sameTitle.IsSuccess, sameTitle.Message);
        // "Second" belongs to the other post, so its slug is taken.
        var takenSlug = await Posts.UpdatePost(id, new UpdatePostDto { Title = "Second", Content = "Again", CategoryId = categoryId });
        Assert.Equal((false, "Post URL slug already exists!"), (takenSlug.IsSuccess, takenSlug.Message));
        var unknown = await Posts.UpdatePost("000000000000000000000000", new UpdatePostDto { Title = "X", Content = "Y", CategoryId = categoryId });
        Assert.Equal((false, "Post not found"), (unknown.IsSuccess, unknown.Message));
    }

    [Fact]
    public async Task An_update_read_before_a_concurrent_one_is_refused()
    {
        var categoryId = await CreateCategory("News");
        var id = await CreatePost("First", categoryId);
        var repository = Get<IPostRepository>();
        // The stale copy and its Version are read before the service updates the post, which moves
        // the stored version past versionReadBefore.
        var stale = (await repository.GetByIdAsync(id))!;
        var versionReadBefore = stale.Version;

        await Posts.UpdatePost(id, new UpdatePostDto { Title = "Concurrent", Content = "Won", CategoryId = categoryId });
        stale.Update(repository, "Late", "Lost", PostStatus.Published, categoryId);

        // The replace filters on Id and versionReadBefore, matches nothing because the stored
        // version has moved on, and throws; the stored post keeps the concurrent title.
        var refusal = await Assert.ThrowsAsync<DomainException>(() => repository.ConcurrencySafeUpdateAsync(stale, versionReadBefore));
        Assert.Equal("The record was changed by someone else. Reload it and try again.", refusal.Message);
        Assert.Equal("Concurrent", (await Posts.GetPostById(id)).Value!.Title);
    }

    [Fact]
    public async Task GetPostById_attaches_the_category_and_the_first_markdown_image()
    {
        var categoryId = await CreateCategory("News");
        // Two images in the content; only the first one's URL becomes the featured image.
        var id = await CreatePost("Pictures", categoryId, content: "Intro ![a](/img/first.png) then ![b](/img/second.png)");

        var post = (await Posts.GetPostById(id)).Value!;

        Assert.Equal(("News", "news"), (post.Category.Title, post.Category.UrlSlug));
        Assert.Equal("/img/first.png", post.FeaturedImageUrl);
        Assert.Equal("Post not found", (await Posts.GetPostById("000000000000000000000000")).Message);
    }

    [Fact]
    public async Task GetPostByUrlSlug_records_one_visit_per_address_in_two_hours()
    {
        var categoryId = await CreateCategory("News");
        await CreatePost("Hello World", categoryId);

        // Reads the post from the given address and returns the total visit count afterwards.
        async Task<long> VisitsAfterReadingFrom(string? address)
        {
            Assert.Equal("News", (await Posts.GetPostByUrlSlug("hello-world", address)).Value!.Category.Title);
            return (await Analytics.GetOverviewAnalytics()).Value!.TotalViewsCount;
        }

        Assert.Equal(1, await VisitsAfterReadingFrom("198.51.100.1"));
        await AgeVisits(TimeSpan.FromMinutes(110));
        // 110 minutes is still inside two hours, so the same address records nothing new.
        Assert.Equal(1, await VisitsAfterReadingFrom("198.51.100.1"));
        Assert.Equal(2, await VisitsAfterReadingFrom("198.51.100.2"));
        // A read with no address records no visit.
        Assert.Equal(2, await VisitsAfterReadingFrom(null));
        // Every visit is now 130 minutes old, past the two hours, so the first address counts
        // again.
        await AgeVisits(TimeSpan.FromMinutes(130));
        Assert.Equal(3, await VisitsAfterReadingFrom("198.51.100.1"));
        Assert.Equal("Post not found", (await Posts.GetPostByUrlSlug("missing", "198.51.100.1")).Message);
    }

    [Fact]
    public async Task SearchPosts_filters_pages_sorts_and_counts_every_match()
    {
        var news = await CreateCategory("News");
        var tech = await CreateCategory("Tech");
        var alpha = await CreatePost("Alpha", news);
        var beta = await CreatePost("Beta", news, PostStatus.Draft, "Version (1.0) notes");
        var gamma = await CreatePost("Gamma", tech);

        async Task<(long, string)> Search(SearchPostsDto input)
        {
            var result = (await Posts.SearchPosts(input)).Value!;
            return (result.TotalRecords, string.Join(",", result.Items.Select(p => p.Id)));
        }

        // Default order is newest first: gamma was created after alpha, and the draft beta is
        // filtered out.
        Assert.Equal((2L, string.Join(",", gamma, alpha)), await Search(new SearchPostsDto { Status = PostStatus.Published }));
        // The term is taken as plain text, so "(1.0" is found in beta's content.
        Assert.Equal((1L, beta), await Search(new SearchPostsDto { Term = "(1.0" }));
        // Matching ignores case: "BET" finds "Beta".
        Assert.Equal((1L, beta), await Search(new SearchPostsDto { Term = "BET" }));
        // "1.0)x" is not in any content, so nothing matches, and the unpaired parenthesis does not
        // fail the search.
        Assert.Equal((0L, ""), await Search(new SearchPostsDto { Term = "1.0)x" }));
        Assert.Equal((1L, gamma), await Search(new SearchPostsDto { CategoryId = tech }));
        // TotalRecords counts every match, 3, while the page holds one post: page 2 of size 1 in
        // ascending order is beta.
        Assert.Equal((3L, beta), await Search(new SearchPostsDto { PageNumber = 2, RecordsPerPage = 1, SortOrder = SortOrder.Ascending }));
        // Descending, the first two are gamma then beta.
        Assert.Equal((3L, string.Join(",", gamma, beta)), await Search(new SearchPostsDto { RecordsPerPage = 2, SortOrder = SortOrder.Descending }));
        // A window of an hour either side of now contains all three posts.
        Assert.Equal((3L, string.Join(",", alpha, beta, gamma)), await Search(new SearchPostsDto { FromDateTime = DateTime.UtcNow.AddHours(-1), ToDateTime = DateTime.UtcNow.AddHours(1), SortOrder = SortOrder.Ascending }));
        Assert.Equal((0L, ""), await Search(new SearchPostsDto { FromDateTime = DateTime.UtcNow.AddHours(1) }));
        // A post's id also works as a term, and search results carry their category.
        Assert.Equal("News", (await Posts.SearchPosts(new SearchPostsDto { Term = alpha })).Value!.Items.Single().Category.Title);
    }

    [Fact]
    public async Task RemovePost_removes_drafts_only()
    {
        var categoryId = await CreateCategory("News");
        var draft = await CreatePost("Draft", categoryId, PostStatus.Draft);
        var published = await CreatePost("Published", categoryId);

        Assert.True((await Posts.RemovePost(draft)).IsSuccess);

        Assert.Equal("Post not found", (await Posts.GetPostById(draft)).Message);
        // A published post is refused and left in place.
        Assert.Equal("Only Draft posts can be removed.", (await Posts.RemovePost(published)).Message);
        Assert.True((await Posts.GetPostById(published)).IsSuccess);
    }

    [Fact]
    public async Task GetSitemap_lists_the_root_the_listing_and_each_published_post()
    {
        var categoryId = await CreateCategory("News");
        await CreatePost("Older", categoryId);
        await CreatePost("Hidden", categoryId, PostStatus.Draft);
        await CreatePost("Newer", categoryId);

        var sitemap = (await Posts.GetSitemap()).Value!.ToList();

        // The root carries no trailing slash although the configured Url has one; published posts
        // follow newest first and the draft is left out.
        Assert.Equal(["https://blog.test", "https://blog.test/blog/posts", "https://blog.test/blog/post/newer", "https://blog.test/blog/post/older"],
            sitemap.Select(e => e.Url));
        // Priority falls from 1.0 for the root to 0.8 for the listing and 0.6 for each post.
        Assert.Equal([1.0m, 0.8m, 0.6m, 0.6m], sitemap.Select(e => e.Priority));
    }
}
