// Stand-in for the SeldeLia.DevKit framework (Contracts), which can't be had here: only what the blogging module uses.
using SeldeLia.DevKit.Core.Helpers;

namespace SeldeLia.DevKit.Contracts.Dtos
{
    public class GetEntityDto
    {
        public string Id { get; set; } = string.Empty;
    }

    /// <summary>
    /// Pages are 1-based.
    /// </summary>
    public class SearchInputDto
    {
        public string? Term { get; set; }
        public int PageNumber { get; set; } = 1;
        public int RecordsPerPage { get; set; } = 10;
        public SortOrder SortOrder { get; set; } = SortOrder.Descending;
        public DateTime? FromDateTime { get; set; }
        public DateTime? ToDateTime { get; set; }
    }

    public class SearchOutputDto<T>
    {
        public long TotalRecords { get; set; }
        public IEnumerable<T> Items { get; set; } = [];
    }
}

namespace SeldeLia.DevKit.Contracts.Models
{
    /// <summary>
    /// Given by the host.
    /// </summary>
    public class ApplicationSettings
    {
        public DefaultSettings Default { get; set; } = new();
    }

    public class DefaultSettings
    {
        /// <summary>
        /// The site's root URL.
        /// </summary>
        public string Url { get; set; } = string.Empty;
    }
}
