/*
 * Builds the tags every request shares: F000 with the byte 0xF9, F003 with the transaction type
 * bytes and F004 with the amount as ASCII digits.
 */
using System.Text;

namespace MelvaTia.Entity
{
    public abstract class BaseRequest : QuanorioMessage
    {
        protected BaseRequest(string amount, byte[] txnType)
        {
            AddTag(new byte[] { 0xF0, 0x00 }, new byte[] { 0xF9 });


            AddTag(new byte[] { 0xF0, 0x03 }, txnType);

            AddTag(new byte[]{0xF0, 0x04}, Encoding.ASCII.GetBytes(amount));
        }
        /// <summary>
        /// Adds only the amount tag F004, leaving out F000 and F003.
        /// </summary>
        protected BaseRequest(string amount)
        {

            AddTag(new byte[] { 0xF0, 0x04 }, Encoding.ASCII.GetBytes(amount));
        }

    }
}
