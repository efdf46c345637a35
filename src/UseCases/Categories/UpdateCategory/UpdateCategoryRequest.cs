/*
 * Command carrying the id of the category to change and its new title.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Blogging.Domain.Posts;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.UpdateCategory;

internal class UpdateCategoryRequest(string id, string title) : BaseCommand
{
    public string Id { get; } = id;
    public string Title { get; } = title;
}
