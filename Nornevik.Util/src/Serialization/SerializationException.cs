using System;
using System.Runtime.Serialization;

namespace Nornevik.Util.Serialization
{
    /// <summary>
    /// Thrown when received data cannot be turned into the expected objects.
    /// </summary>
    [Serializable]
    public class SerializationException : Exception
    {
        public SerializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SerializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
