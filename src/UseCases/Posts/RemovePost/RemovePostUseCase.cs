/*
 * Handles the post delete command. It loads the post by id and throws a not-found exception when
 * it is missing. It then runs the domain Remove step, deletes the stored post, publishes the
 * events the post collected and returns its id.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.RemovePost;

internal class RemovePostUseCase : BaseCommandHandler, IRequestHandler<RemovePostRequest, CommandResult>
{
    private readonly IPostRepository _postRepository;

    public RemovePostUseCase(
        IPostRepository postRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<RemovePostUseCase> logger) : base(requestDispatcher, logger)
    {
        _postRepository = postRepository;
    }

    public async Task<CommandResult> Handle(RemovePostRequest request, CancellationToken cancellationToken)
    {
        var post = await _postRepository.GetByIdAsync(request.PostId);
        
        if (post is null)
            throw PostExceptions.PostNotFound();

        post.Remove();

        // Deletion comes before publishing, so if DeleteAsync throws, no events are published.
        await _postRepository.DeleteAsync(post.Id);
        
        // Dispatch domain events after successful business logic execution
        await PublishDomainEventsAsync(post.GetDomainEvents());
        
        return CommandResult.Create(id: post.Id);
    }
}
