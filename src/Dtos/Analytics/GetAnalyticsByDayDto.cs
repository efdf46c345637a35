/*
 * Carries the view count for one day, with the date held as text.
 */
namespace SeldeLia.DevKit.Blogging.Dtos.Analytics;

public class GetAnalyticsByDayDto
{
    public string Date { get; set; }
    public long ViewsCount { get; set; }
}
