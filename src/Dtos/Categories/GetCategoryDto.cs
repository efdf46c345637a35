/*
 * A category as returned to callers: the base entity fields plus its title and URL slug.
 */
using SeldeLia.DevKit.Contracts.Dtos;

namespace SeldeLia.DevKit.Blogging.Dtos.Categories;

public class GetCategoryDto: GetEntityDto
{
    public string Title { get; set; }
    public string UrlSlug { get; set; }
}
