/*
 * Resolves a category from its URL slug. The repository's slug lookup is used, and the result is
 * mapped to GetCategoryDto or turned into the same not-found exception that the id lookup throws.
 */
using AutoMapper;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.GetCategoryByUrlSlug;

internal class GetCategoryByUrlSlugUseCase : BaseQueryHandler, IRequestHandler<GetCategoryByUrlSlugRequest, GetCategoryDto>
{
    private readonly ICategoryRepository _categoryRepository;

    public GetCategoryByUrlSlugUseCase(
        IMapper mapper,
        ICategoryRepository categoryRepository,
        ILogger<GetCategoryByUrlSlugUseCase> logger) : base(mapper, logger)
    {
        _categoryRepository = categoryRepository;
    }

    public async Task<GetCategoryDto> Handle(GetCategoryByUrlSlugRequest request, CancellationToken cancellationToken)
    {
        // The slug is passed to the repository exactly as received.
        var category = await _categoryRepository.GetByUrlSlug(request.UrlSlug);

        // A null from the slug lookup becomes CategoryNotFound, so callers can handle a bad slug
        // and a bad id the same way.
        if (category == null)
        {
            throw CategoryExceptions.CategoryNotFound();
        }

        return _mapper.Map<GetCategoryDto>(category);
    }
}
