/*
 * Command carrying the id of the post to change and the full set of new values: title, content,
 * status and category id.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Blogging.Domain.Posts;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.UpdatePost;

internal class UpdatePostRequest(string id, string title, string content, PostStatus status, string categoryId) : BaseCommand
{
    public string Id { get; } = id;
    public string Title { get; } = title;
    public string Content { get; } = content;
    public PostStatus Status { get; } = status;
    public string CategoryId { get; } = categoryId;
}
