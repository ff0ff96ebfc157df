using System;

using torneTec.Veos.Libraries.VeosCore.Exceptions;

namespace torneTec.Veos.Components.PersistenceManager.Exceptions
{
    /// <summary>
    /// Represents errors that occur during persistence version validation.
    /// </summary>
    public class PersistVersionNotSupportedException : VeosCoreException
    {
        /// <summary>
        /// Initialize the exception with a specific message.
        /// </summary>
        /// <param name="message">Message of <see cref="PersistVersionNotSupportedException"/>.</param>
        public PersistVersionNotSupportedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="PersistVersionNotSupportedException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or null if no inner exception is specified.</param>
        public PersistVersionNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initialize the exception with a specific message and an array object with zero or more objects to format.
        /// </summary>
        /// <param name="message">Format string of the exception message.</param>
        /// <param name="arguments">The arguments for the format string.</param>
        public PersistVersionNotSupportedException(string message, params object[] arguments)
            : base(string.Format(message, arguments))
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="PersistVersionNotSupportedException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">Format string of the exception message.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        /// <param name="arguments">The arguments for the format string.</param>
        public PersistVersionNotSupportedException(string message, Exception innerException, params object[] arguments)
            : base(string.Format(message, arguments), innerException)
        {
        }
    }
}
