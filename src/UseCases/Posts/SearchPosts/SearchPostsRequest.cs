/*
 * Query for one page of posts, filtered by optional status, search term, category and date range
 * and shaped by page number, page size and sort order. It is answered with a page of GetPostDto
 * plus a total count.
 */
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Contracts.Dtos;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.SearchPosts;

internal class SearchPostsRequest(
    PostStatus? status,
    string? term,
    string? categoryId,
    int pageNumber,
    int recordsPerPage,
    SortOrder sortOrder,
    DateTime? fromDateTime,
    DateTime? toDateTime,
    QueryOptions? options = null)
    : BaseQuery<SearchOutputDto<GetPostDto>>(options)
{
    /// <summary>
    /// CategoryId is the only settable property, so it can be changed after the request is built.
    /// </summary>
    public string? CategoryId { get; set; } = categoryId;
    public PostStatus? Status { get; } = status;
    public SortOrder SortOrder { get; } = sortOrder;
    public string? Term { get; } = term;
    public int RecordsPerPage { get; } = recordsPerPage;
    public int PageNumber { get; } = pageNumber;
    public DateTime? FromDateTime { get; } = fromDateTime;
    public DateTime? ToDateTime { get; } = toDateTime;
}
