/*
 * Gives a typed view of a parsed reply. Each property reads or writes one tag of the inherited
 * dictionary. Values are decoded as ASCII text, except CardType, which is kept as hex. A reply
 * received as a plain message is wrapped by the copying constructor, after which the properties
 * read the tags the device sent.
 */
using System.Text;

namespace MelvaTia.Entity
{
    public class BaseResponse : QuanorioMessage
    {
        internal bool _allFieldsPresent;
    
        public BaseResponse()
        {
        
        }

        /// <summary>
        /// True when tag F101 (Amount) holds at least one byte; SaleCashBackResponse overrides this
        /// to also require F102.
        /// </summary>
        public virtual bool AllFieldsPresent
        {
            get { return GetTagValueS("F101") != null && GetTagValueS("F101").Length > 0; }
        }


        /// <summary>
        /// Copies every tag entry of the given message; the value arrays are shared with it, not
        /// copied.
        /// </summary>
        public BaseResponse(QuanorioMessage br)
        {
            foreach (var tag in br.TagDictionary)
            {
                TagDictionary.Add(tag.Key, tag.Value);
            }
        }

        /// <summary>
        /// As for every property here, the getter returns null when the tag is absent. The setter
        /// goes through AddTag, so an empty string adds nothing and a tag already present throws
        /// ArgumentException. A null value throws from GetBytes.
        /// </summary>
        public string Amount
        {
            get { return GetTagValueS("F101");  }
            set { AddTag("F101", Encoding.ASCII.GetBytes(value)); }
        }

        public string ReceiptNumber
        {
            get { return GetTagValueS("F103"); }
            set { AddTag("F103", Encoding.ASCII.GetBytes(value)); }
        }

        public string ResponseCode
        {
            get { return GetTagValueS("F104"); }
            set { AddTag("F104", Encoding.ASCII.GetBytes(value)); }
        }

        public string Rrn
        {
            get { return GetTagValueS("F105"); }
            set { AddTag("F105", Encoding.ASCII.GetBytes(value)); }
        }

        public string AuthCode
        {
            get { return GetTagValueS("F106"); }
            set { AddTag("F106", Encoding.ASCII.GetBytes(value)); }
        }


        public string TerminalId
        {
            get { return GetTagValueS("F110"); }
            set { AddTag("F110", Encoding.ASCII.GetBytes(value)); }
        }

        public string MerchantId
        {
            get { return GetTagValueS("F111"); }
            set { AddTag("F111", Encoding.ASCII.GetBytes(value)); }
        }

        /// <summary>
        /// Stored as raw bytes parsed from a hex string and read back as lowercase hex, so setting
        /// "0A" reads back as "0a".
        /// </summary>
        public string CardType
        {
            get { return GetTagValueHexS("F112"); }
            set { AddTagHex("F112", value); }
        }

        public string CardNumber
        {
            get { return GetTagValueS("F113"); }
            set { AddTag("F113", Encoding.ASCII.GetBytes(value)); }
        }

        public string CardHolderName
        {
            get { return  GetTagValueS("F114"); }
            set { AddTag("F114", Encoding.ASCII.GetBytes(value)); }
        }

        public string CurrencyCode
        {
            get { return GetTagValueS("F115"); }
            set { AddTag("F115", Encoding.ASCII.GetBytes(value)); }
        }

        public string CardPresentedType
        {
            get { return GetTagValueS("F116"); }
            set { AddTag("F116", Encoding.ASCII.GetBytes(value)); }
        }

        public string PinEntryMode
        {
            get { return GetTagValueS("F117"); }
            set { AddTag("F117", Encoding.ASCII.GetBytes(value)); }
        }

      
    }
}
