/*
 * Post search input that adds an optional status and a category id to the shared search fields.
 */
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Contracts.Dtos;

namespace SeldeLia.DevKit.Blogging.Dtos.Posts;

public class SearchPostsDto : SearchInputDto
{
    public PostStatus? Status { get; set; }
    public string CategoryId { get; set; }
}
