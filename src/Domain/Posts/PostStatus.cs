/*
 * Lists a post's publication states; each Display attribute names a BloggingResource entry for the
 * member's localized label.
 */
using System.ComponentModel.DataAnnotations;

namespace SeldeLia.DevKit.Blogging.Domain.Posts
{
    /// <summary>
    /// The values are explicit, so stored numbers keep their meaning if members are reordered.
    /// </summary>
    public enum PostStatus
    {
        [Display(ResourceType = typeof(SeldeLia.DevKit.Blogging.Resources.BloggingResource), Name = "PostStatus_Draft")]
        Draft = 0,

        [Display(ResourceType = typeof(SeldeLia.DevKit.Blogging.Resources.BloggingResource), Name = "PostStatus_Published")]
        Published = 1,

        [Display(ResourceType = typeof(SeldeLia.DevKit.Blogging.Resources.BloggingResource), Name = "PostStatus_Unlisted")]
        Unlisted = 2,
    }
}
