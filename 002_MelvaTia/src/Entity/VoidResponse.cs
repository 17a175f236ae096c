/*
 * Reply to a void, with no tags beyond the base reply; the constructors copy every tag entry from
 * a parsed message, sharing the value arrays.
 */
namespace MelvaTia.Entity
{
    public class VoidResponse : BaseResponse
    {
        public VoidResponse()
        {
        }
        public VoidResponse(BaseResponse br)
        {
            foreach (var tag in br.TagDictionary)
            {
                TagDictionary.Add(tag.Key, tag.Value);
            }
        }
        public VoidResponse(QuanorioMessage br)
        {
            foreach (var tag in br.TagDictionary)
            {
                TagDictionary.Add(tag.Key, tag.Value);
            }
        }
    }
}
