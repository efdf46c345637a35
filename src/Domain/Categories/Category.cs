/*
 * Models a blog category whose title produces a URL slug. Create and Update follow the same flow:
 * assign Title and UrlSlug, run CheckPolicies for a non-blank title and for repository uniqueness
 * of title and slug, then add CategoryCreated or CategoryUpdated and record the event name through
 * TrackChange. Remove first asks the repository whether posts use this category, and only then
 * raises CategoryRemoved.
 */
using SeldeLia.DevKit.Blogging.Domain.ValueObjects;
using SeldeLia.DevKit.Core.Extensions;
using SeldeLia.DevKit.Domain.Entities;

namespace SeldeLia.DevKit.Blogging.Domain.Categories;

/// <summary>
/// Category - Aggregate Root
/// </summary>
public sealed class Category : AggregateRoot
{
    private Category(ICategoryRepository categoryRepository, string title)
    {
        Title = title;
        // The slug is built before the policy checks. A title with no letters or digits, such as "
        // !! ", yields an empty slug, so UrlSlug.Create throws before TitleCannotBeEmpty is
        // reached.
        UrlSlug = UrlSlug.Create(title);
        
        CheckPolicies(categoryRepository);

        AddDomainEvent(new CategoryCreated(
            Id,
            Title,
            UrlSlug.Value
        ));
        
        TrackChange(nameof(CategoryCreated));
    }
    
    /// <summary>
    /// Title
    /// </summary>
    public string Title { get; private set; } = default!;

    /// <summary>
    /// Url Slug
    /// </summary>
    public UrlSlug UrlSlug { get; private set; } = default!;
    
    
    /// <summary>
    /// Create
    /// </summary>
    /// <param name="categoryRepository"></param>
    /// <param name="title"></param>
    /// <returns></returns>
    public static Category Create(ICategoryRepository categoryRepository, string title) => new(categoryRepository, title);

    /// <summary>
    /// Update
    /// </summary>
    /// <param name="categoryRepository"></param>
    /// <param name="title"></param>
    public void Update(ICategoryRepository categoryRepository, string title)
    {
        Title = title;
        UrlSlug = UrlSlug.Create(title);
        
        // This runs after the new values are assigned because the checks read Title and UrlSlug.
        // If a check throws, no event is added and no change is tracked.
        CheckPolicies(categoryRepository);
        
        AddDomainEvent(new CategoryUpdated(
            Id,
            Title,
            UrlSlug.Value
        ));
        
        TrackChange(nameof(CategoryUpdated));
    }
    
    /// <summary>
    /// Remove
    /// </summary>
    public void Remove(ICategoryRepository categoryRepository)
    {
        // Removal is refused while the repository reports posts for this Id. Otherwise only an
        // event and a tracked change are recorded here.
        if (categoryRepository.HasPosts(Id))
        {
            throw CategoryExceptions.CategoryWithPostsCannotBeRemoved();
        }
        
        AddDomainEvent(new CategoryRemoved(
            Id,
            Title,
            UrlSlug.Value
        ));
        
        TrackChange(nameof(CategoryRemoved));
    }
    
    protected override void CheckInvariants()
    {
    }
    
    // Check Policies
    private void CheckPolicies(ICategoryRepository categoryRepository)
    {
        if (Title.IsNullOrEmptyOrWhiteSpace())
        {
            throw CategoryExceptions.TitleCannotBeEmpty();
        }
        
        if (categoryRepository.TitleExists(Title, Id))
        {
            throw CategoryExceptions.TitleAlreadyExists();
        }
        
        if (categoryRepository.UrlSlugExists(UrlSlug, Id))
        {
            throw CategoryExceptions.UrlSlugAlreadyExists();
        }
    }   
}
