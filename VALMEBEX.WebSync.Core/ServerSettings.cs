/*
 * Defines the WebSync server setting names as string constants, each paired with an Explanation
 * constant holding its one-line description. The pairs fit the name and explanation arguments of
 * DynamicParameterAttribute. Each name's value is the same text as its identifier.
 */
namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Names and explanations of the WebSync server settings.
    /// </summary>
    public static class ServerSettings
    {
        /// <summary>
        /// The string value is the setting's name; the identifier can be renamed without changing
        /// it, but editing the string gives a different name.
        /// </summary>
        public const string AllowEmptyChannelFilters = "AllowEmptyChannelFilters";
        public const string AllowEmptyChannelFiltersExplanation = "Whether a publication may be sent to a channel filter that matches no channel.";
        /// <summary>
        /// Positive and negative expirations are separate settings, so, per their explanations, a
        /// client that was found and one that was not may be kept for different numbers of minutes.
        /// </summary>
        public const string ClientsCachePositiveExpirationMinutes = "ClientsCachePositiveExpirationMinutes";
        public const string ClientsCachePositiveExpirationMinutesExplanation = "Minutes a client that was found stays in the clients cache.";
        public const string ClientsCacheNegativeExpirationMinutes = "ClientsCacheNegativeExpirationMinutes";
        public const string ClientsCacheNegativeExpirationMinutesExplanation = "Minutes a client that was not found stays in the clients cache.";
        public const string DomainKeysCachePositiveExpirationMinutes = "DomainKeysCachePositiveExpirationMinutes";
        public const string DomainKeysCachePositiveExpirationMinutesExplanation = "Minutes a domain key that was found stays in the domain keys cache.";
        /// <summary>
        /// The domain keys cache has only a positive expiration here, plus this yes-or-no setting
        /// on rejecting messages.
        /// </summary>
        public const string DomainKeysCacheRejectCachedClientMessages = "DomainKeysCacheRejectCachedClientMessages";
        public const string DomainKeysCacheRejectCachedClientMessagesExplanation = "Whether messages from clients of a domain key rejected in the cache are rejected.";
        public const string SchemasCacheNegativeExpirationMinutes = "SchemasCacheNegativeExpirationMinutes";
        public const string SchemasCacheNegativeExpirationMinutesExplanation = "Minutes a schema that was not found stays in the schemas cache.";
        public const string SchemasCachePositiveExpirationMinutes = "SchemasCachePositiveExpirationMinutes";
        public const string SchemasCachePositiveExpirationMinutesExplanation = "Minutes a schema that was found stays in the schemas cache.";
        /// <summary>
        /// The two monitor limits differ in kind: this one is a rate per second, the next a queue
        /// length.
        /// </summary>
        public const string MaximumMonitorPublicationMessagesPerSecond = "MaximumMonitorPublicationMessagesPerSecond";
        public const string MaximumMonitorPublicationMessagesPerSecondExplanation = "Most publication messages a second that are sent to a monitor.";
        public const string MaximumMonitorQueuedPublicationMessages = "MaximumMonitorQueuedPublicationMessages";
        public const string MaximumMonitorQueuedPublicationMessagesExplanation = "Most publication messages queued for a monitor.";
        public const string LimitMonitorDomainUsageForAdministratorDomain = "LimitMonitorDomainUsageForAdministratorDomain";
        public const string LimitMonitorDomainUsageForAdministratorDomainExplanation = "Whether monitoring is limited to the administrator's domain.";
        /// <summary>
        /// Unlike the cache expirations, which are in minutes, this timeout is in milliseconds, per
        /// its explanation.
        /// </summary>
        public const string SynchronousTimeout = "SynchronousTimeout";
        public const string SynchronousTimeoutExplanation = "Milliseconds a synchronous publication waits for the server.";
    }
}
