/*
 * Carries the records reported as unbound on success. Record and Records share one array, so
 * Record is only a single-record view of it, and both setters reject records without a key.
 */
using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Unbind operations when they have succeeded.
    /// </summary>
    public class UnbindSuccessArgs : ClientSuccessArgs
    {
        private Record[] _Records = null;

        /// <summary>
        /// Gets a record for a successful unbind operation.
        /// </summary>
        public Record Record
        {
            // Returns the first record, or null when the array is null or empty.
            get { return _Records != null && _Records.Length > 0 ? _Records[0] : null; }
            set
            {
                if (value == null)
                {
                    _Records = null;
                }
                else
                {
                    if (string.IsNullOrEmpty(value.Key))
                    {
                        throw new ArgumentException("Records must have a key.");
                    }

                    // Replaces any earlier batch with a one-element array; setting null clears
                    // Records too.
                    _Records = new Record[] { value };
                }
            }
        }

        /// <summary>
        /// Gets information for records that were unbound.
        /// </summary>
        public Record[] Records
        {
            get { return _Records; }
            set
            {
                if (value != null)
                {
                    // Every element is checked before assignment, so a bad entry throws and leaves
                    // the previous array unchanged.
                    foreach (var record in value)
                    {
                        if (record == null)
                        {
                            throw new ArgumentNullException();
                        }
                        else if (string.IsNullOrEmpty(record.Key))
                        {
                            throw new ArgumentException("Records must have a key.");
                        }
                    }
                }

                _Records = value;
            }
        }
    }
}
