/*
 * Sale request with transaction type A1; the amount is zero-padded to 12 digits.
 */
namespace MelvaTia.Entity
{
    public class SaleRequest : BaseRequest
    {
        public SaleRequest(string amount) : base(amount.PadLeft(12, '0'), new byte[] { 0xA1 })
        {
           
        }
    }
}
