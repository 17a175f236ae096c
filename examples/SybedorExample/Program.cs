// Drives the pinpad library against the stand-in pinpad (stubs/Pinpad) on the serial port given:
// connect, device info, purchases approved and declined, a void, a wrong amount, status, clock,
// end of day with its report, and a pinpad error.
using System;
using System.Linq;
using System.Threading;
using Sybedor;

static class Program
{
    static CalleBex pinpad;
    static TLV[] result;
    static readonly AutoResetEvent done = new AutoResetEvent(false);

    static string Show(TLV[] tags)
    {
        return string.Join(" ", tags.Select(t => t.tag.ToString("X") + "=" + Utils.HexToString(t.value)));
    }

    static TLV[] Run(string what, Action start)
    {
        Console.WriteLine("== " + what);
        start();
        if (!done.WaitOne(30000))
            throw new TimeoutException(what);
        int code = TLV.findLastTag(0xDF06, result).IntValue;
        Console.WriteLine("   result: " + (TLV.findLastTag(0xDF05, result).IntValue == 0 ? Language.Get(UI.TransactionApproved) : Language.Get(UI.TransactionRejected))
            + " (" + code + " " + Language.GetBorica(code) + "), RRN " + Text(result, 0xDF01) + ", code " + Text(result, 0xDF02)
            + ", amount " + TLV.findLastTag(0x81, result).IntValue);
        return result;
    }

    static string Text(TLV[] tags, int tag) { return System.Text.Encoding.ASCII.GetString(TLV.findLastTag(tag, tags).value); }

    static int Main(string[] args)
    {
        Language.SetLanaguage(0);
        pinpad = new CalleBex(args[0]);
        pinpad.OnTransactionComplete += tags => { result = tags; done.Set(); };
        pinpad.OnIntermediateTransactionComplete += tags => Console.WriteLine("   intermediate: " + Show(tags));
        pinpad.OnSendLogData += tags => Console.WriteLine("   log: " + Show(tags));
        pinpad.ОnTransactionStatusMessage += m => Console.WriteLine("   status: " + m);
        pinpad.Connect();
        PinPadInfo info = pinpad.GetPinPadInfo();
        Console.WriteLine("Connected: " + pinpad.connected + ", serial " + pinpad.serial + ", model " + info.ModelName + ", S/N " + info.SerialNumber
            + ", firmware " + info.FirmwareVersion + ", terminal " + info.TerminalID + ", menu " + info.Menu);
        pinpad.PinPad_Ping();

        TLV[] paid = Run("purchase 12.50", () => pinpad.StartPurchase("12.50"));
        Run("purchase 2000.00", () => pinpad.StartPurchase("2000.00"));
        Run("void of the first purchase", () => pinpad.StartVoidPurchase("12.50", Text(paid, 0xDF01), Text(paid, 0xDF02)));
        Run("purchase 7.30 with tip 1.20", () => pinpad.StartPurchaseGratuity("7.30", "1.20"));
        Run("authorization 40.00", () => pinpad.StartAuthorization("40.00"));
        Run("test connection", () => pinpad.StartTestConnection());
        try
        {
            pinpad.StartPurchase("-5.00");
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("== purchase -5.00: " + e.Message);
        }

        PinPadStatus status = pinpad.GetPinPadStatus();
        Console.WriteLine("Status: reversal " + status.Rvrsl + ", end of day required " + status.EndOfDayRequred);
        pinpad.SetDateTime(new DateTime(2030, 1, 2, 3, 4, 5));
        Console.WriteLine("Clock set to 2030-01-02 03:04:05, reads " + pinpad.GetDateTime().ToString("yyyy-MM-dd HH:mm:ss"));
        pinpad.SetCurrentDateTime();
        Console.WriteLine("Clock set to now, reads " + pinpad.rtcGetDateTime().ToString("yyyy-MM-dd HH:mm:ss"));

        Console.WriteLine("Records in batch: " + pinpad.GetReportRecordsCnt() + ", all records read: " + pinpad.GetAllTransactionsReport_WithTLV().Length);
        TLV[][] report = null;
        Run("end of day", () => report = pinpad.StartEndOfDay());
        Console.WriteLine("End-of-day report (" + report.Length + " records):");
        foreach (TLV[] r in report)
            Console.WriteLine("   type " + TLV.findLastTag(0xDF10, r).IntValue + ", amount " + TLV.findLastTag(0x81, r).IntValue + ", RRN " + Text(r, 0xDF01));
        Console.WriteLine("Records in batch: " + pinpad.GetReportRecordsCnt());
        try
        {
            pinpad.DeleteBatch("9999");
        }
        catch (PinpadException e)
        {
            Console.WriteLine("Delete batch with a wrong password: " + e.errorCode + ": " + e.Message);
        }
        pinpad.restart();
        pinpad.turnOff();
        Console.WriteLine("Restart and power-off sent");
        pinpad.Disconnect();
        return 0;
    }
}
