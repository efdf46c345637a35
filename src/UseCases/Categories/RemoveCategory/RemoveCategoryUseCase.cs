/*
 * Handles the category delete command. It loads the category by id and throws a not-found
 * exception when none exists. It then runs the domain Remove step with the repository, deletes the
 * stored record and publishes the events the category collected.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.RemoveCategory;

internal class RemoveCategoryUseCase : BaseCommandHandler, IRequestHandler<RemoveCategoryRequest, CommandResult>
{
    private readonly ICategoryRepository _categoryRepository;

    public RemoveCategoryUseCase(
        ICategoryRepository categoryRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<RemoveCategoryUseCase> logger) : base(requestDispatcher, logger)
    {
        _categoryRepository = categoryRepository;
    }

    public async Task<CommandResult> Handle(RemoveCategoryRequest request, CancellationToken cancellationToken)
    {
        var category = await _categoryRepository.GetByIdAsync(request.Id);
        
        if (category is null)
            throw CategoryExceptions.CategoryNotFound();

        category.Remove(_categoryRepository);
        
        // Events are published only after the delete completes, so if DeleteAsync throws, none are
        // published; the result carries the removed category's id.
        await _categoryRepository.DeleteAsync(category.Id);
        
        // Dispatch domain events after successful business logic execution
        await PublishDomainEventsAsync(category.GetDomainEvents());
        
        return CommandResult.Create(id: category.Id);
    }
}
