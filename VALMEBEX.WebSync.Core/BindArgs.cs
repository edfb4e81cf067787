using System.ComponentModel;
using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Input arguments for Client.Bind.
    /// </summary>
    public class BindArgs : ClientInputArgs<BindCompleteArgs, BindFailureArgs, BindSuccessArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<BindCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnFailure"/> method.
        /// </summary>
        public override SingleCallback<BindFailureArgs> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnSuccess"/> method.
        /// </summary>
        public override SingleCallback<BindSuccessArgs> OnSuccess { get; set; }

        /// <summary>
        /// Record and Records share this one array, so setting either one replaces what the other
        /// returns.
        /// </summary>
        private Record[] _Records = null;

        /// <summary>
        /// Gets or sets a record to be bound.
        /// </summary>
        /// <value>A record.</value>
        [Browsable(false)]
        public Record Record
        {
            // Only the first element is exposed, and an empty array yields null just like an unset
            // one.
            get { return _Records != null && _Records.Length > 0 ? _Records[0] : null; }
            set
            {
                // Null clears the whole batch, not only the first record.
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

                    // A single record becomes a one-element batch and discards any records set
                    // before it.
                    _Records = new Record[] { value };
                }
            }
        }

        /// <summary>
        /// Gets or sets records to be bound. The records are passed in as a batch operation to provide early
        /// exposure to server errors and reduce traffic to the server. If rebinding a record, use the same
        /// key and update the data as desired.
        /// </summary>
        /// <value>An array of records.</value>
        public Record[] Records
        {
            get { return _Records; }
            set
            {
                // A null array is accepted and clears the batch. An empty array is stored as
                // given.
                if (value != null)
                {
                    // Every element is checked before anything is stored, so a null or keyless
                    // entry throws and leaves the previous batch untouched.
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

        /// <summary>
        /// Gets a value indicating if this is a rebind event.
        /// </summary>
        [Browsable(false)]
        internal bool Rebind { get; set; }
    }
}
