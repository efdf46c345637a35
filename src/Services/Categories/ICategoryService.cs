/*
 * Application operations on categories: create, update and remove return a CommandResult inside a
 * Result, and the reads by id, by slug or as a full list return category DTOs and take optional
 * QueryOptions.
 */
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Blogging.Services.Categories
{
    public interface ICategoryService
    {
        Task<Result<CommandResult>> CreateCategory(CreateCategoryDto input);
        /// <summary>
        /// The id picks the category and the DTO carries its new values.
        /// </summary>
        Task<Result<CommandResult>> UpdateCategory(string id, UpdateCategoryDto input);
        Task<Result<GetCategoryDto>> GetCategoryById(string id, QueryOptions? queryOptions = null);
        Task<Result<GetCategoryDto>> GetCategoryByUrlSlug(string urlSlug, QueryOptions? queryOptions = null);
        Task<Result<IEnumerable<GetCategoryDto>>> GetCategories(QueryOptions? queryOptions = null);
        Task<Result<CommandResult>> RemoveCategory(string id);
    }
}
