/*
 * Creates the ApplicationException instances that UrlSlug throws for an empty or malformed slug.
 * The using alias binds the name to the DevKit type rather than to System.ApplicationException.
 */
using ApplicationException = SeldeLia.DevKit.Application.Exceptions.ApplicationException;
using SeldeLia.DevKit.Blogging.Resources;

namespace SeldeLia.DevKit.Blogging.Domain.ValueObjects;

internal static class UrlSlugExceptions
{
    internal static ApplicationException UrlSlugCannotBeEmpty()
        => new(nameof(BloggingResource.UrlSlug_Cannot_Be_Empty), typeof(BloggingResource));
    
    internal static ApplicationException InvalidUrlSlug()
        => new(nameof(BloggingResource.UrlSlug_Invalid_Format), typeof(BloggingResource));
}
