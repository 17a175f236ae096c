/*
 * Reply to a sale, with no tags beyond the base reply; both constructors copy every tag entry from
 * an already parsed message.
 */
namespace MelvaTia.Entity
{
    public class SaleResponse : BaseResponse
    {
        public SaleResponse()
        {
        }

        public SaleResponse(BaseResponse br)
        {
            foreach (var tag in br.TagDictionary)
            {
                TagDictionary.Add(tag.Key, tag.Value);
            }
        }
        public SaleResponse(QuanorioMessage br)
        {
            foreach (var tag in br.TagDictionary)
            {
                TagDictionary.Add(tag.Key, tag.Value);
            }
        }
    }
}
