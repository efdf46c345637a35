/*
 * Command carrying everything needed to create a post: title, content, initial status and the id
 * of its category.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Blogging.Domain.Posts;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.CreatePost;

internal class CreatePostRequest(string title, string content, PostStatus status, string categoryId) : BaseCommand
{
    public string Title { get; } = title;
    public string Content { get; } = content;
    public PostStatus Status { get; } = status;
    public string CategoryId { get; } = categoryId;
}
