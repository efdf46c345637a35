/*
 * Registers the blogging module's services in a dependency injection container and provides a
 * startup hook for the built provider. AddBloggingModule first checks the blogging license. If
 * that check fails it returns at once, so none of the module's handlers, repositories, services,
 * mappings or validators get registered. Otherwise it registers, in order, the request handlers,
 * database context, repositories, application services, mapping profiles, base module parts and
 * validators, each found from or tied to this assembly. The context, repositories and services are
 * scoped, so each scope shares one instance of each.
 */
using SeldeLia.DevKit.Application.Extensions;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Blogging.Domain.Categories;
using SeldeLia.DevKit.Blogging.Domain.Analytics;
using SeldeLia.DevKit.Blogging.Infrastructure;
using SeldeLia.DevKit.Blogging.Services.Posts;
using SeldeLia.DevKit.Blogging.Services.Categories;
using SeldeLia.DevKit.Blogging.Services.Analytics;
using SeldeLia.DevKit.Infrastructure.Mapping;
using SeldeLia.DevKit.Infrastructure.Services.LicenseValidator;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;

namespace SeldeLia.DevKit.Blogging;

public static class Startup
{
    public static void AddBloggingModule(this IServiceCollection services)
    {
        if(!services.ValidateLicense(LicenseValidatorService.MODULES.BLOGGING, "Blogging"))
            return;
        
        services.RegisterHandlers(typeof(Startup));
        services.AddMongoDbContext();
        services.AddDomainServices();
        services.AddApplicationServices();
        services.AddMappingProfileFromAssemblyContaining<MappingProfile>();
        services.RegisterBaseModule(typeof(Startup).Assembly);
        services.AddValidatorsFromAssembly(typeof(Startup).Assembly);
    }
    
    public static void UseBloggingModule(this IServiceProvider serviceProvider)
    {
        // Only checks its argument: a null provider throws ArgumentNullException, and any other
        // provider returns with nothing done.
        ArgumentNullException.ThrowIfNull(serviceProvider, nameof(serviceProvider));
    }

    private static void AddMongoDbContext(this IServiceCollection services)
    {
        services.AddScoped<BloggingDbContext>();
    }
    
    private static void AddDomainServices(this IServiceCollection services)
    {
        // Domain repositories
        services.AddScoped<IPostRepository, PostRepository>();
        services.AddScoped<ICategoryRepository, CategoryRepository>();
        services.AddScoped<IPostVisitRepository, PostVisitRepository>();
    }
    
    private static void AddApplicationServices(this IServiceCollection services)
    {
        // Application services (use cases)
        services.AddScoped<IPostService, PostService>();
        services.AddScoped<ICategoryService, CategoryService>();
        services.AddScoped<IAnalyticsService, AnalyticsService>();
    }
}
