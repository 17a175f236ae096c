using System;
using System.Text;
using System.Threading;
using MelvaTia;
using MelvaTia.Entity;

// Drives the MelvaTia jobs against the stand-in payment terminal (stubs/PaymentTerminal), which
// run.sh starts with --limit 100000 --work 500 --noise 6.
internal static class Program
{
    private static void Print(string title, BaseResponse r)
    {
        Console.WriteLine("== " + title + ": code " + r.ResponseCode + ", amount " + r.Amount +
            (r is SaleCashBackResponse ? ", cashback " + ((SaleCashBackResponse)r).CashBackAmount : "") +
            ", receipt " + r.ReceiptNumber + ", rrn " + r.Rrn + ", auth " + r.AuthCode + ", terminal " + r.TerminalId +
            ", merchant " + r.MerchantId + ", card " + r.CardType + " " + r.CardNumber + " " + r.CardHolderName +
            ", currency " + r.CurrencyCode + ", presented " + r.CardPresentedType + ", pin " + r.PinEntryMode +
            ", all fields " + r.AllFieldsPresent);
    }

    private static int Main(string[] args)
    {
        var port = args.Length > 0 ? args[0] : "/tmp/melvatia-terminal";
        var sender = new QuanorioMessageSender(port);
        Print("sale 1050", sender.MakeSaleTransaction(new SaleRequest("1050")));
        Print("void 1050", sender.MakeVoidTransaction(new VoidRequest("1050")));
        Print("sale 2000 with cashback 500", sender.MakeSaleCashBackTransaction(new SaleCashBackRequest("2000", "500")));

        var raw = new QuanorioMessage();
        raw.AddTag(new byte[] { 0xF0, 0x00 }, new byte[] { 0xF9 });
        raw.AddTagHex("F003", "A1");
        raw.AddTag("F004", Encoding.ASCII.GetBytes("000000250000"));
        var answer = sender.MakeTransaction(raw);
        Console.WriteLine("== raw sale 250000 (above the limit): code " + answer.GetTagValueS("F104") + ", tags:" + answer);

        var done = new ManualResetEvent(false);
        sender.MakeSaleTransactionAsync(new SaleRequest("777"), r => { Print("async sale 777", r); done.Set(); },
            e => { Console.WriteLine("== async sale failed: " + e.Message); done.Set(); });
        done.WaitOne();

        Console.WriteLine("== sale 300 over a noisy line (bytes logged by ConsoleLoger):");
        Print("sale 300", new QuanorioMessageSender(port, new ConsoleLoger()).MakeSaleTransaction(new SaleRequest("300")));

        try
        {
            new QuanorioMessageSender(port, 100, 1000).MakeSaleTransaction(new SaleRequest("400"));
        }
        catch (Exception e)
        {
            Console.WriteLine("== sale 400 with a 100 ms reply timeout left the terminal busy: " + e.GetType().Name);
        }
        try
        {
            sender.MakeSaleTransaction(new SaleRequest("500"));
            return 1;
        }
        catch (Exception e)
        {
            Console.WriteLine("== sale 500 while the terminal is busy: " + e.GetType().FullName);
        }
        return 0;
    }
}
