namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Publisher.Publication operations when they complete successfully.
    /// </summary>
    public class PublicationCompleteArgs : PublisherCompleteArgs
    {
        /// <summary>
        /// Publication and Publications share this array. Null clears it, and a single value
        /// becomes a one-element array.
        /// </summary>
        private Publication[] _Publications = null;

        /// <summary>
        /// Gets the publication information.
        /// </summary>
        public Publication Publication
        {
            get { return _Publications != null && _Publications.Length > 0 ? _Publications[0] : null; }
            set
            {
                if (value == null)
                {
                    _Publications = null;
                }
                else
                {
                    _Publications = new Publication[] { value };
                }
            }
        }

        /// <summary>
        /// Gets or sets publication information.
        /// </summary>
        public Publication[] Publications
        {
            get { return _Publications; }
            set
            {
                // There are no element checks here, so null entries and empty arrays are stored as
                // given.
                _Publications = value;
            }
        }
    }
}
