/*
 * Carries a page number and page size, defaulting to page 1 and ten items per page, with no checks
 * on either value.
 */
namespace TorneFen.CarUtils.Define
{
    public class PagerInfo
    {
        private int _Page = 1;
        public int Page
        {
            set { _Page = value; }
            get { return _Page; }
        }

        private int _PageSize = 10;
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
    }
}
