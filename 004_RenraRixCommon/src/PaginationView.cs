/*
 * Plain paging figures; no range check ties PageNumber to TotalItems and ItemsPerPage.
 */
namespace RenraRix.Common
{
    public class PaginationView
    {
        public int TotalItems { get; set; }
        public int PageNumber { get; set; }
        public int ItemsPerPage { get; set; }
        public int NumSelections { get; set; }
    }
}
