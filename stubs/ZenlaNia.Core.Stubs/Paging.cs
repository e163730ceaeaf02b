// Stand-in for the common module's paging contracts, which are not published.
namespace ZenlaNia.Core.CommonModule.Api.Requests
{
    public class PagedListRequest
    {
        public int Skip { get; set; }

        public int Take { get; set; }
    }
}

namespace ZenlaNia.Core.CommonModule.Api.Responses
{
    public class PagedResponse<T>
    {
        public List<T> Content { get; set; } = new();

        /// <summary>Zero-based page: Skip / Take.</summary>
        public int Page { get; set; }

        public int TotalElements { get; set; }
    }
}
