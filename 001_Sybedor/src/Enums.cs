namespace Sybedor
{
    /// <summary>
    /// Device status codes: the status byte of a reply, as PinpadException reads it. Language
    /// keys its texts by these, so each value is distinct.
    /// </summary>
    public enum PPErrors
    {
        DT_ENONE = 0, DT_EGENERAL, DT_PPAD_EINVALID_COMMAND, DT_PPAD_EINVALID_PARAMETER,
        DT_PPAD_EINVALID_ADDRESS, DT_PPAD_EINVALID_VALUE, DT_PPAD_EINVALID_LENGTH,
        DT_PPAD_ENO_PERMISSION, DT_PPAD_ENO_DATA, DT_PPAD_ETIMEOUT,
        DT_PPAD_EINVALID_KEY_NUMBER, DT_PPAD_EINVALID_KEY_ATTRIBUTES,
        DT_PPAD_EINVALID_DEVICE, DT_PPAD_ENOT_SUPPORTED, DT_PPAD_EPIN_LIMIT_EXCEEDED,
        DT_PPAD_EFLASH, DT_PPAD_EHARDWARE, DT_PPAD_EINVALID_CRC, DT_PPAD_ECANCELLED,
        DT_PPAD_EINVALID_SIGNATURE, DT_PPAD_EINVALID_HEADER, DT_PPAD_EINVALID_PASSWORD,
        DT_PPAD_EINVALID_KEY_FORMAT, DT_PPAD_ESCR, DT_PPAD_EHAL, DT_PPAD_EINVALID_KEY,
        DT_PPAD_EINVALID_PIN, DT_PPAD_EINVALID_REMAINDER, DT_PPAD_ENOT_INITIALIZED,
        DT_PPAD_ELIMIT_REACHED, DT_PPAD_EINVALID_SEQUENCE, DT_PPAD_ENOT_PERMITTED,
        DT_PPAD_ENO_TMK, DT_PPAD_EWRONG_KEY, DT_PPAD_EDUPLICATE_KEY,
        DT_PPAD_EGENERAL_KEYBOARD, DT_PPAD_ENO_CALIBRATED_KEYBOARD,
        DT_PPAD_EBUG_DETECTED_KEYBOARD, DT_PPAD_EDEVICE_BUSY,
        DT_PPAD_ESECURITY_TAMPERED_DEVICE, DT_PPAD_EENCRYPTED_HEAD,
        DT_PPAD_EBUTTON_OK_PRESSED, DT_PPAD_EWRONG_PAN, DT_PPAD_ENO_ENOUGH_MEMORY,
        DT_PPAD_EEMV, DT_PPAD_ECRYPTOGRAPHIC, DT_PPAD_ESOMETHING_RECEIVED,
        DT_PPAD_EWRONG_VERSION, DT_PPAD_EOUT_OF_PAPER, DT_PPAD_EOVERHEATING,
        DT_PPAD_EDEVICE_NOT_CONNECTED, DT_PPAD_ECHIP_READER, DT_PPAD_EEND_OF_DAY_NEEDED
    }

    /// <summary>
    /// Chip-card payment engine errors. The second letter of the name is a Cyrillic 'Е', as
    /// Language spells it.
    /// </summary>
    public enum PЕErrors
    {
        PAY_CHIP_ERR_NO_COMMON_APPLICATION, PAY_CHIP_ERR_BLOCKED_APPLICATION,
        PAY_CHIP_ERR_FAILURE, PAY_CHIP_ERR_NO_DATA_FOUND, PAY_CHIP_ERR_SYSTEM_ERROR,
        PAY_CHIP_ERR_DATA_FORMAT_ERROR, PAY_CHIP_ERR_INVALID_ATR,
        PAY_CHIP_ERR_ABORT_TRANSACTION, PAY_CHIP_ERR_APPLICATION_NOT_FOUND,
        PAY_CHIP_ERR_INVALID_APPLICATION, PAY_CHIP_ERR_ERROR_IN_APPLICATION,
        PAY_CHIP_ERR_CARD_BLOCKED, PAY_CHIP_ERR_NO_SCRIPT_LOADED,
        PAY_CHIP_ERR_TAG_NOT_FOUND, PAY_CHIP_ERR_INVALID_TAG, PAY_CHIP_ERR_INVALID_LENGTH,
        PAY_CHIP_ERR_INVALID_HASH, PAY_CHIP_ERR_INVALID_KEY, PAY_CHIP_ERR_NO_MORE_KEYS,
        PAY_CHIP_ERR_EMV_ERROR_AC_PROCESS, PAY_CHIP_ERR_EMV_ERROR_AC_DENIED,
        PAY_CHIP_ERR_NO_CURRENT_METHOD, PAY_CHIP_ERR_RESULT_ALREADY_LOADED
    }

    public enum UI
    {
        Amount, Cash, Withdraw, Service, Code, Reference, EnterPIN, SetPINDescription,
        EnterPINDescription, DeletePINDescription, EnterAmount, EnterCash, EnterService,
        EnterReference, EnterCode, ErrorOperationFailed, Success, Error, InvalidArgument,
        TransactionComplete, TransactionFailed, Language, LoyaltyBalance,
        ReportLoyaltyBalance, ReportDailyTransactions, ReportDailyReport,
        ReportDailyReportExtended, ReportDailyClosure, TransactionPurchase,
        TransactionPurchaseCashback, TransactionPurchaseReference, TransactionCashAdvance,
        TransactionAuthorization, TransactionPurchaseCode, TransactionVoidPurchase,
        TransactionVoidCashAdvance, TransactionVoidAuthorization, TransactionEndOfDay,
        TransactionLoyaltyBalance, TransactionLoyaltySpend, TransactionVoidLoyaltySpend,
        TransactionTestConnection, TransactionTerminalUpdate, TransactionUnknown,
        ReceiptBorica, ReceiptAmount, ReceiptPoints, ReceiptTerminal, ReceiptCard,
        ReceiptVoid, ReceiptLoyalty, ReceiptSignatureLine0, ReceiptSignatureLine1,
        ReceiptSignatureLine2, ReceiptSignatureLine3, ReceiptDailyReportAmounts1,
        ReceiptDailyReportAmounts2, ReceiptDailyReportPurchase, ReceiptDailyReportVoid,
        ReceiptDailyReportWithdraw, ReceiptDailyReportPurchaseWithdraw,
        ReceiptDailyReportBalance, ReceiptFooterLine1, ReceiptFooterLine2,
        ReceiptFooterLine3, TransactionApproved, TransactionRejected, TransactionError,
        TransactionErrorMessage, Progress, ErrorNoPrinter, PrintReceipt, TransactionView,
        SettingsLanguage, PinCode, PrintHanged, YesMessage, NoMessage, WarningMessage,
        PinNotRequired, Total
    }

    public enum EMV_UI_STATUS_MESSAGE
    {
        PAY_CL_UI_NOT_WORKING, PAY_CL_UI_APPROVED, PAY_CL_UI_DECLINED, PAY_CL_UI_ENTER_PIN,
        PAY_CL_UI_ERROR_PROCESSING, REMOVE_CARD, PAY_CL_UI_TRY_AGAIN, PAY_CL_UI_IDLE,
        PRESENT_CARD, PROCESSING, CARD_OK_REMOVE_CARD, TRY_OTHER_INTERFACE,
        PAY_CL_UI_CARD_COLLISION, PAY_CL_UI_SIGN_APPROVED, ONLINE_AUTHORIZATION,
        TRY_OTHER_CARD, INSERT_CARD, PAY_CL_UI_CLEAR_DISPLAY, SEE_PHONE, PRESENT_CARD_AGAIN,
        PAY_CL_UI_CARD_REMOVED, PAY_CL_UI_ENTER_PIN_SUCCESS, PAY_CL_UI_ENTER_PIN_BYPASS,
        PAY_CL_UI_PARTIAL_APPROVAL, USE_CHIP_READER, TRY_ANOTHER_CARD, PAY_CL_UI_NA,
        START_SELECTING_CHIP_APP, START_ENTERING_PIN, WRONG_PIN_ENTER_IT_AGAIN,
        ENTER_PIN_LAST_TRY, PIN_OK, NONE
    }

    /// <summary>
    /// The first byte of a transaction command. StartReport leaves out types 5 and 9, the
    /// authorisations, which are not settled.
    /// </summary>
    public enum BORICA_TRANSACTION_TYPE
    {
        PURCHASE = 1, PURCHASE_CASHBACK = 2, AUTHORIZATION = 5, PURCHASE_CODE = 6,
        VOID_PURCHASE = 7,
        VOID_AUTHORIZATION = 9, END_OF_DAY = 10, TEST_CONNECTION = 14, TERMINAL_UPDATE = 15
    }

    public enum TRANSACTION_RECORD_TYPE
    {
        FIRST_RECORD = 0, NEXT_RECORDS = 1
    }

    /// <summary>
    /// Receipt and report tags; each value is the tag number as sent in a tag list.
    /// </summary>
    public enum BORICA_TAGS
    {
        TAG_5A_PAN = 0x5A,
        TAG_81_AMOUNT = 0x81,
        TAG_9A_TRANSACTION_DATE = 0x9A,
        TAG_9F04_AMOUNT_OTHER = 0x9F04,
        TAG_9F1C_TERMINAL_ID = 0x9F1C,
        TAG_9F21_TRANSACTION_TIME = 0x9F21,
        TAG_DF01_REFERENCE_NUMBER = 0xDF01,
        TAG_DF02_AUTHORIZATION_CODE = 0xDF02,
        TAG_DF03_STAN = 0xDF03,
        TAG_DF05_TRANSACTION_RESULT = 0xDF05,
        TAG_DF06_HOST_RESPONSE = 0xDF06,
        TAG_DF10_TRANSACTION_TYPE = 0xDF10,
        TAG_DF12_REMARK = 0xDF12,
        TAG_DF63_SERVICE = 0xDF63
    }

    /// <summary>
    /// The user menu of the terminal: by card (0) or manual (1).
    /// </summary>
    public enum TerminalMenu
    {
        Card = 0, Manual = 1
    }

    public enum Reversal
    {
        NoReversal = 0, Reversal_R = 'R', HangTransaction_C = 'C'
    }
}
