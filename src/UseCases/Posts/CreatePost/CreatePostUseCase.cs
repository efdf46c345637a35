/*
 * Handles the create-post command. It builds a new post through the domain factory, which also
 * receives the repository, then stores it, publishes the domain events the post collected and
 * returns its id.
 */
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Blogging.Domain.Posts;
using SeldeLia.DevKit.Core.Helpers;
using MediatR;
using Microsoft.Extensions.Logging;

namespace SeldeLia.DevKit.Blogging.UseCases.Posts.CreatePost;

internal class CreatePostUseCase : BaseCommandHandler, IRequestHandler<CreatePostRequest, CommandResult>
{
    private readonly IPostRepository _postRepository;

    public CreatePostUseCase(
        IPostRepository postRepository,
        IRequestDispatcher requestDispatcher,
        ILogger<CreatePostUseCase> logger) : base(requestDispatcher, logger)
    {
        _postRepository = postRepository;
    }

    public async Task<CommandResult> Handle(CreatePostRequest request, CancellationToken cancellationToken)
    {
        var post = Post.Create(
            _postRepository,
            request.Title,
            request.Content,
            request.Status,
            request.CategoryId);

        // Storing comes first, so events go out only for a post that was added; if AddAsync
        // throws, nothing is published.
        await _postRepository.AddAsync(post);
        
        // Dispatch domain events after successful business logic execution
        await PublishDomainEventsAsync(post.GetDomainEvents());
        
        return CommandResult.Create(id: post.Id);
    }
}
