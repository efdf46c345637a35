/*
 * Builds the domain exceptions for category rule breaks: each factory returns a new
 * DomainException carrying a message key and the BloggingResource type, so the message text comes
 * from resources and not from code.
 */
using SeldeLia.DevKit.Blogging.Resources;
using SeldeLia.DevKit.Domain.Exceptions;

namespace SeldeLia.DevKit.Blogging.Domain.Categories
{
    internal static class CategoryExceptions
    {
        /// <summary>
        /// The key string is the only link to the message text, so renaming a key here needs the
        /// same rename of the entry in BloggingResource.
        /// </summary>
        internal static DomainException TitleCannotBeEmpty()
        {
            return new(key: "Category_Title_Cannot_Be_Empty", resourceType: typeof(BloggingResource));
        }

        internal static DomainException UrlSlugCannotBeEmpty()
        {
            return new(key: "Category_UrlSlug_Cannot_Be_Empty", resourceType: typeof(BloggingResource));
        }

        internal static DomainException InvalidUrlSlug()
        {
            return new(key: "Category_Invalid_UrlSlug", resourceType: typeof(BloggingResource));
        }

        internal static DomainException CategoryNotFound()
        {
            return new(key: "Category_Not_Found", resourceType: typeof(BloggingResource));
        }

        /// <summary>
        /// Title and slug duplicates have separate keys, so a caller can report which of the two
        /// values clashed.
        /// </summary>
        internal static DomainException TitleAlreadyExists()
        {
            return new(key: "Category_Title_Already_Exists", resourceType: typeof(BloggingResource));
        }

        internal static DomainException UrlSlugAlreadyExists()
        {
            return new(key: "Category_UrlSlug_Already_Exists", resourceType: typeof(BloggingResource));
        }

        /// <summary>
        /// Its key describes removal refused while posts remain, the state that
        /// ICategoryRepository.HasPosts reports.
        /// </summary>
        internal static DomainException CategoryWithPostsCannotBeRemoved()
        {
            return new(key: "Category_With_Posts_Cannot_Be_Removed", resourceType: typeof(BloggingResource));
        }
    }
}
