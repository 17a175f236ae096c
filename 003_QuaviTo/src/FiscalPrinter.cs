/*
 * Parses fiscal device replies into small typed records and turns device error codes into text.
 * Each record constructor takes the reply already split into string fields, or the raw status
 * bytes. It checks the count or shape first and throws FiscalException when that does not fit,
 * then reads fields in a fixed order with a running index. FiscalPrinter itself holds connection,
 * retry and timing settings, plus the port it releases in Dispose. FiscalException stores the last
 * error code in a static field and builds its Message from the code and the static Language
 * setting.
 */
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using Tremol;

#region ECR
public sealed partial class FiscalPrinter : IDisposable {
	public sealed partial class SaleRecord {
        /// <summary>
        /// The empty constructor leaves every field at its default value.
        /// </summary>
        public SaleRecord() { }
        /// <summary>
        /// Sets only code, name, price and tax group, through their setters; department, quantity,
        /// discount, flags and date are not set here.
        /// </summary>
        public SaleRecord(int code, string name, decimal price, char taxGroup) {
            SetCode(code);
            SetName(name);
            SetPrice(price);
            SetTaxGroup(taxGroup);
        }
		int code;
		string name;
		decimal price;
		char taxGroup;
        int department;
        decimal quantity;
        decimal discount;
        int flags;
        DateTime date;
	}
	public sealed partial class DateResponse {
        public DateResponse(string[] c) {
            // Needs at least five fields with c[0] equal to the looked-up marker, else it throws
            // CommandCodeIsNotDecimal. Then c[1] to c[4] become number, count, total and date in
            // that order, so { marker, "12", "3", "450", d } gives number 12, count 3 and total
            // 450. Extra fields are ignored, and a non-numeric count field makes int.Parse throw
            // FormatException rather than FiscalException.
            if (c.Length < 5 || c[0] != ResourceTextLookup.LookupString(1106193332))
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
            int p = 1;
            SetNumber(int.Parse(c[p++]));
            SetCount(int.Parse(c[p++]));
            SetTotal(int.Parse(c[p++]));
            SetDate(ParseDate(c[p++]));
        }
		int number;
		int count;
		int total;
		DateTime date;
	}
	public sealed partial class ReceiptHeader {
        public ReceiptHeader(string[] c) {
            if (c.Length > 1) {
                int p = 0;
                // c[0] is compared with the looked-up marker text; any other value marks the
                // receipt as closed.
                SetOpened(c[p++] == ResourceTextLookup.LookupString(1106193340));
                // The amounts array is made with MaxAmounts (8) slots before the open check. A
                // closed header therefore still has eight zero amounts, and every other field
                // stays at its default.
                SetAmounts(new decimal[MaxAmounts]);
                if (!IsOpened())
                    return;
                // fieldCount counts the fields after the first one. Only 11, 15, 16 or 18 are
                // accepted, and any other count throws.
                int fieldCount = c.Length - 1;
                int amountCount;
                // The count decides how many amounts come before the seven option flags. For
                // example, with 12 fields in all, fieldCount is 11, so 1 amount is read.
                switch (fieldCount) {
                    case 11:
                        amountCount = 1;
                        break;
                    case 18:
                        amountCount = 3;
                        break;
                    case 15:
                    case 16:
                        amountCount = 5;
                        break;
                    default:
                        throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
                }
                // From here p walks the fields in order: number, amountCount amounts, seven
                // options, amount, then mode.
                SetNumber(int.Parse(c[p++]));
                int index = 0;
                // index is declared outside the loop so the tail loop below goes on filling
                // amounts where this one stopped.
                for (; index < amountCount; index++)
                    GetAmounts()[index] = ParseDecimal(c[p++]);
                SetOption1(c[p++] == ResourceTextLookup.LookupString(1106193340));
                SetOption2(c[p++] == ResourceTextLookup.LookupString(1106193340));
                SetOption3(c[p++] == ResourceTextLookup.LookupString(1106193340));
                SetOption4(c[p++] == ResourceTextLookup.LookupString(1106193340));
                SetOption5(c[p++] == ResourceTextLookup.LookupString(1106193340));
                SetOption6(c[p++] == ResourceTextLookup.LookupString(1106193340));
                SetOption7(c[p++] == ResourceTextLookup.LookupString(1106193340));
                SetAmount(ParseDecimal(c[p++]));
                // The enum cast accepts any integer, whether or not FiscalMode names it.
                SetMode((FiscalMode)int.Parse(c[p++]));
                // Leftover fields fill the rest of amounts until the array is full. With 19 fields
                // (fieldCount 18), 3 amounts are read and p is 14 after mode, so c[14] to c[18]
                // fill amounts[3] to amounts[7]. With 17 fields (16), one more amount goes into
                // amounts[5]. With 12 or 16 fields, none are left.
                while (p < c.Length && index < MaxAmounts)
                    GetAmounts()[index++] = ParseDecimal(c[p++]);
            } else
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
        }
		decimal amount;
		FiscalMode mode;
		bool opened;
		bool option1;
		bool option2;
		bool option3;
		bool option4;
		bool option5;
		bool option6;
		bool option7;
		int number;
		decimal[] amounts;
    }
	public sealed partial class ClockReply {
		public ClockReply(string[] c) {
            // Needs three fields. Unlike DateResponse there is no marker, and the date comes
            // first, followed by number and count.
            if (c.Length < 3)
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
            int p = 0;
            SetDate(ParseDate(c[p++]));
            SetNumber(int.Parse(c[p++]));
            SetCount(int.Parse(c[p++]));
        }
		DateTime date;
		int number;
        int count;
	}
	public sealed class ResponseLines {
        public ResponseLines(string[] c) {
            // Accepts exactly two fields, the first one character long and the second ten. The
            // array itself is kept, not copied.
            if (c.Length != 2 || c[0].Length != 1 || c[1].Length != 10)
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
            lines = c;
        }
		string[] lines;
	}
	public sealed class ItemEntry {
		public ItemEntry(string[] c) {
            if (c.Length < 3)
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
            SetNumber(int.Parse(c[0]));
            // Only the code is trimmed here; the label keeps any surrounding spaces. The other
            // constructor trims neither.
            SetCode(c[1].Trim());
            SetLabel(c[2]);
        }
		public ItemEntry(int number, string code, string label) {
            SetNumber(number);
            SetCode(code);
            SetLabel(label);
        }

