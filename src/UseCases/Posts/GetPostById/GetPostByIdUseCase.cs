/*
 * Handles the post-by-id query. It loads the post and throws a not-found exception when it is
 * missing. It then maps the post to a GetPostDto, looks up the post's category and attaches it
 * mapped as a GetCategoryDto.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.GetPostById;

internal class GetPostByIdUseCase : BaseQueryHandler, IRequestHandler<GetPostByIdRequest, GetPostDto>
{
    private readonly IPostRepository _postRepository;
    private readonly ICategoryRepository _categoryRepository;

    public GetPostByIdUseCase(
        IMapper mapper, 
        IPostRepository postRepository,
        ICategoryRepository categoryRepository,
        ILogger<GetPostByIdUseCase> logger) : base(mapper, logger)
    {
        _postRepository = postRepository;
        _categoryRepository = categoryRepository;
    }

    public async Task<GetPostDto> Handle(GetPostByIdRequest request, CancellationToken cancellationToken)
    {
        var post = await _postRepository.GetByIdAsync(request.Id);
        
        if (post is null) 
            throw PostExceptions.PostNotFound();

        var postDto = _mapper.Map<GetPostDto>(post);
        
        // Load category information
        var category = await _categoryRepository.GetByIdAsync(post.CategoryId);
        // A missing category is not an error: the post is still returned, and Category keeps
        // whatever value the post mapping gave it.
        if (category is not null)
        {
            postDto.Category = _mapper.Map<GetCategoryDto>(category);
        }
        
        return postDto;
    }
}
