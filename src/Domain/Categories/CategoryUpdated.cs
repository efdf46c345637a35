/*
 * A domain event and MediatR notification carrying an updated category's id, title and slug.
 */
using SeldeLia.DevKit.Domain.Events;
using MediatR;

namespace SeldeLia.DevKit.Blogging.Domain.Categories
{
    public record CategoryUpdated(
        string CategoryId,
        string Title,
        string UrlSlug) : IDomainEvent, INotification;
}
