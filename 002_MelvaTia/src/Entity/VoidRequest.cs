/*
 * Void request, type A3; the amount is sent without zero padding.
 */
namespace MelvaTia.Entity
{
    public class VoidRequest : BaseRequest
    {
        public VoidRequest(string amount) : base(amount, new byte[] { 0xA3 })
        {
            
        }
    }
}
