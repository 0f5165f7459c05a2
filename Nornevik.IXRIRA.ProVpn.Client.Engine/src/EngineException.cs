using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    /// <summary>
    /// Represents errors that occur within the client engine.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "Standard constructors are present.")]
    [Serializable]
    public class EngineException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineException"/> class.
        /// </summary>
        public EngineException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        public EngineException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineException"/> class
        /// with a specified error message and a reference to the
        /// inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason
        /// for the exception.</param>
        /// <param name="inner">The exception that is the cause of the
        /// current exception. If the innerException parameter is not
        /// a null reference, the current exception is raised in a
        /// catch block that handles the inner exception.</param>
        public EngineException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineException"/> class
        /// with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected EngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
