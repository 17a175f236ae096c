/*
 * Thrown after the device keeps refusing a request or keeps sending frames with a bad CRC.
 */
using System;

namespace MelvaTia.Exceptions
{
    class DataSendingError : Exception
    {
        public DataSendingError(Exception e) : base("Can not pass Data to host:", e)
        {
        }

        public DataSendingError()
        {
        }
    }
}
