/*
 * Builds the DomainException instances that Post throws. Each one is made from a resource key name
 * and the resource type holding that key, and a new exception is created on every call.
 */
using SeldeLia.DevKit.Blogging.Resources;
using SeldeLia.DevKit.Core.Exceptions;
using SeldeLia.DevKit.Core.Resources;
using SeldeLia.DevKit.Domain.Exceptions;

namespace SeldeLia.DevKit.Blogging.Domain.Posts;

internal static class PostExceptions
{
    /// <summary>
    /// nameof keeps the key string in step with the resource property name, so renaming the
    /// resource entry also updates the key.
    /// </summary>
    internal static DomainException TitleCannotBeEmpty()
        => new(nameof(BloggingResource.Post_Title_Cannot_Be_Empty), typeof(BloggingResource));
    
    /// <summary>
    /// Reuses the generic required-field message from CoreResource and fills its placeholder with
    /// the localized post-category label from BloggingResource.
    /// </summary>
    internal static DomainException CategoryCannotBeEmpty()
        => new(nameof(CoreResource.Required), typeof(CoreResource), 
            new List<MessagePlaceholder>
            {
                MessagePlaceholder.CreateResource(BloggingResource.Post_Category, typeof(BloggingResource))
            });
    
    internal static DomainException ContentCannotBeEmpty()
        => new(nameof(BloggingResource.Post_Content_Cannot_Be_Empty), typeof(BloggingResource));
    
    internal static DomainException UrlSlugCannotBeEmpty()
        => new(nameof(BloggingResource.Post_UrlSlug_Cannot_Be_Empty), typeof(BloggingResource));
    
    internal static DomainException InvalidUrlSlug()
        => new(nameof(BloggingResource.Post_Invalid_UrlSlug), typeof(BloggingResource));
    
    internal static DomainException PostNotFound()
        => new(nameof(BloggingResource.Post_Not_Found), typeof(BloggingResource));
    
    internal static DomainException UrlSlugAlreadyExists()
        => new(nameof(BloggingResource.Post_UrlSlug_Already_Exists), typeof(BloggingResource));
    
    internal static DomainException OnlyDraftPostsCanBeRemoved()
        => new(nameof(BloggingResource.Post_Only_Draft_Posts_Can_Be_Removed), typeof(BloggingResource));
}
