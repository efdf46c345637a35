/*
 * Input for creating a post: title, content, status and the owning category, which is referenced
 * by its id.
 */
using SeldeLia.DevKit.Blogging.Domain.Posts;

namespace SeldeLia.DevKit.Blogging.Dtos.Posts;

public class CreatePostDto
{
    public string Title { get; set; }
    public string Content { get; set; }
    public PostStatus Status { get; set; }
    public string CategoryId { get; set; }
}
