/*
 * Declares a serializable exception whose constructors each pass their message and inner exception
 * unchanged to the base Exception.
 */
using System;

namespace Lorvolin.RapidConfiguration.Barcode
{
    [Serializable]
    public class TooManyBarcodesException : Exception {
        public TooManyBarcodesException() { }

        public TooManyBarcodesException(string message) : base(message) { }

        public TooManyBarcodesException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Rebuilds the exception from serialized data, since Exception implements ISerializable
        /// and deserialization calls this constructor.
        /// </summary>
        protected TooManyBarcodesException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