        public int GetNumber() { return number; }
        public void SetNumber(int c) { number = c; }
		int number;
        public string GetCode() { return code; }
        public void SetCode(string c) { code = c; }
		string code;
        public string GetLabel() { return label; }
        public void SetLabel(string c) { label = c; }
		string label;
	}
	public sealed class IndexedDetail {
		public IndexedDetail(string[] c) {
			// There is no length check of its own. c[0] is skipped, c[1] is the index, and
			// PaymentRecord reads c[2] to c[8], throwing FiscalException when c has fewer than
			// nine entries.
			SetIndex(int.Parse(c[1]));
			SetDetails(new PaymentRecord(c, 2));
		}
        public int GetIndex() { return index; }
        public void SetIndex(int c) { index = c; }
		int index;
        public PaymentRecord GetDetails() { return details; }
        public void SetDetails(PaymentRecord c) { details = c; }
		PaymentRecord details;
	}
	public sealed class StatusFlags {
		public StatusFlags(string[] c) {
            // MinStatusFields is 7, so fields 0 to 6 always exist. A short reply throws
            // BadDeviceResponde, not the CommandCodeIsNotDecimal the other records use.
            if (c.Length < MinStatusFields)
                throw new FiscalException(ErrorCode.BadDeviceResponde);
            fields = c;
        }
		string[] fields;
		/// <summary>
		/// The command number is parsed again on every call, so a non-numeric fields[0] throws only
		/// when read.
		/// </summary>
		public int GetCommandNumber() { return int.Parse(fields[0]); }
		/// <summary>
		/// A flag is true only when its field starts with '1'; any other first character reads
		/// false, and an empty field throws IndexOutOfRangeException.
		/// </summary>
		public bool GetFlag1() { return fields[1][0] == '1'; }
        /// <summary>
        /// Writes into the stored array, which is the caller's own array, so the change is visible
        /// to whoever passed it in.
        /// </summary>
        public void SetFlag1(bool c) { fields[1] = c ? ResourceTextLookup.LookupString(1106193340) : ResourceTextLookup.LookupString(1106193316); }
		public bool GetFlag2() { return fields[2][0] == '1'; }
		public bool GetFlag3() { return fields[3][0] == '1'; }
		public bool GetFlag4() { return fields[4][0] == '1'; }
		public bool GetFlag5() { return fields[5][0] == '1'; }
		public bool GetFlag6() { return fields[6][0] == '1'; }
		/// <summary>
		/// Fields 7 to 9 are optional: when the reply is too short to have one, that flag reads as
		/// false.
		/// </summary>
		public bool GetFlag7() { return fields.Length > 7 && fields[7][0] == '1'; }
		public bool GetFlag8() { return fields.Length > 8 && fields[8][0] == '1'; }
		public bool GetFlag9() { return fields.Length > 9 && fields[9][0] == '1'; }
	}
	public sealed class StatusByte {
		public StatusByte(byte[] c) {
            // Four bytes cover every bit test on bytes 1 to 3; byte 5 is checked separately where
            // it is read.
            if (c.Length < 4)
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
            bytes = c;
        }
		byte[] bytes;
		/// <summary>
		/// The given bit of bytes[index], counted from the least significant bit. For example,
		/// HasBit(1, 5) tests bytes[1] &amp; 0x20.
		/// </summary>
		private bool HasBit(int index, int bit) { return (bytes[index] & (1 << bit)) != 0; }
		/// <summary>
		/// Only these eight bits have accessors; the other bits of bytes 1 to 3 are not exposed.
		/// </summary>
		public bool HasByte1Bit2() { return HasBit(1, 2); }
		public bool HasByte1Bit3() { return HasBit(1, 3); }
		public bool HasByte1Bit5() { return HasBit(1, 5); }
		public bool HasByte1Bit6() { return HasBit(1, 6); }
		public bool HasByte2Bit3() { return HasBit(2, 3); }
		public bool HasByte2Bit5() { return HasBit(2, 5); }
		public bool HasByte3Bit1() { return HasBit(3, 1); }
		public bool HasByte3Bit3() { return HasBit(3, 3); }
		/// <summary>
		/// Compares byte 0 with the character code of 'Y', which is 89.
		/// </summary>
		public bool HasMarkerY() { return bytes[0] == 'Y'; }
		/// <summary>
		/// Byte 5 is optional: with fewer than six bytes this returns false instead of throwing.
		/// </summary>
		public bool HasMarkerJ() { return bytes.Length >= 6 && bytes[5] == 'J'; }
	}
	public sealed class CashierRecord {
		public CashierRecord(string[] c) {
			if (c.Length < 6)
				throw new FiscalException(ErrorCode.BadDeviceResponde);
			// The first four fields are copied into a new array, so later changes to the elements
			// of c do not reach parts.
			SetParts(new string[4]);
			for (int p = 0; p < 4; p++)
				GetParts()[p] = c[p];
			SetLabel(c[4]);
            // Parsed with the invariant culture, so "12.50" reads as 12.50 whatever the machine's
            // regional settings.
            SetAmount(decimal.Parse(c[5], CultureInfo.InvariantCulture));
        }
		string[] parts;
        public string[] GetParts() { return parts; }
        public void SetParts(string[] c) { parts = c; }
        public string GetLabel() { return label; }
        public void SetLabel(string c) { label = c; }
		string label;
        public decimal GetAmount() { return amount; }
        public void SetAmount(decimal c) { amount = c; }
		decimal amount;
	}
	public sealed class PaymentRecord {
		public PaymentRecord(string[] c, int p) {
            // p is the offset of the first of seven fields, so c must hold at least p + 7 entries;
            // with p = 2 that means nine. p is a local copy, so the caller's offset does not move.
            if (c.Length < p + 7)
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
            SetKind(int.Parse(c[p++]));
            SetNumber(int.Parse(c[p++]));
            SetPrice(ParseDecimal(c[p++]));
            // Quantity goes through int.Parse, so a fractional value such as "1.5" throws
            // FormatException. Price, discount and vat go through ParseDecimal instead.
            SetQuantity(int.Parse(c[p++]));
            SetDiscount(ParseDecimal(c[p++]));
            SetDepartment(int.Parse(c[p++]));
            SetVat(ParseDecimal(c[p++]));
        }
        public int GetKind() { return kind; }
        public void SetKind(int c) { kind = c; }
		int kind;
        public int GetNumber() { return number; }
        public void SetNumber(int c) { number = c; }
		int number;
        public decimal GetPrice() { return price; }
        public void SetPrice(decimal c) { price = c; }
		decimal price;
        public int GetQuantity() { return quantity; }
        public void SetQuantity(int c) { quantity = c; }
		int quantity;
        public decimal GetDiscount() { return discount; }
        public void SetDiscount(decimal c) { discount = c; }
		decimal discount;
        public int GetDepartment() { return department; }
        public void SetDepartment(int c) { department = c; }
		int department;
        public decimal GetVat() { return vat; }
        public void SetVat(decimal c) { vat = c; }
		decimal vat;
	}
	public sealed class ErrorStatus {
		/// <summary>
		/// The default holds five zero bytes, so every bit test reads false and GetBaudRate returns
		/// 19200.
		/// </summary>
		public ErrorStatus() { Bytes = new byte[5]; }
		public ErrorStatus(byte[] c) { SetBytes(c); }
        public void SetBytes(byte[] c) {
            // Needs at least six bytes; null or a shorter array throws CommandCodeIsNotDecimal.
            // Assigning the public Bytes field directly skips this check.
            if (c == null || c.Length < 6)
                throw new FiscalException(ErrorCode.CommandCodeIsNotDecimal);
            // The first reply byte is dropped: a six-byte reply gives five bytes, with Bytes[0]
            // taken from c[1].
            Bytes = new byte[c.Length - 1];
            Array.Copy(c, 1, Bytes, 0, Bytes.Length);
        }
        /// <summary>
        /// The shift binds tighter than &amp;, so this reads as Bytes[index] &amp; (1 &lt;&lt; bit).
        /// </summary>
        bool HasBit(int index, int bit) { return (Bytes[index] & 1 << bit) != 0; }
		public bool HasByte0Bit0() { return HasBit(0, 0); }
		public bool HasByte0Bit1() { return HasBit(0, 1); }
		public bool HasByte0Bit2() { return HasBit(0, 2); }
		public bool HasByte0Bit3() { return HasBit(0, 3); }
		public bool HasByte0Bit4() { return HasBit(0, 4); }
		public bool HasByte0Bit5() { return HasBit(0, 5); }
		public bool HasByte0Bit6() { return HasBit(0, 6); }
		public bool HasByte1Bit0() { return HasBit(1, 0); }
		public bool HasByte1Bit1() { return HasBit(1, 1); }
		public bool HasByte1Bit3() { return HasBit(1, 3); }
		public bool HasByte1Bit4() { return HasBit(1, 4); }
		public bool HasByte1Bit5() { return HasBit(1, 5); }
		public bool HasByte1Bit6() { return HasBit(1, 6); }
		public bool HasByte2Bit0() { return HasBit(2, 0); }
		public bool HasByte2Bit1() { return HasBit(2, 1); }
		public bool HasByte2Bit2() { return HasBit(2, 2); }
		public bool HasByte2Bit3() { return HasBit(2, 3); }
		public bool HasByte3Bit0() { return HasBit(3, 0); }
		public bool HasByte3Bit1() { return HasBit(3, 1); }
		public bool HasByte3Bit2() { return HasBit(3, 2); }
		public bool HasByte3Bit3() { return HasBit(3, 3); }
		public bool HasByte3Bit4() { return HasBit(3, 4); }
		public bool HasByte3Bit5() { return HasBit(3, 5); }
		public bool HasByte4Bit6() { return HasBit(4, 6); }
		public bool HasByte3Bit6() { return HasBit(3, 6); }
		public bool HasByte4Bit0() { return HasBit(4, 0); }
		public bool HasByte4Bit1() { return HasBit(4, 1); }
		/// <summary>
		/// Bit 2 of Bytes[4] selects the rate: 0x04 gives 9600, and 0x00 gives 19200.
		/// </summary>
		public int GetBaudRate() { return HasBit(4, 2) ? 9600 : 19200; }
		public bool HasByte4Bit4() { return HasBit(4, 4); }
		public bool HasByte4Bit5() { return HasBit(4, 5); }
		public byte[] Bytes;
	}
	string name;


