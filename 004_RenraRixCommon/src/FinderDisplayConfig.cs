/*
 * Groups the header, results and filter display settings of a finder; the constructor creates all
 * three, so no section is null, though each section's strings start null.
 */
namespace RenraRix.Common
{
    public class FinderDisplayConfig
    {
        public FinderDisplayFilterConfig FilterConfig { get; set; }
        public FinderDisplayHeaderConfig HeaderConfig { get; set; }
        public FinderDisplayResultConfig ResultsConfig { get; set; }

        public FinderDisplayConfig()
        {
            HeaderConfig = new FinderDisplayHeaderConfig();
            ResultsConfig = new FinderDisplayResultConfig();
            FilterConfig = new FinderDisplayFilterConfig();
        }
    }
}
