using System;

namespace torneTec.Veos.Libraries.VeosCore.Exceptions
{
    /// <summary>
    /// Represents the base of all errors of the simulation core.
    /// </summary>
    public class VeosCoreException : Exception
    {
        /// <summary>
        /// Initialize the exception with a specific message.
        /// </summary>
        /// <param name="message">Message of <see cref="VeosCoreException"/>.</param>
        public VeosCoreException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="VeosCoreException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or null if no inner exception is specified.</param>
        public VeosCoreException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
