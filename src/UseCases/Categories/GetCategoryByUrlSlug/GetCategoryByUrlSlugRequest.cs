/*
 * Query asking for one category by its URL slug, answered with a GetCategoryDto; options default
 * to null.
 */
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.GetCategoryByUrlSlug;

internal class GetCategoryByUrlSlugRequest(string urlSlug, QueryOptions? options = null) : BaseQuery<GetCategoryDto>(options)
{
    public string UrlSlug { get; } = urlSlug;
}
