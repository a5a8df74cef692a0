/*
 * Counts the ads of each kind shown in this session; QuaroLorMain checks the counts against the
 * per-session limits of the frequency settings.
 */
namespace QuaroLor
{
    public class ShowStats
    {
        public int ExternalsShown;
        public int VideosShown;
        public int BannersShown;
    }
}
