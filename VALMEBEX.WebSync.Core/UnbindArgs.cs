using System.ComponentModel;
using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Input arguments for Client.Unbind.
    /// </summary>
    public class UnbindArgs : ClientInputArgs<UnbindCompleteArgs, UnbindFailureArgs, UnbindSuccessArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<UnbindCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnFailure"/> method.
        /// </summary>
        public override SingleCallback<UnbindFailureArgs> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnSuccess"/> method.
        /// </summary>
        public override SingleCallback<UnbindSuccessArgs> OnSuccess { get; set; }

        /// <summary>
        /// _Record is a fallback that the getter reads only when Records is null or empty.
        /// </summary>
        private Record _Record;
        private Record[] _Records;

        /// <summary>
        /// Gets or sets information for a record to unbind. The record information is passed in as a batch
        /// operation to provide early exposure to server errors and reduce traffic to the server.
        /// </summary>
        [Browsable(false)]
        public Record Record
        {
            get
            {
                // The first element of Records wins over _Record whenever the array has one.
                return Records != null && Records.Length > 0 ? Records[0] : _Record;
            }
            set
            {
                // Null throws, so neither Record nor Records can be cleared once set.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                else if (string.IsNullOrEmpty(value.Key))
                {
                    // "" and null keys are both rejected, before either field changes.
                    throw new ArgumentException("Records must have a key.");
                }

                _Record = value;
                // Goes through the Records setter, so the single record replaces any earlier
                // batch.
                Records = new Record[] { _Record };
            }
        }

        /// <summary>
        /// Gets or sets information for records to unbind. The record information is passed in as a batch
        /// operation to provide early exposure to server errors and reduce traffic to the server.
        /// </summary>
        public Record[] Records
        {
            get { return _Records; }
            set
            {
                // Null is rejected. An empty array passes, and Record then falls back to the last
                // single record set.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                // Every record is checked before storing, so a null or keyless entry throws and
                // the old batch stays.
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

                _Records = value;
            }
        }
    }
}
