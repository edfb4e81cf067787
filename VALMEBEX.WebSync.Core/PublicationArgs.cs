using System.ComponentModel;
using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Arguments for the Publish.Publication method.
    /// </summary>
    [DynamicParameterAttribute(ServerSettings.AllowEmptyChannelFilters, ServerSettings.AllowEmptyChannelFiltersExplanation, typeof(bool), false, false)]
    [DynamicParameterAttribute(ServerSettings.ClientsCachePositiveExpirationMinutes, ServerSettings.ClientsCachePositiveExpirationMinutesExplanation, typeof(int), false, false)]
    [DynamicParameterAttribute(ServerSettings.ClientsCacheNegativeExpirationMinutes, ServerSettings.ClientsCacheNegativeExpirationMinutesExplanation, typeof(int), false, false)]
    [DynamicParameterAttribute(ServerSettings.DomainKeysCachePositiveExpirationMinutes, ServerSettings.DomainKeysCachePositiveExpirationMinutesExplanation, typeof(int), false, false)]
    [DynamicParameterAttribute(ServerSettings.DomainKeysCacheRejectCachedClientMessages, ServerSettings.DomainKeysCacheRejectCachedClientMessagesExplanation, typeof(bool), false, false)]
    [DynamicParameterAttribute(ServerSettings.SchemasCacheNegativeExpirationMinutes, ServerSettings.SchemasCacheNegativeExpirationMinutesExplanation, typeof(int), false, false)]
    [DynamicParameterAttribute(ServerSettings.SchemasCachePositiveExpirationMinutes, ServerSettings.SchemasCachePositiveExpirationMinutesExplanation, typeof(int), false, false)]
    [DynamicParameterAttribute(ServerSettings.MaximumMonitorPublicationMessagesPerSecond, ServerSettings.MaximumMonitorPublicationMessagesPerSecondExplanation, typeof(int), false, false)]
    [DynamicParameterAttribute(ServerSettings.MaximumMonitorQueuedPublicationMessages, ServerSettings.MaximumMonitorQueuedPublicationMessagesExplanation, typeof(int), false, false)]
    [DynamicParameterAttribute(ServerSettings.LimitMonitorDomainUsageForAdministratorDomain, ServerSettings.LimitMonitorDomainUsageForAdministratorDomainExplanation, typeof(bool), false, true)]
    [DynamicParameterAttribute(ServerSettings.SynchronousTimeout, ServerSettings.SynchronousTimeoutExplanation, typeof(int), false, false)]
    public class PublicationArgs : PublisherInputArgs<PublicationCompleteArgs, PublicationExceptionArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="PublisherInputArgs{TComplete, TException}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<PublicationCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="PublisherInputArgs{TComplete, TException}.OnException"/> method.
        /// </summary>
        public override SingleCallback<PublicationExceptionArgs> OnException { get; set; }

        // _Publication is a fallback that the getter reads only when Publications is null or
        // empty.
        private Publication _Publication = null;
        // Only the Publications setter writes this field, so once it is set it is never null and
        // has no null entries.
        private Publication[] _Publications = null;

        /// <summary>
        /// Gets or sets information for a publication. The publication information is passed in as a batch
        /// operation to provide early exposure to server errors and reduce traffic to the server.
        /// </summary>
        [Browsable(false)]
        public Publication Publication
        {
            // Reads through the Publications property, so the first array element wins over
            // _Publication. If an empty array is assigned after Publication was set, the earlier
            // single value is still returned.
            get { return Publications != null && Publications.Length > 0 ? Publications[0] : _Publication; }
            set
            {
                // Unlike the output types, a null value is rejected here rather than clearing the
                // batch.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                else
                {
                    _Publication = value;
                    // Goes through the Publications setter, so the single value is checked again
                    // and replaces any earlier batch.
                    Publications = new Publication[] { _Publication };
                }
            }
        }

        /// <summary>
        /// Gets or sets information for a publication. The publication information is passed in as a batch
        /// operation to provide early exposure to server errors and reduce traffic to the server.
        /// </summary>
        public Publication[] Publications
        {
            get { return _Publications; }
            set
            {
                // Null is rejected, so once set, the batch can be replaced but never cleared. An
                // empty array passes.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                else
                {
                    // All elements are checked before assignment, so a null entry throws and
                    // leaves the previous batch in place.
                    foreach (var publication in value)
                    {
                        if (publication == null)
                        {
                            throw new ArgumentNullException();
                        }
                    }
                }

                // Reached only when the array and every element are non-null.
                _Publications = value;
            }
        }
    }
}
