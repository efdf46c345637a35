/*
 * Exercises the category service's validation, slug rules, lookups and removal; Refusal creates
 * when no id is given and updates otherwise, asserts failure and returns the message so each rule
 * is checked by its text.
 */
using SeldeLia.DevKit.Blogging.Dtos.Categories;

namespace SeldeLia.DevKit.Blogging.Tests;

public class CategoryTests : BloggingModule
{
    private async Task<string> Refusal(string title, string? id = null)
    {
        var result = id is null
            ? await Categories.CreateCategory(new CreateCategoryDto { Title = title })
            : await Categories.UpdateCategory(id, new UpdateCategoryDto { Title = title });
        Assert.False(result.IsSuccess);
        return result.Message;
    }

    [Fact]
    public async Task CreateCategory_refuses_an_empty_title_a_used_title_and_a_used_slug()
    {
        var id = await CreateCategory("C");

        Assert.Equal("c", (await Categories.GetCategoryById(id)).Value!.UrlSlug);
        Assert.Equal("Value cannot be empty.", await Refusal(""));
        Assert.Equal("Category title already exists!", await Refusal("C"));
        // "C#" is a new title, but its slug is "c" like the first category's, as "#" is dropped,
        // so the slug check refuses it.
        Assert.Equal("Category URL slug already exists!", await Refusal("C#"));
    }

    [Fact]
    public async Task Slugs_drop_accents_and_merge_separators_and_punctuation_alone_is_refused()
    {
        // Accents are stripped and letters lowered; runs of spaces, underscores and hyphens
        // collapse to one hyphen, and the ends are trimmed.
        var id = await CreateCategory("  Crème   brûlée__au--Café ");

        Assert.Equal("creme-brulee-au-cafe", (await Categories.GetCategoryById(id)).Value!.UrlSlug);
        // Letters outside the Latin alphabet are kept as they are.
        Assert.Equal("博客-新闻", (await Categories.GetCategoryById(await CreateCategory("博客 新闻"))).Value!.UrlSlug);
        // Punctuation alone leaves nothing for the slug, and that is refused with the same message
        // as an empty title.
        Assert.Equal("Value cannot be empty.", await Refusal("?! -- !?"));
    }

    [Fact]
    public async Task UpdateCategory_renames_and_excludes_only_itself_from_the_checks()
    {
        var id = await CreateCategory("News");
        await CreateCategory("Tech");

        Assert.True((await Categories.UpdateCategory(id, new UpdateCategoryDto { Title = "World News" })).IsSuccess);
        // Saving the same title a second time succeeds, so a category's own title and slug do not
        // count as taken.
        Assert.True((await Categories.UpdateCategory(id, new UpdateCategoryDto { Title = "World News" })).IsSuccess);

        var renamed = (await Categories.GetCategoryById(id)).Value!;
        Assert.Equal(("World News", "world-news"), (renamed.Title, renamed.UrlSlug));
        Assert.Equal("Category title already exists!", await Refusal("Tech", id));
        // "TECH" passes the title check, which tells it apart from "Tech" by case, but its slug
        // "tech" is taken.
        Assert.Equal("Category URL slug already exists!", await Refusal("TECH", id));
        Assert.Equal("Category not found", await Refusal("Other", "000000000000000000000000"));
    }

    [Fact]
    public async Task GetCategoryById_returns_the_category_or_not_found()
    {
        var id = await CreateCategory("News");

        var category = (await Categories.GetCategoryById(id)).Value!;

        Assert.Equal((id, "News", "news"), (category.Id, category.Title, category.UrlSlug));
        Assert.Equal("Category not found", (await Categories.GetCategoryById("000000000000000000000000")).Message);
    }

    [Fact]
    public async Task GetCategoryByUrlSlug_returns_the_category_or_not_found()
    {
        var id = await CreateCategory("Tech Talk");

        Assert.Equal(id, (await Categories.GetCategoryByUrlSlug("tech-talk")).Value!.Id);
        // Lookup by slug needs the whole slug; "tech" does not match "tech-talk".
        Assert.Equal("Category not found", (await Categories.GetCategoryByUrlSlug("tech")).Message);
    }

    [Fact]
    public async Task GetCategories_returns_every_category()
    {
        await CreateCategory("News");
        await CreateCategory("Tech");

        var categories = (await Categories.GetCategories()).Value!;

        // Sorted before comparing, as the order the service returns is not asserted.
        Assert.Equal(["News", "Tech"], categories.Select(c => c.Title).Order());
    }

    [Fact]
    public async Task RemoveCategory_is_refused_while_posts_use_it()
    {
        var used = await CreateCategory("News");
        var unused = await CreateCategory("Tech");
        await CreatePost("Hello", used);

        Assert.Equal("Categories with posts cannot be removed.", (await Categories.RemoveCategory(used)).Message);
        Assert.True((await Categories.RemoveCategory(unused)).IsSuccess);

        Assert.Equal("Category not found", (await Categories.GetCategoryById(unused)).Message);
        Assert.True((await Categories.GetCategoryById(used)).IsSuccess);
    }
}
