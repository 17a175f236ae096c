/*
 * Thrown when a received frame's CRC differs from the one computed over its payload.
 */
using System;

namespace MelvaTia.Exceptions
{
    public class CalculateCrcException : Exception
    {
        public CalculateCrcException(Exception e) : base("CRC of package not valid", e)
        {
        }

        public CalculateCrcException()
        {
        }
    }
}
