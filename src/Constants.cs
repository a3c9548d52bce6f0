namespace CustomBA
{
    public static class Constants
    {
        /// <summary>
        /// The answer for a blank site id or a response that does not confirm maintenance.
        /// </summary>
        public static readonly SiteIDResult SiteIDResultInvalid = new SiteIDResult(SiteIDResult.SiteIDResultEnum.invalid);
    }
}
