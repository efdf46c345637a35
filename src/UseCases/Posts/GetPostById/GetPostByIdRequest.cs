/*
 * Query asking for one post by its id, answered with a GetPostDto; options default to null.
 */
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.GetPostById;

internal class GetPostByIdRequest(string id, QueryOptions? options = null) : BaseQuery<GetPostDto>(options)
{
    public string Id { get; } = id;
}
