namespace Tremol {
	/// <summary>
	/// Error codes of FiscalException. Codes below 256 are the device's own status (high nibble from
	/// status byte 1, low nibble from status byte 2), so these start at 256; a timeout is 258 as the
	/// server in 004_part reports it.
	/// </summary>
	public enum ErrorCode {
		PortTimeOut = 258,
		BadDeviceResponde,
		InvalidResponde,
		NoResponde,
		WrongSocketPort,
		WrongCustomerPCFormat,
		CommandCodeIsNotDecimal,
		ArgumentIsNotDecimal,
		qchOneOfProductEasyPaymentNamesNotInit,
		qchPackingNameNotInit,
		qchCustomerTaxNumberNotInit,
		qchQrCodeDataNoSet,
		qchQrCodeDataNoInit,
		CommandCodeIsLesThenDecimalZero,
		Reserved273 = 273,
		Reserved274,
		Reserved275
	}

	/// <summary>The kind of receipt a ReceiptHeader reports (last field of its reply).</summary>
	public enum FiscalMode {
		Sale,
		Refund,
		Invoice
	}
}
