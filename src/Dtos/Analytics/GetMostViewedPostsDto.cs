/*
 * Pairs a post's full details with the total number of views recorded for it.
 */
using SeldeLia.DevKit.Blogging.Dtos.Posts;

namespace SeldeLia.DevKit.Blogging.Dtos.Analytics;

public class GetMostViewedPostsDto
{
    public GetPostDto Post { get; set; }
    public long TotalViewsCount { get; set; }
}
