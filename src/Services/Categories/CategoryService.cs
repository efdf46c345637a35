/*
 * Turns category operations into dispatcher requests. Writes go out as commands and return a
 * CommandResult, while reads go out as queries that carry optional QueryOptions. Each method
 * copies only the fields its request needs out of the DTO or arguments, and the matching handler
 * does all the work.
 */
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Blogging.UseCases.Categories.CreateCategory;
using SeldeLia.DevKit.Blogging.UseCases.Categories.GetCategories;
using SeldeLia.DevKit.Blogging.UseCases.Categories.GetCategoryById;
using SeldeLia.DevKit.Blogging.UseCases.Categories.GetCategoryByUrlSlug;
using SeldeLia.DevKit.Blogging.UseCases.Categories.RemoveCategory;
using SeldeLia.DevKit.Blogging.UseCases.Categories.UpdateCategory;
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Blogging.Services.Categories;

internal class CategoryService : ApplicationService, ICategoryService
{
    public CategoryService(IRequestDispatcher requestDispatcher) : base(requestDispatcher)
    {
    }

    /// <summary>
    /// Only Title is taken from the DTO, and a null input throws NullReferenceException before
    /// anything is dispatched.
    /// </summary>
    public async Task<Result<CommandResult>> CreateCategory(CreateCategoryDto input)
    {
        return await _requestDispatcher
            .SendCommand(new CreateCategoryRequest(input.Title));
    }

    /// <summary>
    /// The id travels separately from the DTO, so the id always picks the target even if the body
    /// would suggest another one.
    /// </summary>
    public async Task<Result<CommandResult>> UpdateCategory(string id, UpdateCategoryDto input)
    {
        return await _requestDispatcher
            .SendCommand(new UpdateCategoryRequest(id, input.Title));
    }

    /// <summary>
    /// The lookup handler throws CategoryExceptions.CategoryNotFound when no category has this id,
    /// so callers never get a null DTO back.
    /// </summary>
    public async Task<Result<GetCategoryDto>> GetCategoryById(string id, QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetCategoryByIdRequest(id, queryOptions));
    }

    /// <summary>
    /// This request is handled by GetCategoryByUrlSlugUseCase, which throws the same not-found
    /// exception as the id lookup.
    /// </summary>
    public async Task<Result<GetCategoryDto>> GetCategoryByUrlSlug(string urlSlug, QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetCategoryByUrlSlugRequest(urlSlug, queryOptions));
    }

    public async Task<Result<IEnumerable<GetCategoryDto>>> GetCategories(QueryOptions queryOptions = null)
    {
        return await _requestDispatcher
            .SendQuery(new GetCategoriesRequest(queryOptions));
    }

    /// <summary>
    /// Removal is sent as a command with only the id, so any checks on the category happen in its
    /// handler.
    /// </summary>
    public async Task<Result<CommandResult>> RemoveCategory(string id)
    {
        return await _requestDispatcher
            .SendCommand(new RemoveCategoryRequest(id));
    }
}
