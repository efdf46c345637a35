/*
 * Creates a category and reports its new id. The domain factory builds the category with access to
 * the repository. The category is then stored, and its domain events are published through the
 * base command handler.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.CreateCategory;

internal class CreateCategoryRequest : BaseCommand
{
    public string Title { get; }

    public CreateCategoryRequest(string title)
    {
        Title = title;
    }
}

internal class CreateCategoryUseCase : BaseCommandHandler, IRequestHandler<CreateCategoryRequest, CommandResult>
{
    private readonly ICategoryRepository _categoryRepository;

    public CreateCategoryUseCase(
        ICategoryRepository categoryRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<CreateCategoryUseCase> logger) : base(requestDispatcher, logger)
    {
        _categoryRepository = categoryRepository;
    }

    public async Task<CommandResult> Handle(CreateCategoryRequest request, CancellationToken cancellationToken)
    {
        // The repository is handed to the factory as well as used for storage, so whatever rules
        // Create enforces can read existing categories.
        var category = Category.Create(_categoryRepository, request.Title);

        await _categoryRepository.AddAsync(category);
        // Events are published only after AddAsync has finished, so a failed insert throws before
        // any event goes out.
        await PublishDomainEventsAsync(category.GetDomainEvents());

        // The message is an empty string, and the new category's id is the meaningful payload.
        return CommandResult.Create("", category.Id);
    }
}
