/*
 * A domain event and MediatR notification carrying a new category's id, title and slug.
 */
using SeldeLia.DevKit.Domain.Events;
using MediatR;

namespace SeldeLia.DevKit.Blogging.Domain.Categories
{
    public record CategoryCreated(
        string CategoryId,
        string Title,
        string UrlSlug) : IDomainEvent, INotification;
}
