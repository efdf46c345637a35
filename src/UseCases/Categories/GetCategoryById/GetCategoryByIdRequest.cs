/*
 * Fetches one category by id. The request holds the id, and the handler loads that category from
 * the repository. A miss becomes a domain exception instead of a null result, and a found category
 * is mapped to GetCategoryDto.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.GetCategoryById;

internal class GetCategoryByIdRequest : BaseQuery<GetCategoryDto>
{
    public string Id { get; }

    public GetCategoryByIdRequest(string id, QueryOptions options = null) : base(options)
    {
        Id = id;
    }
}

internal class GetCategoryByIdUseCase : BaseQueryHandler, IRequestHandler<GetCategoryByIdRequest, GetCategoryDto>
{
    private readonly ICategoryRepository _categoryRepository;

    public GetCategoryByIdUseCase(
        IMapper mapper,
        ICategoryRepository categoryRepository,
        ILogger<GetCategoryByIdUseCase> logger) : base(mapper, logger)
    {
        _categoryRepository = categoryRepository;
    }

    public async Task<GetCategoryDto> Handle(GetCategoryByIdRequest request, CancellationToken cancellationToken)
    {
        var category = await _categoryRepository.GetByIdAsync(request.Id);

        // Throwing here means every caller of GetCategoryById either receives a populated DTO or
        // sees CategoryNotFound, never null.
        if (category == null)
        {
            throw CategoryExceptions.CategoryNotFound();
        }

        return _mapper.Map<GetCategoryDto>(category);
    }
}
