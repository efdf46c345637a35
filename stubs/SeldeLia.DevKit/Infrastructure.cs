// Stand-in for the SeldeLia.DevKit framework (Infrastructure), which can't be had here: only what the blogging module uses.
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;
using SeldeLia.DevKit.Core.Resources;
using SeldeLia.DevKit.Domain.Entities;
using SeldeLia.DevKit.Domain.Exceptions;
using SeldeLia.DevKit.Domain.Services;

namespace SeldeLia.DevKit.Infrastructure.Services.LicenseValidator
{
    /// <summary>
    /// Stand-in for the licence server: it always refuses.
    /// </summary>
    public static class LicenseValidatorService
    {
        public enum MODULES
        {
            BLOGGING
        }

        public static bool IsLicensed(MODULES module, string moduleName) => false;
    }
}

namespace SeldeLia.DevKit.Infrastructure.Mapping
{
    public static class MappingExtensions
    {
        /// <summary>
        /// Registers AutoMapper with the profiles of T's assembly.
        /// </summary>
        public static IServiceCollection AddMappingProfileFromAssemblyContaining<T>(this IServiceCollection services)
            => services.AddAutoMapper(typeof(T).Assembly);
    }
}

namespace SeldeLia.DevKit.Infrastructure.Database
{
    /// <summary>
    /// Given by the host.
    /// </summary>
    public class MongoDbSettings
    {
        public string ConnectionString { get; set; } = string.Empty;
        public string DatabaseName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Sets each IMongoCollection property of the derived context to the collection named prefix + property name,
    /// then creates the indexes.
    /// </summary>
    public abstract class MongoDbContext
    {
        private static readonly ConcurrentDictionary<string, MongoClient> Clients = new();

        static MongoDbContext()
        {
            BsonSerializer.TryRegisterSerializer(new DateTimeOffsetFieldsSerializer());
        }

        protected MongoDbContext(MongoDbSettings settings, string prefix)
        {
            var database = Clients.GetOrAdd(settings.ConnectionString, connectionString => new MongoClient(connectionString))
                .GetDatabase(settings.DatabaseName);
            var getCollection = typeof(IMongoDatabase).GetMethod(nameof(IMongoDatabase.GetCollection))!;
            foreach (var property in GetType().GetProperties())
            {
                if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(IMongoCollection<>))
                {
                    var documentType = property.PropertyType.GetGenericArguments()[0];
                    property.SetValue(this, getCollection.MakeGenericMethod(documentType).Invoke(database, [prefix + property.Name, null]));
                }
            }

            CreateIndexes();
        }

        protected abstract void CreateIndexes();
    }

    public abstract class MongoDbBaseAggregateRepository<T>(IMongoCollection<T> collection) : IBaseAggregateRepository<T>
        where T : AggregateRoot
    {
        public async Task<T?> GetByIdAsync(string id) => await collection.Find(x => x.Id == id).FirstOrDefaultAsync();

        public async Task<IEnumerable<T>> GetListAsync() => await collection.Find(FilterDefinition<T>.Empty).ToListAsync();

        public Task AddAsync(T entity) => collection.InsertOneAsync(entity);

        public Task UpdateAsync(T entity) => collection.ReplaceOneAsync(x => x.Id == entity.Id, entity);

        public async Task ConcurrencySafeUpdateAsync(T entity, int versionReadBefore)
        {
            var result = await collection.ReplaceOneAsync(x => x.Id == entity.Id && x.Version == versionReadBefore, entity);
            if (result.MatchedCount == 0)
            {
                throw new DomainException(nameof(CoreResource.Concurrency_Conflict), typeof(CoreResource));
            }
        }

        public Task DeleteAsync(string id) => collection.DeleteOneAsync(x => x.Id == id);
    }

    /// <summary>
    /// Stores a DateTimeOffset as { DateTime, Ticks, Offset, Year, Month, Day } and tells the driver so, so that its LINQ
    /// can filter, sort and group on those members. DateTime holds the UTC instant: aggregates keep their times in UTC.
    /// </summary>
    public class DateTimeOffsetFieldsSerializer : SerializerBase<DateTimeOffset>, IBsonDocumentSerializer
    {
        public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, DateTimeOffset value)
        {
            var writer = context.Writer;
            writer.WriteStartDocument();
            writer.WriteDateTime("DateTime", BsonUtils.ToMillisecondsSinceEpoch(value.UtcDateTime));
            writer.WriteInt64("Ticks", value.Ticks);
            writer.WriteInt32("Offset", (int)value.Offset.TotalMinutes);
            writer.WriteInt32("Year", value.Year);
            writer.WriteInt32("Month", value.Month);
            writer.WriteInt32("Day", value.Day);
            writer.WriteEndDocument();
        }

        public override DateTimeOffset Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            var document = BsonDocumentSerializer.Instance.Deserialize(context);
            return new DateTimeOffset(document["Ticks"].AsInt64, TimeSpan.FromMinutes(document["Offset"].AsInt32));
        }

        public bool TryGetMemberSerializationInfo(string memberName, out BsonSerializationInfo serializationInfo)
        {
            serializationInfo = memberName switch
            {
                "DateTime" => new BsonSerializationInfo(memberName, DateTimeSerializer.UtcInstance, typeof(DateTime)),
                "Year" or "Month" or "Day" => new BsonSerializationInfo(memberName, Int32Serializer.Instance, typeof(int)),
                _ => null!
            };
            return serializationInfo != null;
        }
    }
}
