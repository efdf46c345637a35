// Stand-in for the SeldeLia.DevKit framework (Domain), which can't be had here: only what the blogging module uses.
using MongoDB.Bson;
using SeldeLia.DevKit.Core.Exceptions;
using SeldeLia.DevKit.Core.Resources;

namespace SeldeLia.DevKit.Domain.Events
{
    public interface IDomainEvent;
}

namespace SeldeLia.DevKit.Domain.Entities
{
    using SeldeLia.DevKit.Domain.Events;

    public abstract class AggregateRoot
    {
        // Null on an aggregate loaded from the database: the driver runs no constructor or initialiser.
        private List<IDomainEvent>? _domainEvents;

        public string Id { get; protected set; } = ObjectId.GenerateNewId().ToString();

        /// <summary>
        /// Times are kept in UTC.
        /// </summary>
        public DateTimeOffset CreationTime { get; protected set; } = DateTimeOffset.UtcNow;
        public DateTimeOffset ModificationTime { get; protected set; } = DateTimeOffset.UtcNow;

        /// <summary>
        /// Moves on with every tracked change, for the optimistic concurrency check.
        /// </summary>
        public int Version { get; protected set; }

        protected void AddDomainEvent(IDomainEvent domainEvent) => (_domainEvents ??= []).Add(domainEvent);

        public IReadOnlyList<IDomainEvent> GetDomainEvents() => _domainEvents ?? [];

        protected void TrackChange(string change)
        {
            CheckInvariants();
            Version++;
            ModificationTime = DateTimeOffset.UtcNow;
        }

        protected abstract void CheckInvariants();
    }
}

namespace SeldeLia.DevKit.Domain.ValueObjects
{
    public abstract record BaseValueObject
    {
        protected abstract void CheckPolicies();
    }
}

namespace SeldeLia.DevKit.Domain.Services
{
    using SeldeLia.DevKit.Domain.Entities;

    public interface IBaseAggregateRepository<T> where T : AggregateRoot
    {
        Task<T?> GetByIdAsync(string id);
        Task<IEnumerable<T>> GetListAsync();
        Task AddAsync(T entity);
        Task UpdateAsync(T entity);

        /// <summary>
        /// Stores the entity only while its stored version is still versionReadBefore; fails otherwise.
        /// </summary>
        Task ConcurrencySafeUpdateAsync(T entity, int versionReadBefore);
        Task DeleteAsync(string id);
    }
}

namespace SeldeLia.DevKit.Domain.Exceptions
{
    /// <summary>
    /// Its message is the text stored under key in resourceType, with the placeholders formatted in.
    /// </summary>
    public class DomainException(string key, Type resourceType, IEnumerable<MessagePlaceholder>? placeholders = null)
        : Exception(ResourceText.Format(key, resourceType, placeholders));
}
