/*
 * Command naming the post to delete by its id.
 */
using SeldeLia.DevKit.Application.Commands;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.RemovePost;

internal class RemovePostRequest(string postId) : BaseCommand
{
    public string PostId { get; } = postId;
}
