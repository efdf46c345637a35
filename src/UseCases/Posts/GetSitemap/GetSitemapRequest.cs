/*
 * Query for the sitemap entries, answered with a sequence of GetSitemapDto; options default to
 * null.
 */
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.GetSitemap;

internal class GetSitemapRequest(QueryOptions? options = null) : BaseQuery<IEnumerable<GetSitemapDto>>(options);
