using System.Reflection;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoStandIn;
using SeldeLia.DevKit.Application.Extensions;
using SeldeLia.DevKit.Blogging.Dtos.Categories;
using SeldeLia.DevKit.Blogging.Dtos.Posts;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Services.Analytics;
using SeldeLia.DevKit.Blogging.Services.Categories;
using SeldeLia.DevKit.Blogging.Services.Posts;
using SeldeLia.DevKit.Contracts.Models;
using SeldeLia.DevKit.Infrastructure.Database;
using SeldeLia.DevKit.Infrastructure.Mapping;

namespace SeldeLia.DevKit.Blogging.Tests;

/// <summary>
/// The module as a host joins it, on a fresh database of the MongoDB stand-in. The licence stand-in always refuses,
/// so this runs the registration that Startup.AddBloggingModule runs after its check: Startup's own steps and calls.
/// </summary>
public abstract class BloggingModule : IDisposable
{
    /// <summary>
    /// Started once for every class deriving from this one; isolation comes from the database name
    /// set below, not from separate servers.
    /// </summary>
    private static readonly MongoStandInServer Server = MongoStandInServer.Start();
    private readonly ServiceProvider _provider;
    private readonly IServiceScope _scope;

    protected BloggingModule()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        // A new GUID in "N" form, 32 hex digits without hyphens, names an empty database for each
        // test instance, so no test sees another's categories, posts or visits.
        services.AddSingleton(new MongoDbSettings { ConnectionString = Server.ConnectionString, DatabaseName = $"blog{Guid.NewGuid():N}" });
        services.AddSingleton(new ApplicationSettings { Default = { Url = "https://blog.test/" } });

        var startup = typeof(Startup);
        services.RegisterHandlers(startup);
        // Startup's private static steps are looked up by name and invoked in this order; a
        // renamed step makes GetMethod return null and the call throw.
        foreach (var step in new[] { "AddMongoDbContext", "AddDomainServices", "AddApplicationServices" })
        {
            startup.GetMethod(step, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [services]);
        }

        // MappingProfile is found by its full name, and the generic helper is made for it so
        // AutoMapper scans the module's assembly.
        typeof(MappingExtensions).GetMethod(nameof(MappingExtensions.AddMappingProfileFromAssemblyContaining))!
            .MakeGenericMethod(startup.Assembly.GetType("SeldeLia.DevKit.Blogging.Infrastructure.MappingProfile")!)
            .Invoke(null, [services]);
        services.RegisterBaseModule(startup.Assembly);
        services.AddValidatorsFromAssembly(startup.Assembly);

        _provider = services.BuildServiceProvider();
        _provider.UseBloggingModule();
        // One scope for the whole test, so the properties below resolve the same scoped instances
        // across calls.
        _scope = _provider.CreateScope();
    }

    protected IPostService Posts => Get<IPostService>();
    protected ICategoryService Categories => Get<ICategoryService>();
    protected IAnalyticsService Analytics => Get<IAnalyticsService>();

    protected T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    protected async Task<string> CreateCategory(string title)
    {
        var result = await Categories.CreateCategory(new CreateCategoryDto { Title = title });
        // The service's message becomes the failure text when creation is refused.
        Assert.True(result.IsSuccess, result.Message);
        return result.Value!.Id;
    }

    protected async Task<string> CreatePost(string title, string categoryId, PostStatus status = PostStatus.Published,
        string content = "Some content")
    {
        var result = await Posts.CreatePost(new CreatePostDto { Title = title, Content = content, Status = status, CategoryId = categoryId });
        Assert.True(result.IsSuccess, result.Message);
        return result.Value!.Id;
    }

    /// <summary>
    /// Moves every recorded visit back in time, as a visitor coming back later would see it.
    /// </summary>
    protected async Task AgeVisits(TimeSpan age)
    {
        var settings = Get<MongoDbSettings>();
        // Opens the visits collection directly as raw documents, bypassing the services.
        var visits = new MongoClient(settings.ConnectionString).GetDatabase(settings.DatabaseName).GetCollection<BsonDocument>("CB_PostVisits");
        foreach (var visit in await visits.Find(FilterDefinition<BsonDocument>.Empty).ToListAsync())
        {
            // Every visit gets the same time, now minus age, whatever it had before: calls with
            // 110 and then 130 minutes leave each visit 130 minutes old, not 240.
            visit["CreationTime"] = (DateTimeOffset.UtcNow - age).ToBsonDocument();
            await visits.ReplaceOneAsync(new BsonDocument("_id", visit["_id"]), visit);
        }
    }

    public void Dispose()
    {
        _scope.Dispose();
        _provider.Dispose();
    }
}
