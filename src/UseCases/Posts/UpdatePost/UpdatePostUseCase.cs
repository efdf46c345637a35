/*
 * Handles the post update command. It loads the post and throws a not-found exception when it is
 * missing. It applies the new values through the domain Update method and saves through
 * ConcurrencySafeUpdateAsync with the loaded version. It then publishes the post's collected
 * events and returns its id.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Domain.Services;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.UpdatePost;

internal class UpdatePostUseCase : BaseCommandHandler, IRequestHandler<UpdatePostRequest, CommandResult>
{
    private readonly IPostRepository _postRepository;

    public UpdatePostUseCase(
        IPostRepository postRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<UpdatePostUseCase> logger) : base(requestDispatcher, logger)
    {
        _postRepository = postRepository;
    }

    public async Task<CommandResult> Handle(UpdatePostRequest request, CancellationToken cancellationToken)
    {
        var post = await _postRepository.GetByIdAsync(request.Id);
        
        if (post is null) 
            throw PostExceptions.PostNotFound();
        
        // The version is read before Update runs, so the value passed to
        // ConcurrencySafeUpdateAsync is the one the post had when loaded, whatever Update does to
        // the post.
        var version = post.Version;
        
        post.Update(_postRepository, request.Title, request.Content, request.Status, request.CategoryId);
        
        await _postRepository.ConcurrencySafeUpdateAsync(post, version);
        
        // Dispatch domain events after successful business logic execution
        await PublishDomainEventsAsync(post.GetDomainEvents());
        
        return CommandResult.Create(id: post.Id);
    }
}