	public delegate void FrameHandler(byte[] bytes, int codePage, FrameArgs kind);
	/// <summary>
	/// Static, so one handler is shared by every FiscalPrinter; it starts as null.
	/// </summary>
	static FrameHandler frameHandler = null;
	public int SelectedCode = 38;
	public bool Enabled = true;
	public int Index = -1;
	/// <summary>
	/// Static and public, so a change applies to all instances.
	/// </summary>
	public static byte DefaultFlags = 2;
	public char Delimiter = ';';
	public byte[] Buffer;
	int retryCount = 10;
	int maxRetries = 3;
	/// <summary>
	/// MinStatusFields and MaxAmounts are the limits that StatusFlags and ReceiptHeader check
	/// against.
	/// </summary>
	static int MinStatusFields = 7;
	static int MaxAmounts = 8;

	/// <summary>
	/// Created once when the type is first initialised and shared by all instances. Code page 1252
	/// is the Windows Western European single-byte encoding.
	/// </summary>
	public static System.Text.Encoding TextEncoding = Encoding.GetEncoding(1252);

	static byte defaultByte = 0x00;
	public string LastCommand;
	public int Attempts;
	public Socket Connection;
	public bool Connected;
	internal bool Aborted = false;
	internal bool ResponsePending;
	public bool Disposed = false;
	byte sequence;
	public IPort Port = null;

