/*
 * Models a blog post with a title, markdown content, a status and a category, and generates its
 * slug from the title. Create and Update assign every field and validate through CheckPolicies.
 * They then add a PostCreated or PostUpdated event carrying all fields and record the event name
 * with TrackChange. Remove is allowed only for drafts, and GetFeaturedImageUrl reads the first
 * markdown image in the content.
 */
using System.Text.RegularExpressions;
using SeldeLia.DevKit.Blogging.Domain.ValueObjects;
using SeldeLia.DevKit.Core.Extensions;
using SeldeLia.DevKit.Domain.Entities;

namespace SeldeLia.DevKit.Blogging.Domain.Posts;

public sealed class Post : AggregateRoot
{
    private Post(IPostRepository postRepository, string title, string content, PostStatus status, string categoryId)
    {
        Title = title;
        Content = content;
        UrlSlug = UrlSlug.Create(title);
        Status = status;
        CategoryId = categoryId;
        
        CheckPolicies(postRepository);

        AddDomainEvent(new PostCreated(
            Id,
            Title,
            Content,
            UrlSlug.Value,
            Status,
            CategoryId
        ));
        
        TrackChange(nameof(PostCreated));
    }
  
    
    public string Title { get; private set; }
    public string Content { get; private set; }
    public UrlSlug UrlSlug { get; private set; }
    public PostStatus Status { get; private set; }
    public string CategoryId { get; private set; }
    
    public static Post Create(IPostRepository postRepository, string title, string content, PostStatus status, string categoryId)
        => new(postRepository, title, content, status, categoryId);

    public void Update(IPostRepository postRepository, string title, string content, PostStatus status, string categoryId)
    {
        Title = title;
        Content = content;
        UrlSlug = UrlSlug.Create(title);
        Status = status;
        CategoryId = categoryId;
        
        CheckPolicies(postRepository);
        
        AddDomainEvent(new PostUpdated(
            Id,
            Title,
            Content,
            UrlSlug.Value,
            Status,
            CategoryId
        ));
        
        TrackChange(nameof(PostUpdated));
    }

    public void Remove()
    {
        // Any status other than Draft throws, so a post must be set back to Draft, for instance
        // through Update, before it can be removed.
        if (Status != PostStatus.Draft)
            throw PostExceptions.OnlyDraftPostsCanBeRemoved();
        
        AddDomainEvent(new PostRemoved(
            Id,
            Title,
            Content,
            UrlSlug.Value,
            Status,
            CategoryId
        ));
        
        TrackChange(nameof(PostRemoved));
    }

    public string GetFeaturedImageUrl()
    {
        if (Content.IsNullOrEmptyOrWhiteSpace())
            return string.Empty;
       
        // Match markdown image: ![image alt text](url_path)
        var pattern = @"!\[.*?\]\(([^)]+)\)";
        // Regex.Match returns only the first match. For "Hi ![cat](/img/a.png) ![b](/b.png)" group
        // 1 is "/img/a.png", and a URL always stops at its first ')' character.
        var match = Regex.Match(Content, pattern);
       
        if (!match.Success)
            return string.Empty;
       
        // Extract the URL of the first image
        return match.Groups[1].Value.Trim();
    }
    
    protected override void CheckInvariants()
    {
       
    }
    
    /// <summary>
    /// The checks run in the order title, category, slug uniqueness, content, so blank content is
    /// reported only after the repository query. Unlike categories, post titles are not checked for
    /// uniqueness here; only the slug is.
    /// </summary>
    private void CheckPolicies(IPostRepository postRepository)
    {
        if (Title.IsNullOrEmptyOrWhiteSpace())
        {
            throw PostExceptions.TitleCannotBeEmpty();
        }
        
        if (CategoryId.IsNullOrEmptyOrWhiteSpace())
        {
            throw PostExceptions.CategoryCannotBeEmpty();
        }

        if(postRepository.UrlSlugExists(UrlSlug, Id))
        {
            throw PostExceptions.UrlSlugAlreadyExists();
        }
        
        if (Content.IsNullOrEmptyOrWhiteSpace())
        {
            throw PostExceptions.ContentCannotBeEmpty();
        }
    }
}
