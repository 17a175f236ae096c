/*
 * Reply to a sale with cashback: adds tag F102 (CashBackAmount) to the base reply and requires it
 * alongside F101 before the reply counts as complete.
 */
using System.Text;

namespace MelvaTia.Entity
{
    public class SaleCashBackResponse : BaseResponse
    {
        public SaleCashBackResponse()
        {
        }

        public override bool AllFieldsPresent {
            get { return GetTagValueS("F101") != null && GetTagValueS("F101").Length > 0 &&
                             GetTagValueS("F102") != null && GetTagValueS("F102").Length > 0; }
        }

        public SaleCashBackResponse(BaseResponse br)
        {
            foreach (var tag in br.TagDictionary)
            {
                TagDictionary.Add(tag.Key, tag.Value);
            }
        }
        public SaleCashBackResponse(QuanorioMessage br)
        {
            foreach (var tag in br.TagDictionary)
            {
                TagDictionary.Add(tag.Key, tag.Value);
            }
        }
        public string CashBackAmount
        {
            // Requires F102 to be present: GetTagValue returns null for an absent tag, and
            // ASCII.GetString does not accept null.
            get { return Encoding.ASCII.GetString(GetTagValue("F102")); }
            set { AddTag("F102", Encoding.ASCII.GetBytes(value)); }
        }
    }
}