	/// <summary>
	/// Sets this instance's language through SetLanguage; FiscalException.Language is a separate
	/// static value.
	/// </summary>
	public FiscalPrinter() {
		SetLanguage(ResourceTextLookup.LookupString(1106193301));
	}
	bool? pendingState = null;
	/// <summary>
	/// Disposed is never set here, so a second call runs ClosePort and disposes the port again.
	/// </summary>
	public void Dispose() {
		// Disposed is a public field, so once anything sets it to true, this returns before
		// touching the port.
		if (Disposed)
			return;
		// The port is closed before it is disposed; a null Port skips the dispose step.
		ClosePort();
		if (Port != null)
			Port.Dispose();
	}
	internal int ReadTimeoutMs = 2000;

	int pollIntervalMs = 200;
	internal int WriteDelayMs = 250;
}

public sealed class FiscalException : Exception {
    /// <summary>
    /// Every constructor writes this static, so it holds the code of the most recently created
    /// FiscalException in the process, whether or not that exception was thrown.
    /// </summary>
    public static ErrorCode LastError;
    /// <summary>
    /// An int code is cast to ErrorCode without checking that the value is defined.
    /// </summary>
    public FiscalException(int code) { Code = code; LastError = (ErrorCode)code; inner = null; }
	public FiscalException(ErrorCode code) { Code = (int)code; LastError = code; inner = null; }
	/// <summary>
	/// The inner exception is kept only in the private field and is not passed to the base class.
	/// InnerException therefore stays null, and GetBaseException is the way to reach it.
	/// </summary>
	public FiscalException(int code, Exception innerException) { Code = code; LastError = (ErrorCode)code; inner = innerException; }
	public FiscalException(ErrorCode code, Exception innerException) { Code = (int)code; LastError = code; inner = innerException; }
	/// <summary>
	/// Static, and Message is computed on each read. Changing this value therefore changes the text
	/// of every FiscalException, including ones already created.
	/// </summary>
	public static string Language = ResourceTextLookup.LookupString(1106193301);
	/// <summary>
	/// When no inner exception was given, this returns the exception itself.
	/// </summary>
	public override Exception GetBaseException() { return inner ?? this; }

