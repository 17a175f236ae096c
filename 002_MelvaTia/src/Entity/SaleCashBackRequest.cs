using System.Text;

namespace MelvaTia.Entity
{
    public class SaleCashBackRequest : BaseRequest
    {
        /// <summary>
        /// Transaction type A2. The amount and the cashback amount are zero-padded to 12 ASCII
        /// digits, so "500" becomes "000000000500".
        /// </summary>
        public SaleCashBackRequest(string amount, string cashBackAmount) : base(amount.PadLeft(12, '0'), new byte[] { 0xA2 })
        {
            AddTag(new byte[] { 0xF0, 0x05 }, Encoding.ASCII.GetBytes(cashBackAmount.PadLeft(12, '0')));
        }
    }
}
