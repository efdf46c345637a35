/*
 * Builds blogging errors. The alias picks the kit's ApplicationException over
 * System.ApplicationException, which has the same name, and PostNotFound pairs its message code
 * with the blogging resource type.
 */
using ApplicationException = SeldeLia.DevKit.Application.Exceptions.ApplicationException;
using SeldeLia.DevKit.Blogging.Resources;

namespace SeldeLia.DevKit.Blogging.Exceptions;

internal static class BloggingExceptions
{
    internal static ApplicationException PostNotFound() =>
        new("Post_Not_Found", typeof(BloggingResource));
}