	Exception inner;
	public int Code;
	public override string Message {
		get {
			// Language is compared with one looked-up value. On a match the first set of texts is
			// used; any other value falls through to the second set below.
			if (Language == ResourceTextLookup.LookupString(1106193120)) {
				if (Code == 0)
					return ResourceTextLookup.LookupString(1106194382);
				// Codes below 256 are split into two 4-bit halves: the high nibble picks the first
				// text and the low nibble picks the second. For example, 0x23 gives high[2] and low[3].
				if (Code < 256) {
                    string[] high = new[] { ResourceTextLookup.LookupString(1106194189), ResourceTextLookup.LookupString(1106194228), ResourceTextLookup.LookupString(1106194259), ResourceTextLookup.LookupString(1106194064), ResourceTextLookup.LookupString(1106194093), ResourceTextLookup.LookupString(1106194170), ResourceTextLookup.LookupString(1106194005), ResourceTextLookup.LookupString(1106194022), ResourceTextLookup.LookupString(1106193857), ResourceTextLookup.LookupString(1106193712), ResourceTextLookup.LookupString(1106193763), ResourceTextLookup.LookupString(1106193588), ResourceTextLookup.LookupString(1106193639), ResourceTextLookup.LookupString(1106193418), ResourceTextLookup.LookupString(1106193529), ResourceTextLookup.LookupString(1106191312) }, low = new[] { ResourceTextLookup.LookupString(1106194189), ResourceTextLookup.LookupString(1106191329), ResourceTextLookup.LookupString(1106191128), ResourceTextLookup.LookupString(1106191159), ResourceTextLookup.LookupString(1106191228), ResourceTextLookup.LookupString(1106190985), ResourceTextLookup.LookupString(1106190870), ResourceTextLookup.LookupString(1106190963), ResourceTextLookup.LookupString(1106190756), ResourceTextLookup.LookupString(1106190847), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335) };
					// Low nibbles 10 to 15 all map to one shared text. Code 0 never reaches this
					// line, because it returns above.
					return string.Format(ResourceTextLookup.LookupString(1106190648), high[Code >> 4], low[Code & 15]);
                }
                // Codes of 256 and above are matched by ErrorCode, and 14 of them are named here.
                // Any other code, including Reserved273 to Reserved275, gets the default text.
                switch ((ErrorCode)Code) {
                    case ErrorCode.PortTimeOut:
                        return ResourceTextLookup.LookupString(1106190669);
                    case ErrorCode.BadDeviceResponde:
                        return ResourceTextLookup.LookupString(1106190494);
                    case ErrorCode.InvalidResponde:
                        return ResourceTextLookup.LookupString(1106190551);
                    case ErrorCode.NoResponde:
                        return ResourceTextLookup.LookupString(1106190396);
                    case ErrorCode.WrongSocketPort:
                        return ResourceTextLookup.LookupString(1106192263);
                    case ErrorCode.WrongCustomerPCFormat:
                        return ResourceTextLookup.LookupString(1106192180);
                    case ErrorCode.CommandCodeIsNotDecimal:
                        return ResourceTextLookup.LookupString(1106192041);
                    case ErrorCode.ArgumentIsNotDecimal:
                        return ResourceTextLookup.LookupString(1106191962);
                    case ErrorCode.qchOneOfProductEasyPaymentNamesNotInit:
                        return ResourceTextLookup.LookupString(1106191799);
                    case ErrorCode.qchPackingNameNotInit:
                        return ResourceTextLookup.LookupString(1106191638);
                    case ErrorCode.qchCustomerTaxNumberNotInit:
                        return ResourceTextLookup.LookupString(1106191507);
                    case ErrorCode.qchQrCodeDataNoSet:
                        return ResourceTextLookup.LookupString(1106191590);
                    case ErrorCode.qchQrCodeDataNoInit:
                        return ResourceTextLookup.LookupString(1106191417);
                    case ErrorCode.CommandCodeIsLesThenDecimalZero:
                        return ResourceTextLookup.LookupString(1106191478);
                    default: return ResourceTextLookup.LookupString(1106197399);
                }
            }
			if (Code == 0)
				return ResourceTextLookup.LookupString(1106197438);
			// Uses the same nibble split as the first branch, with this branch's own tables; for
			// example, 0x15 gives high[1] and low[5].
			if (Code < 256) {
                var high = new[] { ResourceTextLookup.LookupString(1106194189), ResourceTextLookup.LookupString(1106197446), ResourceTextLookup.LookupString(1106197494), ResourceTextLookup.LookupString(1106197271), ResourceTextLookup.LookupString(1106197299), ResourceTextLookup.LookupString(1106197293), ResourceTextLookup.LookupString(1106197369), ResourceTextLookup.LookupString(1106197143), ResourceTextLookup.LookupString(1106197153), ResourceTextLookup.LookupString(1106197184), ResourceTextLookup.LookupString(1106197228), ResourceTextLookup.LookupString(1106196994), ResourceTextLookup.LookupString(1106197030), ResourceTextLookup.LookupString(1106197087), ResourceTextLookup.LookupString(1106197070), ResourceTextLookup.LookupString(1106196881) };
                var low = new[] { ResourceTextLookup.LookupString(1106194189), ResourceTextLookup.LookupString(1106196913), ResourceTextLookup.LookupString(1106196927), ResourceTextLookup.LookupString(1106196909), ResourceTextLookup.LookupString(1106196983), ResourceTextLookup.LookupString(1106196968), ResourceTextLookup.LookupString(1106196742), ResourceTextLookup.LookupString(1106196773), ResourceTextLookup.LookupString(1106196806), ResourceTextLookup.LookupString(1106196834), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335), ResourceTextLookup.LookupString(1106194335) };
				return string.Format(ResourceTextLookup.LookupString(1106196636), high[Code >> 4], low[Code & 15]);
			} else
				switch ((ErrorCode)Code) {
                    case ErrorCode.PortTimeOut:
						return ResourceTextLookup.LookupString(1106196667);
                    case ErrorCode.BadDeviceResponde:
						return ResourceTextLookup.LookupString(1106196650);
                    case ErrorCode.InvalidResponde:
						return ResourceTextLookup.LookupString(1106196678);
                    case ErrorCode.NoResponde: return ResourceTextLookup.LookupString(1106196713);
                    case ErrorCode.WrongSocketPort: return ResourceTextLookup.LookupString(1106196512);
                    case ErrorCode.WrongCustomerPCFormat: return ResourceTextLookup.LookupString(1106196587);
                    case ErrorCode.CommandCodeIsNotDecimal: return ResourceTextLookup.LookupString(1106198454);
                    case ErrorCode.ArgumentIsNotDecimal: return ResourceTextLookup.LookupString(1106198476);
                    case ErrorCode.qchOneOfProductEasyPaymentNamesNotInit: return ResourceTextLookup.LookupString(1106198299);
                    case ErrorCode.qchPackingNameNotInit: return ResourceTextLookup.LookupString(1106198316);
                    case ErrorCode.qchCustomerTaxNumberNotInit: return ResourceTextLookup.LookupString(1106198368);
                    case ErrorCode.qchQrCodeDataNoSet: return ResourceTextLookup.LookupString(1106198199);
                    case ErrorCode.qchQrCodeDataNoInit: return ResourceTextLookup.LookupString(1106198214);
                    case ErrorCode.CommandCodeIsLesThenDecimalZero: return ResourceTextLookup.LookupString(1106198251);
                    // The three Reserved codes have their own text only in this branch.
                    case ErrorCode.Reserved273: return ResourceTextLookup.LookupString(1106198029);
                    case ErrorCode.Reserved274: return ResourceTextLookup.LookupString(1106198137);
                    case ErrorCode.Reserved275: return ResourceTextLookup.LookupString(1106197911);
                    default: return ResourceTextLookup.LookupString(1106197938);
				}
		}
	}
}
#endregion
