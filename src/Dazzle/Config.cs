namespace Dazzle
{
    /// <summary>
    /// Settings of the host program. The host sets them before it calls WebModulesController.GetInstance.
    /// </summary>
    public static class Config
    {
        public static bool AuthmanLiteSupported { get; set; }
        public static bool ConfigAccountFromSelfService { get; set; }
        public static bool SentrySupport { get; set; }
        public static string WebModulesURL { get; set; }
        public static string SentryEnv { get; set; }
        public static string BranchName { get; set; }
        public static string Version { get; set; }
        public static string ClientId { get; set; }
    }
}
