/*
 * Query asking for a post by its URL slug; an optional IP address, when given, lets the handler
 * record a visit.
 */
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.GetPostByUrlSlug;

internal class GetPostByUrlSlugRequest(string urlSlug, string? ipAddress = null, QueryOptions? options = null) : BaseQuery<GetPostDto>(options)
{
    public string UrlSlug { get; } = urlSlug;
    public string? IpAddress { get; } = ipAddress;
}
