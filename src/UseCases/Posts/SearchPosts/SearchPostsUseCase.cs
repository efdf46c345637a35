/*
 * Handles the post search query. It fetches one page of matching posts and, separately, the count
 * of every post that matches the same filters. It then maps each post to a GetPostDto and attaches
 * its category when that category exists.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Contracts.Dtos;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.SearchPosts;

internal class SearchPostsUseCase(
    IMapper mapper, 
    IPostRepository postRepository,
    ICategoryRepository categoryRepository,
    ILogger<SearchPostsUseCase> logger)
    : BaseQueryHandler(mapper, logger), IRequestHandler<SearchPostsRequest, SearchOutputDto<GetPostDto>>
{
    private readonly IPostRepository _postRepository = postRepository;
    private readonly ICategoryRepository _categoryRepository = categoryRepository;

    public async Task<SearchOutputDto<GetPostDto>> Handle(SearchPostsRequest request, CancellationToken cancellationToken)
    {
        var posts = await _postRepository.SearchAsync(request.Status, request.Term, request.CategoryId, request.PageNumber, request.RecordsPerPage, request.SortOrder, request.FromDateTime, request.ToDateTime);
        // The count takes the filters but not the page or sort values, so page 2 at 10 per page
        // yields up to 10 items while TotalRecords stays the full match count.
        var totalRecords = await _postRepository.CountAsync(request.Status, request.Term, request.CategoryId, request.FromDateTime, request.ToDateTime);
        
        var postsDto = new List<GetPostDto>();
        foreach (var post in posts)
        {
            var postDto = _mapper.Map<GetPostDto>(post);
            
            // Load category information
            var category = await _categoryRepository.GetByIdAsync(post.CategoryId);
            if (category is not null)
            {
                postDto.Category = _mapper.Map<GetCategoryDto>(category);
            }
            
            postsDto.Add(postDto);
        }
        
        return new SearchOutputDto<GetPostDto>
        {
            TotalRecords = totalRecords,
            Items = postsDto
        };
    }
}
