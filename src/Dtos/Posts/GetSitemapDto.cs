/*
 * One sitemap entry: the page URL, its last change time, a change frequency as text and a decimal
 * priority.
 */
namespace SeldeLia.DevKit.Blogging.Dtos.Posts;

public class GetSitemapDto
{
    public string Url { get; set; }
    public DateTime LastModified { get; set; }
    public string ChangeFrequency { get; set; }
    public decimal Priority { get; set; }
}
