/*
 * Carries the outcome of a site-id check: either a status from the enum, or the error status
 * together with a message.
 */
namespace CustomBA
{
    public class SiteIDResult
    {
        public enum SiteIDResultEnum
        {
            valid,
            invalid,
            unknown,
            expired,
            error
        }
        /// <summary>
        /// Null for results built from a status rather than a message.
        /// </summary>
        public string Error { get; private set; }
        public SiteIDResultEnum Result { get; private set; }

        public SiteIDResult(SiteIDResultEnum _result)
        {
            Result = _result;
        }

        public SiteIDResult(string error)
        {
            Result = SiteIDResultEnum.error;
            Error = error;
        }

    }
}
