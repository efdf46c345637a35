/*
 * Handles the category rename command. It loads the category and throws a not-found exception when
 * the id matches nothing. It then applies the new title through the domain Update method with the
 * repository, saves the changed category and publishes its collected domain events.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.UpdateCategory;

internal class UpdateCategoryUseCase : BaseCommandHandler, IRequestHandler<UpdateCategoryRequest, CommandResult>
{
    private readonly ICategoryRepository _categoryRepository;

    public UpdateCategoryUseCase(
        ICategoryRepository categoryRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<UpdateCategoryUseCase> logger) : base(requestDispatcher, logger)
    {
        _categoryRepository = categoryRepository;
    }

    public async Task<CommandResult> Handle(UpdateCategoryRequest request, CancellationToken cancellationToken)
    {
        var category = await _categoryRepository.GetByIdAsync(request.Id);
        
        if (category is null)
            throw CategoryExceptions.CategoryNotFound();

        category.Update(_categoryRepository, request.Title);
        
        // Saving comes before event publishing, so a failed update leaves no events published; the
        // result carries the category's id.
        await _categoryRepository.UpdateAsync(category);
        
        // Dispatch domain events after successful business logic execution
        await PublishDomainEventsAsync(category.GetDomainEvents());
        
        return CommandResult.Create(id: category.Id);
    }
}
