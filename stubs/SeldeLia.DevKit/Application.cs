// Stand-in for the SeldeLia.DevKit framework (Application), which can't be had here: only what the blogging module uses.
using System.Reflection;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Core.Resources;
using SeldeLia.DevKit.Domain.Events;
using SeldeLia.DevKit.Domain.Exceptions;
using SeldeLia.DevKit.Infrastructure.Services.LicenseValidator;

namespace SeldeLia.DevKit.Application.Exceptions
{
    /// <summary>
    /// Its message is the text stored under key in resourceType.
    /// </summary>
    public class ApplicationException(string key, Type resourceType) : Exception(ResourceText.Format(key, resourceType, null));
}

namespace SeldeLia.DevKit.Application.Services
{
    using ApplicationException = SeldeLia.DevKit.Application.Exceptions.ApplicationException;

    public interface IRequestDispatcher
    {
        Task<Result<T>> SendQuery<T>(Queries.BaseQuery<T> query);
        Task<Result<CommandResult>> SendCommand(Commands.BaseCommand command);
        Task Publish(INotification notification);
    }

    /// <summary>
    /// Sends requests through MediatR; a domain or application error becomes a failed Result with its message.
    /// </summary>
    internal class RequestDispatcher(IMediator mediator) : IRequestDispatcher
    {
        public Task<Result<T>> SendQuery<T>(Queries.BaseQuery<T> query) => Send(query);

        public Task<Result<CommandResult>> SendCommand(Commands.BaseCommand command) => Send(command);

        public Task Publish(INotification notification) => mediator.Publish(notification);

        private async Task<Result<T>> Send<T>(IRequest<T> request)
        {
            try
            {
                return Result<T>.Success(await mediator.Send(request));
            }
            catch (Exception e) when (e is DomainException or ApplicationException)
            {
                return Result<T>.Failure(e.Message);
            }
        }
    }

    public abstract class ApplicationService(IRequestDispatcher requestDispatcher)
    {
        protected readonly IRequestDispatcher _requestDispatcher = requestDispatcher;
    }
}

namespace SeldeLia.DevKit.Application.Commands
{
    using SeldeLia.DevKit.Application.Services;

    public abstract class BaseCommand : IRequest<CommandResult>;

    public abstract class BaseCommandHandler(IRequestDispatcher requestDispatcher, ILogger logger)
    {
        protected readonly ILogger _logger = logger;

        /// <summary>
        /// Publishes those events that are MediatR notifications.
        /// </summary>
        protected async Task PublishDomainEventsAsync(IEnumerable<IDomainEvent> domainEvents)
        {
            foreach (var notification in domainEvents.OfType<INotification>())
            {
                await requestDispatcher.Publish(notification);
            }
        }
    }
}

namespace SeldeLia.DevKit.Application.Queries
{
    using AutoMapper;

    public abstract class BaseQuery<T>(QueryOptions? options) : IRequest<T>
    {
        public QueryOptions? Options { get; } = options;
    }

    public abstract class BaseQueryHandler(IMapper mapper, ILogger logger)
    {
        protected readonly IMapper _mapper = mapper;
        protected readonly ILogger _logger = logger;
    }
}

namespace SeldeLia.DevKit.Application.Extensions
{
    using SeldeLia.DevKit.Application.Services;

    public static class ServiceCollectionExtensions
    {
        public static bool ValidateLicense(this IServiceCollection services, LicenseValidatorService.MODULES module, string moduleName)
            => LicenseValidatorService.IsLicensed(module, moduleName);

        /// <summary>
        /// Registers the MediatR handlers of the assembly that holds type.
        /// </summary>
        public static IServiceCollection RegisterHandlers(this IServiceCollection services, Type type)
            => services.AddMediatR(configuration => configuration.RegisterServicesFromAssembly(type.Assembly));

        /// <summary>
        /// What every module shares: the request dispatcher.
        /// </summary>
        public static IServiceCollection RegisterBaseModule(this IServiceCollection services, Assembly assembly)
        {
            services.TryAddScoped<IRequestDispatcher, RequestDispatcher>();
            return services;
        }
    }
}
