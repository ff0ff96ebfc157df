using System;

namespace torneTec.Veos.Libraries.VeosCore.Exceptions
{
    /// <summary>
    /// Represents errors that occur when the content of a persistence archive is not valid.
    /// </summary>
    public class VeosArchiveLoadException : VeosCoreException
    {
        /// <summary>
        /// Initialize the exception with a specific message.
        /// </summary>
        /// <param name="message">Message of <see cref="VeosArchiveLoadException"/>.</param>
        public VeosArchiveLoadException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="VeosArchiveLoadException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or null if no inner exception is specified.</param>
        public VeosArchiveLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
