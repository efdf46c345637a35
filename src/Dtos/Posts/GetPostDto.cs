/*
 * A post as returned to callers: the base entity fields plus content, slug, status and featured
 * image URL.
 */
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Contracts.Dtos;

namespace SeldeLia.DevKit.Blogging.Dtos.Posts;

public class GetPostDto : GetEntityDto
{
    public string Title { get; set; }
    public string Content { get; set; }
    public string UrlSlug { get; set; }
    public PostStatus Status { get; set; }
    /// <summary>
    /// The category is nested as a full object here, while the create and update inputs carry only
    /// CategoryId.
    /// </summary>
    public GetCategoryDto Category { get; set; }
    public string FeaturedImageUrl { get; set; }
}
