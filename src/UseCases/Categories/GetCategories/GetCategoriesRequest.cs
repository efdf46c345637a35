/*
 * Lists every category. The request carries only the optional QueryOptions, and the handler loads
 * the full repository list and maps it to DTOs in one step.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.GetCategories;

internal class GetCategoriesRequest : BaseQuery<IEnumerable<GetCategoryDto>>
{
    public GetCategoriesRequest(QueryOptions options = null) : base(options)
    {
    }
}

internal class GetCategoriesUseCase : BaseQueryHandler, IRequestHandler<GetCategoriesRequest, IEnumerable<GetCategoryDto>>
{
    private readonly ICategoryRepository _categoryRepository;

    public GetCategoriesUseCase(
        IMapper mapper,
        ICategoryRepository categoryRepository,
        ILogger<GetCategoriesUseCase> logger) : base(mapper, logger)
    {
        _categoryRepository = categoryRepository;
    }

    public async Task<IEnumerable<GetCategoryDto>> Handle(GetCategoriesRequest request, CancellationToken cancellationToken)
    {
        // GetListAsync is called with no arguments, so the query has no filtering or paging, and
        // QueryOptions is not read here.
        var categories = await _categoryRepository.GetListAsync();

        // AutoMapper maps the whole collection at once, so an empty repository gives an empty
        // sequence rather than an error.
        return _mapper.Map<IEnumerable<GetCategoryDto>>(categories);
    }
}
