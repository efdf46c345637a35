/*
 * Command naming the category to delete by its id.
 */
using SeldeLia.DevKit.Application.Commands;

namespace SeldeLia.DevKit.Blogging.UseCases.Categories.RemoveCategory;

internal class RemoveCategoryRequest(string id) : BaseCommand
{
    public string Id { get; } = id;
}
