/*
 * Wraps any other failure while parsing a received frame, such as too few bytes.
 */
using System;

namespace MelvaTia.Exceptions
{
    public class DataParseException : Exception
    {
        public DataParseException(Exception e) : base("Can not parse Data", e)
        {
        }

        public DataParseException()
        {

        }
    }
}
