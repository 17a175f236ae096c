/*
 * Looks up localized display text: every table row holds one string per language in a fixed column
 * order, English, Bulgarian, then Romanian, matching LANG_ENGLISH, LANG_BULGARIAN and
 * LANG_ROMANIAN, and the private language field picks the column. Three dictionaries map UI,
 * PPErrors and PЕErrors values to such rows, while BoricaErrors is a two-dimensional array
 * addressed by a plain integer row. SetLanaguage writes the shared language index and every getter
 * reads it, so one call changes all later lookups in the process. The dictionary getters return an
 * empty string for a key they do not hold, whereas GetBorica indexes its array directly and throws
 * for a row or column out of range.
 */
using System.Collections.Generic;

namespace Sybedor
{
    /// <summary>
    /// All tables are built once by the static type initializer, on first access to any member. If
    /// an initializer throws, for example on a duplicate dictionary key, the runtime raises
    /// TypeInitializationException and every later use of Language fails the same way. There is no
    /// instance state; language is the only value meant to change after start-up.
    /// </summary>
    public static class Language
    {

        /// <summary>
        /// Maps each UI value to its three language variants, read through Get. The collection
        /// initializer calls Dictionary.Add for each entry, so listing the same UI key twice throws
        /// ArgumentException during type initialization instead of overwriting the first entry.
        /// Each array needs at least three elements, because Get indexes it with language, which
        /// can be 2. The readonly modifier only fixes the dictionary reference; since the field is
        /// public, any code can still add, replace or remove entries at run time. Example:
        /// Get(UI.Cash) returns "Cash" with language 0 and "Numerar" with language 2.
        /// </summary>
        public static readonly Dictionary<UI, string[]> Text = new Dictionary<UI, string[]> {
            { UI.Amount                          , new string[]{"Amount", "Сума", "Suma"} },
            { UI.Cash                            , new string[]{"Cash", "Пари в брой", "Numerar"} },
            { UI.Withdraw                        , new string[]{ "Withdraw Cash", "Теглене брой", "Retrage numerar" } },
            { UI.Service                         , new string[]{"Service", "Сервиз", "Serviciu"} },
            { UI.Code                            , new string[]{ "Code", "Код", "Cod" } },
            { UI.Reference                       , new string[]{ "Reference", "Реф.No", "Referinta" } },
            { UI.EnterPIN                        , new string[]{ "Enter PIN code", "Въведете ПИН код", "Introdu codul PIN" } },
            { UI.SetPINDescription               , new string[]{ "This PIN code will be used to protect the selected operation", "Този ПИН код ще бъде използван за защита на избраната операция", "Acest cod PIN va fi folosit pentru a proteja operatia selectata" } },
            { UI.EnterPINDescription             , new string[]{ "To access this operation you must enter PIN code", "За да достъпите тази операция въведете зададения ПИН код", "Pentru a accesa aceasta operatiune trebuie sa introduceti un cod PIN" } },
            { UI.DeletePINDescription            , new string[]{ "To remove PIN code protection you must enter the current PIN code", "За да премахнете ПИН кода от тази операция въведете съществуващия", "Pentru a elimina protectia codului PIN, trebuie sa introduceti codul PIN curent" } },
            
            { UI.EnterAmount                     , new string[]{ "Enter amount", "Въведете сума", "Introduceti suma" } },
            { UI.EnterCash                       , new string[]{ "Enter cash", "Въведете пари в брой", "Introduceti numerar" } },
            { UI.EnterService                    , new string[]{ "Enter service", "Въведете сервиз", "Introduceti serviciu" } },
            { UI.EnterReference                  , new string[]{ "Enter reference number RRN", "Въведете референтен номер RRN", "Introduceti numarul de referinta RRN" } },
            { UI.EnterCode                       , new string[]{ "Enter authorization code", "Въведете авторизационен код", "Introduceti codul de autorizare" } },

            { UI.ErrorOperationFailed            , new string[]{ "Operation failed", "Възникнала грешка", "Operatiunea a esuat" } },
            { UI.Success                         , new string[]{ "Success", "Успешно изпълнение", "Succes" } },
            { UI.Error                           , new string[]{ "Error", "Грешка", "Eroare" } },
            { UI.InvalidArgument                 , new string[]{ "Invalid argument", "Невалиден параметър", "Argument invalid" } },
            { UI.TransactionComplete             , new string[]{ "Transaction complete", "", "Tranzactie finalizata" } },
            { UI.TransactionFailed               , new string[]{ "Transaction failed", "Грешка в транзакцията", "Tranzactie nereusita" } },
            { UI.Language                        , new string[]{ "Language", "Език", "Limba" } },
            { UI.LoyaltyBalance                  , new string[]{ "Balance", "Баланс", "Balanta" } },
            { UI.ReportLoyaltyBalance            , new string[]{ "Loyalty Balance", "Лоялни клиенти баланс", "Balanta de Loialitate" } },
            { UI.ReportDailyTransactions         , new string[]{ "Daily Transactions", "Транзакции за деня", "Tranzactii zilnice" } },
            { UI.ReportDailyReport               , new string[]{ "Daily Report", "Дневен отчет", "Raport zilnic" } },
            { UI.ReportDailyReportExtended       , new string[]{ "Daily Report (Extended)", "ПОДРОБЕН ОТЧЕТ", "Raport zilnic (extins)" } },
            { UI.ReportDailyClosure              , new string[]{ "Daily Closure", "Приключване на ден", "Inchidere zilnica" } },
            
            { UI.TransactionPurchase             , new string[]{ "Purchase", "ПОКУПКА", "Vanzare" } },
            { UI.TransactionPurchaseCashback     , new string[]{ "Purchase Cashback", "ПОКУПКА СЪС СЕРВИЗ", "Vanzare cu Cashback" } },
            { UI.TransactionPurchaseReference    , new string[]{ "Purchase Reference", "ПОКУПКА СЪС СПРАВКА", "Referinta Vanzare"} },
            { UI.TransactionCashAdvance          , new string[]{ "Cash Advance", "ТЕГЛЕНЕ В БРОЙ", "Numerar in avans" } },
            { UI.TransactionAuthorization        , new string[]{ "Authorization", "АВТОРИЗАЦИЯ", "Autorizare" } },
            { UI.TransactionPurchaseCode         , new string[]{ "Purchase Code", "ПОКУПКА С КОД", "Cod de achizitie" } },
            { UI.TransactionVoidPurchase         , new string[]{ "Void Purchase", "АНУЛИРАНЕ НА ПОКУПКА", "Anulare Vanzare" } },
            { UI.TransactionVoidCashAdvance      , new string[]{ "Void Cash Advance", "АНУЛ. НА ТЕГЛЕНЕ", "Anulare Avans Numerar" } },
            { UI.TransactionVoidAuthorization    , new string[]{ "Void Authorization", "АНУЛ. НА АВТОРИЗАЦИЯ", "Anulare Autorizare" } },
            { UI.TransactionEndOfDay             , new string[]{ "End Of Day", "КРАЙ НА ДЕН", "Inchideri Zi - Settlement" } },
            { UI.TransactionLoyaltyBalance       , new string[]{ "Loyalty Balance", "БАЛАНС ЛОЯЛНОСТ", "Balanta de Loialitate" } },
            { UI.TransactionLoyaltySpend         , new string[]{ "Loyalty Spend", "ПОКУПКА С ТОЧКИ", "Utilizare puncte loializare" } },
            { UI.TransactionVoidLoyaltySpend     , new string[]{ "Void Loyalty Spend", "АНУЛИРАНЕ С ТОЧКИ", "Anulare utilizare puncte" } },
            { UI.TransactionTestConnection       , new string[]{ "Test Connection", "ТЕСТ НА ВРЪЗКА", "Test de conexiune" } },
            { UI.TransactionTerminalUpdate       , new string[]{ "Terminal Update", "ОБНОВЯВАНЕ НА ПАРАМЕТРИ", "Actualizare terminal TMS" } },
            { UI.TransactionUnknown              , new string[]{ "Unknown", "НЕПОЗНАТА", "Necunoscut" } },
            
            { UI.ReceiptBorica                   , new string[]{ "BORICA", "БОРИКА", "BORICA" } },
            { UI.ReceiptAmount                   , new string[]{ "AMOUNT", "СУМА", "SUMA" } },
            { UI.ReceiptPoints                   , new string[]{ "POINTS", "БРОЙ ТОЧКИ", "Puncte" } },
            { UI.ReceiptTerminal                 , new string[]{ "Terminal", "Терминал", "Terminal" } },
            { UI.ReceiptCard                     , new string[]{ "Card", "Карта", "Card" } },
            { UI.ReceiptVoid                     , new string[]{ "VOID", "АНУЛИРАНЕ", "ANULARE" } },
            { UI.ReceiptLoyalty                  , new string[]{ "LOYALTY", "ЛОЯЛНОСТ", "LOIALITATE" } },
           
            { UI.ReceiptSignatureLine0           , new string[]{ "Merchant signature", "Подпис на търговеца", "Semnatura comerciantului" } },
            { UI.ReceiptSignatureLine1           , new string[]{ "Cardholder signature", "Подпис на картодържателя", "Semnatura titularului cardului" } },
            { UI.ReceiptSignatureLine2           , new string[]{ "Please use my account", "Моля задължете моята сметка", "Va rugam sa utilizati contul meu" } },
            { UI.ReceiptSignatureLine3           , new string[]{ "SIGNATURE IS NOT REQUIRED!", "НЕ СЕ ИЗИСКВА ПОДПИС!", "SEMNATURA NU ESTE NECESARA!" } },

            { UI.ReceiptDailyReportAmounts1      , new string[]{ "СУМИ ПО ТРАНЗАКЦИИ", "СУМИ ПО ТРАНЗАКЦИИ", "Rapoarte"} },
            { UI.ReceiptDailyReportAmounts2      , new string[]{ "СУМИ ПО КАРТИ", "СУМИ ПО КАРТИ", "Sume pe carduri" } },
            { UI.ReceiptDailyReportPurchase      , new string[]{ "ПОКУПКА", "ПОКУПКА", "Vanzare" } },
            { UI.ReceiptDailyReportVoid          , new string[]{ "АНУЛИРАНЕ", "АНУЛИРАНЕ", "Anulare" } },
            { UI.ReceiptDailyReportWithdraw      , new string[]{ "ПАРИ БР.", "ПАРИ БР.", "Numerar" } },
            { UI.ReceiptDailyReportPurchaseWithdraw, new string[]{ "ПОК. ПР. БР.", "ПОК. ПР. БР.", "Vanzare Avans Numerar" } },
            { UI.ReceiptDailyReportBalance       , new string[]{ "БАЛАНС", "БАЛАНС", "BALANTA" } },

            { UI.ReceiptFooterLine1              , new string[]{ "THANK YOU", "БЛАГОДАРИМ ВИ", "Va multumim!" } },
            { UI.ReceiptFooterLine2              , new string[]{ "Please keep the receipt", "Моля запазете разписката", "Va rugam pastrati chitanta!" } },
            { UI.ReceiptFooterLine3              , new string[]{ "For check up", "За справка", "Pentru verificare" } },
            
            { UI.TransactionApproved             , new string[]{ "TRANSACTION APPROVED", "ОДОБРЕНА ТРАНЗАКЦИЯ", "TRANZACTIE APROBATA" } },
            { UI.TransactionRejected             , new string[]{ "TRANSACTION REJECTED", "ОТХВЪРЛЕНА ТРАНЗАКЦИЯ", "TRANZACTIE RESPINSA" } },
            { UI.TransactionError                , new string[]{ "TRANSACTION ERROR", "ТРАНЗАКЦИОННА ГРЕШКА", "EROARE DE TRANZACTIE" } },
            { UI.TransactionErrorMessage         , new string[]{ "Error message", "Съобщение за грешка", "Mesaj de eroare" } },
            { UI.Progress                        , new string[]{ "Operation in progress\nPlease wait...", "Моля, изчакайте...", "Operatiune in curs\nVa rugam sa asteptati..." } },
            { UI.ErrorNoPrinter                  , new string[]{ "No printer connected", "Не е открит принтер", "Nicio imprimanta conectata" } },
            { UI.PrintReceipt                    , new string[]{ "Print receipt", "Печат", "Tipariti chitanta" } },
            { UI.TransactionView                 , new string[]{ "Transaction View", "Преглед Транзакция", "Vizualizare tranzactie" } },

            { UI.SettingsLanguage                , new string[]{ "Language", "Език", "Limba" } },
            { UI.PinCode                         , new string[]{ "PIN code", "ПИН код", "Cod PIN" } },
            { UI.PrintHanged                     , new string[]{ "Some transactions were delayed and executed after,\n do you want to print them now?",
                                                                 "Някои транзакции са били забавени и извършени в последствие,\n желаете ли да ги отпечатате?",
                                                                 "Unele tranzactii au fost amânate si executate dupa,\n doriti sa le imprimati acum?" } },
            { UI.YesMessage                      , new string[]{ "Yes", "Да", "Da" } },
            { UI.NoMessage                       , new string[]{ "No", "Не", "Nu" } },
            { UI.WarningMessage                  , new string[]{ "Warning", "Внимание", "Avertizare" } },
            { UI.PinNotRequired                  , new string[]{ "PIN IS NOT REQUIRED!", "НЕ СЕ ИЗИСКВА ПИН!", "PIN COD NU ESTE NECESARA!" } },
            { UI.Total                           , new string[]{ "Total", "ОБЩО", "Total" } }
        };

        /// <summary>
        /// Maps PPErrors values to three-column messages, read through GetPinPadError. It follows
        /// the same rules as Text: duplicate keys fail type initialization, and each array must
        /// cover column 2. A PPErrors value without an entry here yields an empty string rather
        /// than an exception, so adding an enum value without adding a row produces no message and
        /// no error. Example: with language 0, GetPinPadError(PPErrors.DT_PPAD_ETIMEOUT) returns
        /// "Timeout occured"; with language 2 it returns "Timeout".
        /// </summary>
        public static readonly Dictionary<PPErrors, string[]> PinPError = new Dictionary<PPErrors, string[]>
        {
            {PPErrors.DT_ENONE, new string[]{"Operation successful","Успешна операция", "Operatiune reusita" }},
            {PPErrors.DT_EGENERAL, new string[]{"General error / Unknown error","Основна грешка", "Eroare generala / Eroare necunoscuta" }},
            {PPErrors.DT_PPAD_EINVALID_COMMAND, new string[]{"Invalid command or subcommand code", "Невалиден код на команда или подкоманда", "Cod de comanda sau subcomanda nevalid" }},
            {PPErrors.DT_PPAD_EINVALID_PARAMETER, new string[]{"Invalid paremeter","Невалиден параметър", "Parametru invalid" }},
            {PPErrors.DT_PPAD_EINVALID_ADDRESS, new string[]{"Address is outside limits","Адресът е извън границите", "Adresa este in afara limitelor" }},
            {PPErrors.DT_PPAD_EINVALID_VALUE, new string[]{"Value is outside limits","Стойността е извън границите", "Valoarea este in afara limitelor" }},
            {PPErrors.DT_PPAD_EINVALID_LENGTH, new string[]{"Length is outside limits","Дължината е извън границите", "Lungimea este in afara limitelor" }},
            {PPErrors.DT_PPAD_ENO_PERMISSION, new string[]{"The action is not permitted in current state","Действието не е позволено в текущото състояние", "Actiunea nu este permisa in starea actuala" }},
            {PPErrors.DT_PPAD_ENO_DATA, new string[]{"There is no data to be returned","Няма данни", "Nu exista date de returnat" }},
            {PPErrors.DT_PPAD_ETIMEOUT, new string[]{"Timeout occured","Край на зададеното време за изчакване (timeout)", "Timeout" }},
            {PPErrors.DT_PPAD_EINVALID_KEY_NUMBER, new string[]{"Invalid key number", "Невалиден номер на ключ", "Invalid key number " }},
            {PPErrors.DT_PPAD_EINVALID_KEY_ATTRIBUTES, new string[]{"Invalid key attributes (usage)", "Невалидни атрибути на ключа (usage)", "Invalid key attributes (usage) "}},
            {PPErrors.DT_PPAD_EINVALID_DEVICE, new string[]{"Calling of non-existing device","Несъществуващо устройство", "Apelarea unui dispozitiv inexistent" }},
            {PPErrors.DT_PPAD_ENOT_SUPPORTED, new string[]{"Operation not supported","Операцията не се поддържа", "Operatiunea nu este acceptata" }},
            {PPErrors.DT_PPAD_EPIN_LIMIT_EXCEEDED, new string[]{"Pin entering limit exceed","Надхвърлен брой опити за въвеждане на ПИН", "Limita de incercare PIN a fost depasita" }},
            {PPErrors.DT_PPAD_EFLASH, new string[]{"Error in flash commands","Грешка флаш памет", "Eroare  flash" }},
            {PPErrors.DT_PPAD_EHARDWARE, new string[]{"Hardware error","Хардуерна грешка", "Eroare hardware" }},
            {PPErrors.DT_PPAD_EINVALID_CRC, new string[]{"Inalid CRC","Невалиден CRC", "Invalid CRC" }},
            {PPErrors.DT_PPAD_ECANCELLED, new string[]{"The button CANCEL is pressed","Бутонът 'Cancel' е натиснат", "Este apasat butonul CANCEL" }},
            {PPErrors.DT_PPAD_EINVALID_SIGNATURE, new string[]{"Invalid signature","Невалиден подпис", "Semnatura nevalida" }},
            {PPErrors.DT_PPAD_EINVALID_HEADER, new string[]{"Invalid data in header","Неалидни данни в header-a", "Date nevalide din antet" }},
            {PPErrors.DT_PPAD_EINVALID_PASSWORD, new string[]{"Incorrent password","Грешна парола", "Parola incorecta" }},
            {PPErrors.DT_PPAD_EINVALID_KEY_FORMAT, new string[]{"Invalid key format","Невалиден формат на ключа", "Format de cheie invalid" }},
            {PPErrors.DT_PPAD_ESCR, new string[]{"Error in smart card reader","Грешка в SCR(smart card reader)", "Eroare la cititorul de card" }},
            {PPErrors.DT_PPAD_EHAL, new string[]{"Error code is returned from HAL functions","Кодът на грешка е върнат от HAL функциите", "Codul de eroare este returnat de la functiile HAL" }},
            {PPErrors.DT_PPAD_EINVALID_KEY, new string[]{"Invalid key (or missing)","Невалиден или липсващ ключ", "Cheie nevalida (sau lipsa)" }},
            {PPErrors.DT_PPAD_EINVALID_PIN, new string[]{"The PIN length is <4 or >12", "Дължината на PIN е <4 или >12", "Lungimea PIN-ului este <4 sau >12"}},
            {PPErrors.DT_PPAD_EINVALID_REMAINDER, new string[]{"Issuer or ICC key invalid remainder length", "Невалидна дължина на ключ на картоиздател", "Emitentul sau cheia ICC nu este valida"}},
            {PPErrors.DT_PPAD_ENOT_INITIALIZED, new string[]{"Not initialized","Неинициализиран", "Neinitializat" }},
            {PPErrors.DT_PPAD_ELIMIT_REACHED, new string[]{"Limit reached","Достигнат край", "Limita atinsa" }},
            {PPErrors.DT_PPAD_EINVALID_SEQUENCE, new string[]{"Invalid sequence","Невалидна последователност", "Secventa nevalida" }},
            {PPErrors.DT_PPAD_ENOT_PERMITTED, new string[]{"The action is not permitted","Действието не е позволено", "Actiunea nu este permisa" }},
            {PPErrors.DT_PPAD_ENO_TMK, new string[]{"TMK is not loaded. The action cannot be executed","Липсва ТМК. Действието не може да бъде изпълнено", "TMK nu este incarcat. Actiunea nu poate fi executata" }},
            {PPErrors.DT_PPAD_EWRONG_KEY, new string[]{"Wrong key format","Грешен формат на ключ", "Format de cheie gresit" }},
            {PPErrors.DT_PPAD_EDUPLICATE_KEY, new string[]{"Duplicated key","Дублиран ключ", "Cheie duplicata" }},
            {PPErrors.DT_PPAD_EGENERAL_KEYBOARD, new string[]{"General keyboard error","Грешка в клавиатурата", "Eroare generala de tastatura" }},
            {PPErrors.DT_PPAD_ENO_CALIBRATED_KEYBOARD, new string[]{"The keyboard is no calibrated","Клавиатурата не е калибрирана", "Tastatura nu este calibrata" }},
            {PPErrors.DT_PPAD_EBUG_DETECTED_KEYBOARD, new string[]{"Keyboard bug detected","Засечен е проблем с клавиатурата", "Eroare de la tastatura detectata" }},
            {PPErrors.DT_PPAD_EDEVICE_BUSY, new string[]{"The device is busy, try again","Устройството е заето,опитайте по - късно", "Dispozitivul este ocupat, incercati din nou" }},
            {PPErrors.DT_PPAD_ESECURITY_TAMPERED_DEVICE, new string[]{"the devicete in security tampered","Устройството е подправено", "Sistemul de securitate este in alerta. Contactati Service" }},
            {PPErrors.DT_PPAD_EENCRYPTED_HEAD, new string[]{"Error in encrypted head","Грешка в криптираната глава", "Eroare de criptare" }},
            {PPErrors.DT_PPAD_EBUTTON_OK_PRESSED, new string[]{"the button 'OK' is pressed","Бутонът 'ОК' е натиснат", "Este apasat butonul 'OK'" }},
            {PPErrors.DT_PPAD_EWRONG_PAN, new string[]{"Wrong PAN","Грешен PAN", "PAN gresit" }},
            {PPErrors.DT_PPAD_ENO_ENOUGH_MEMORY, new string[]{"No enought memory","Недостатъчно памет", "Nu este suficienta memorie" }},
            {PPErrors.DT_PPAD_EEMV, new string[]{"Some EMV error","EMV грешка", "Eroare EMV" }},
            {PPErrors.DT_PPAD_ECRYPTOGRAPHIC, new string[]{"Cryptographic error","Криптираща грешка", "Eroare criptografica" }},
            {PPErrors.DT_PPAD_ESOMETHING_RECEIVED, new string[]{"Something is received","Нещо е получено", "Se primeste ceva" }},
            {PPErrors.DT_PPAD_EWRONG_VERSION, new string[]{"Wrong version. Update to old firmware for example","Грешна версия", "Versiune gresita. Actualizati la vechiul firmware, de exemplu" }},
            {PPErrors.DT_PPAD_EOUT_OF_PAPER, new string[]{ "Printer is out of paper", "Няма хартия в принтера", "Imprimanta nu mai are hârtie"}},
            {PPErrors.DT_PPAD_EOVERHEATING, new string[]{ "Printer is overheating", "Принтерът прегрява", "Imprimanta se supraincalzeste"}},
            {PPErrors.DT_PPAD_EDEVICE_NOT_CONNECTED, new string[]{ "The device is not connected", "Устройството не е свързано", "Dispozitivul nu este conectat la internet"}},
            {PPErrors.DT_PPAD_ECHIP_READER, new string[]{ "Use the chip reader", "Изпозлвайте четеца на чипа", "Utilizati cititorul de cipuri"}},
            {PPErrors.DT_PPAD_EEND_OF_DAY_NEEDED, new string[]{ "End of day needed", "Моля,приключете деня", "Este necesar un sfârsit de zi-Settlement"}}
        };

        /// <summary>
        /// Maps PЕErrors values to three-column messages, read through GetPaymentEngineError. The
        /// trailing comma after the last entry is legal in a C# collection initializer and adds
        /// nothing. As with the other dictionaries, a key listed twice throws ArgumentException
        /// when the type initializes, and an absent key reads as an empty string. Example: with
        /// language 2, GetPaymentEngineError(PЕErrors.PAY_CHIP_ERR_CARD_BLOCKED) returns "Card
        /// blocat"; with language 0 it returns "Card blocked".
        /// </summary>
        public static readonly Dictionary<PЕErrors, string[]> PaymentEngineError = new Dictionary<PЕErrors, string[]> 
        {
          {PЕErrors.PAY_CHIP_ERR_NO_COMMON_APPLICATION, new string[]{ "No common application", "Няма апликация", "Nicio aplicatie cunoscuta" }},
          {PЕErrors.PAY_CHIP_ERR_BLOCKED_APPLICATION, new string[]{ "Blocked application", "Блокирана апликация", "Aplicatie blocata" }},
          {PЕErrors.PAY_CHIP_ERR_FAILURE, new string[]{ "Error failure", "Неизправност", "Eroare" }},
          {PЕErrors.PAY_CHIP_ERR_NO_DATA_FOUND, new string[]{ "No data found", "Няма данни", "Nu s-au putut citi date" }},
          {PЕErrors.PAY_CHIP_ERR_SYSTEM_ERROR, new string[]{ "System error", "Системна грешка", "Eroare de sistem" }},
          {PЕErrors.PAY_CHIP_ERR_DATA_FORMAT_ERROR, new string[]{ "Data format error", "Грешка в данните", "Eroare format de date" }},
          {PЕErrors.PAY_CHIP_ERR_INVALID_ATR, new string[]{ "Invalid ATR", "Невалиден ATR", "ATR nevalid" }},
          {PЕErrors.PAY_CHIP_ERR_ABORT_TRANSACTION, new string[]{ "Transaction aborted", "Отказана транзакция", "Tranzactia a fost anulata" }},
          {PЕErrors.PAY_CHIP_ERR_APPLICATION_NOT_FOUND, new string[]{ "Application not found", "Няма аппликация", "Aplicatia nu a fost gasita" }},
          {PЕErrors.PAY_CHIP_ERR_INVALID_APPLICATION, new string[]{ "Invalid application", "Невалидна апликация", "Aplicatie nevalida" }},
          {PЕErrors.PAY_CHIP_ERR_ERROR_IN_APPLICATION, new string[]{ "Error inо application", "Грешка в апликацията", "Eroare la aplicatie" }},
          {PЕErrors.PAY_CHIP_ERR_CARD_BLOCKED, new string[]{ "Card blocked", "Картата е блокирана", "Card blocat" }},
          {PЕErrors.PAY_CHIP_ERR_NO_SCRIPT_LOADED, new string[]{ "No script loaded", "Не е зареден скрипт", "Nu s-a incarcat niciun script" }},
          {PЕErrors.PAY_CHIP_ERR_TAG_NOT_FOUND, new string[]{ "Tag not found", "Не е намерен тага", "Tag-ul nu a fost gasit" }},
          {PЕErrors.PAY_CHIP_ERR_INVALID_TAG, new string[]{ "Invalid tag", "Невалиден таг", "Tag nevalid" }},
          {PЕErrors.PAY_CHIP_ERR_INVALID_LENGTH, new string[]{ "Invalid length", "Невалидна дължина", "Lungime nevalida" }},
          {PЕErrors.PAY_CHIP_ERR_INVALID_HASH, new string[]{ "Invalid hash", "Невалиден хеш", "Hash nevalid" }},
          {PЕErrors.PAY_CHIP_ERR_INVALID_KEY, new string[]{ "Inalid key", "Невалиден ключ", "Cheie nevalida" }},
          {PЕErrors.PAY_CHIP_ERR_NO_MORE_KEYS, new string[]{ "No more keys", "Няма повече ключове", "Lipsa chei" }},
          {PЕErrors.PAY_CHIP_ERR_EMV_ERROR_AC_PROCESS, new string[]{ "Error generating application cryptogram", "EMV грешка в генерирането на криптограма", "Eroare la generarea criptogramei aplicatiei" }},
          {PЕErrors.PAY_CHIP_ERR_EMV_ERROR_AC_DENIED, new string[]{ "EMV error application denied", "EMV грешка: отказана апликация", "Eroare EMV. Aplicatia EMV respinge" }},
          {PЕErrors.PAY_CHIP_ERR_NO_CURRENT_METHOD, new string[]{ "No current method", "Няма текущ метод", "Nicio metoda actuala" }},
          {PЕErrors.PAY_CHIP_ERR_RESULT_ALREADY_LOADED, new string[]{ "Result already loaded", "Резултатът вече е зареден", "Rezultatul este deja incarcat" }},

        };

        

        /// <summary>
        /// Column index of the English text in every row of every table. The three LANG constants
        /// are the only values for which all lookups succeed. They are public static fields, not
        /// const or readonly, so other code can reassign them. The getters here index with the
        /// language field directly, so reassigning a constant moves no column and changes no
        /// lookup.
        /// </summary>
        public static uint LANG_ENGLISH = 0x0;
        /// <summary>
        /// Column 1 holds the Bulgarian text. It is also the value the language field starts with.
        /// </summary>
        public static uint LANG_BULGARIAN = 0x1;
        /// <summary>
        /// Column 2 holds the Romanian text and is the highest index every row supports. A larger
        /// language value makes every lookup throw IndexOutOfRangeException.
        /// </summary>
        public static uint LANG_ROMANIAN = 0x2;

        /// <summary>
        /// Current column index shared by Get, GetPinPadError, GetPaymentEngineError and GetBorica.
        /// It starts at 0x1, so until SetLanaguage is called, every lookup returns the Bulgarian
        /// column. Being private, it changes only through SetLanaguage. No range check guards it,
        /// so its value is trusted as a valid column by every getter.
        /// </summary>
        static uint language = 0x1;

        /// <summary>
        /// Stores the caller's index as the column for all later lookups from any part of the
        /// program. Nothing is checked here: a value above 2 is stored as given, and the failure
        /// only surfaces at the next lookup, when indexing a row throws IndexOutOfRangeException.
        /// Callers must therefore pass 0, 1 or 2. Example: SetLanaguage(2) followed by
        /// Get(UI.Service) returns "Serviciu".
        /// </summary>
        public static void SetLanaguage(int index)
        {
            // The int-to-uint cast runs unchecked by default, so a negative index wraps instead of
            // failing here. For example, -1 becomes 4294967295, which is stored and then makes
            // every getter throw IndexOutOfRangeException.
            Language.language = (uint)index;
        }

        /// <summary>
        /// Reduces the stored column to two outcomes: 0 for English and 1 for anything else.
        /// Romanian (2) therefore reports 1, the same as Bulgarian, and so does any out-of-range
        /// value left by SetLanaguage. Trace: after SetLanaguage(2), language is 2, the test
        /// against 0 fails, and the method returns 1. The result cannot be passed back to
        /// SetLanaguage to restore a Romanian setting.
        /// </summary>
        public static int GetCurrentLanguage()
        {
            // Compares against the literal 0, which equals LANG_ENGLISH. Reassigning that constant
            // does not change this test.
            if (language == 0)
            {
                return 0;
            }
            else
            {
                // Reached for every nonzero column, including Romanian and any invalid value
                // stored by SetLanaguage.
                return 1;
            }
        }

        /// <summary>
        /// Returns the text for one UI value in the current language. A UI value with no entry in
        /// Text yields an empty string instead of throwing KeyNotFoundException. If the entry
        /// exists but its array is shorter than language + 1, the array index throws
        /// IndexOutOfRangeException; only the missing-key case is caught.
        /// </summary>
        public static string Get(UI index)
        {
            // ContainsKey followed by the indexer hashes the key twice. Example: Get(UI.Withdraw)
            // with language 0 finds the key and returns element 0, "Withdraw Cash".
            return Text.ContainsKey(index) ? Text[index][language] : "";
        }

        /// <summary>
        /// Returns the pin-pad error message for one PPErrors value in the current language, using
        /// the same lookup pattern as Get over PinPError. It yields an empty string for an unlisted
        /// value and throws when language exceeds the row length.
        /// </summary>
        public static string GetPinPadError(PPErrors index)
        {
            // Example: with language 1, DT_PPAD_ENONE is found, and the second element of its row
            // ("Успешна операция") is returned.
            return PinPError.ContainsKey(index) ? PinPError[index][language] : "";
        }

        /// <summary>
        /// Returns the message for one PЕErrors value in the current language from
        /// PaymentEngineError, with the same rules as Get: an unlisted value gives an empty string,
        /// and a language index past the array end throws IndexOutOfRangeException.
        /// </summary>
        public static string GetPaymentEngineError(PЕErrors index)
        {
            // Example: PAY_CHIP_ERR_INVALID_ATR with language 0 returns "Invalid ATR"; with
            // language 2 it returns "ATR nevalid".
            return PaymentEngineError.ContainsKey(index) ? PaymentEngineError[index][language] : "";
        }

        /// <summary>
        /// Returns one cell of BoricaErrors, choosing the row by the caller's integer and the
        /// column by the current language. Unlike the dictionary getters, this method has no
        /// existence check. A negative index, an index at or past the row count, or a language
        /// value above 2 all throw IndexOutOfRangeException, so callers must keep the index within
        /// the table.
        /// </summary>
        public static string GetBorica(int index)
        {
            // Rectangular array access takes the row first and the column second; the int and uint
            // index expressions are each valid array index types. Example: GetBorica(0) returns
            // "Approved transaction" with language 0 and "Tranzactie aprobata" with language 2.
            return BoricaErrors[index, language];
        }

        /// <summary>
        /// Rows are addressed only by their position, so the order of the rows is itself the
        /// mapping GetBorica relies on. Inserting or deleting a row shifts the meaning of every
        /// later index. The repeated "Rejected transaction" rows still occupy positions, so
        /// removing one as a duplicate would move every row after it. The compiler rejects a
        /// rectangular initializer whose rows differ in length, so each row must keep exactly three
        /// strings. The field is public and not readonly, so other code can replace the whole
        /// array, and GetBorica reads whatever array is current at call time.
        /// </summary>
        public static string[,] BoricaErrors = {
                { "Approved transaction", "Одобрена транзакция", "Tranzactie aprobata" },
                { "Refer to card issuer", "Обърнете се съм картоиздателя", "Consultati emitentul cardului" },
                { "Refer to card issuer", "Обърнете се съм картоиздателя", "Consultati emitentul cardului" },
                { "Invalid merchant", "Невалиден търговец", "Comerciant nevalid" },
                { "Pick up the card", "Картата да бъде задържана", "Ridica cardul" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Technical problem", "Технически проблем", "Problema tehnica" },
                { "Pick up the card", "Картата да бъде задържана", "Ridica cardul" },
                { "Transaction is approved after addition cardholder verification", "Транзакцията да бъде одобрена след допълнителна автентикация на картодържателите", "Tranzactia este aprobata dupa verificarea suplimentara a titularului de card" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Invalid transaction", "Невалидна транзакция", "Tranzactie invalida" },
                { "Invalid amount", "Неправилна сума", "Suma nevalida" },
                { "Invalid card number", "Невалиден номер на карта", "Numar de card invalid" },
                { "Unable to route to issuer host", "Невъзможно пренасочване към системата на издателя", "Imposibil de contactat banca emitenta" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "No record in file", "Не се открива запис във файл", "Nicio inregistrare in fisier" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "The file is temporary unaccessible", "Файлът временно не е достъпен", "Fisierul este temporar inaccesibil" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "The message contained format error", "Грешка във формата на съобщението", "Mesajul continea o eroare de format" },
                { "The issuer host was signed off", "Издателя не е наличен", "HOST-ul emitentului a fost deconectat" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Expired card", "Картата е с изтекъл срок", "Card expirat" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Restricted card. Pick up the card", "Забранена карта. Картата да бъде задържана", "Card restrictionat. Ridica cardul" },
                { "Pick up the card and call security department", "Картата да бъде задържана и да се уведоми охраната", "Ridicati cardul si sunati la departamentul de securitate" },
                { "Allowable PIN tries exceeded", "Надхвърлен максимален брой ПИН опити", "Au fost depasite incercarile permise de PIN" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Lost card. Pick up the card", "Загубена карта. Картата да бъде задържана", "Card pierdut. Ridica cardul" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Stolen card. Pick up the card", "Открадната карта. Картата да бъде задържана", "Card furat. Ridica cardul" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Insufficient funds", "Недостатъчна наличност", "Fonduri insuficiente" },
                { "No checking account", "Няма номер на сметка", "Fara cont curent" },
                { "No savings account", "Няма спестовна сметка", "Fara cont de economii" },
                { "Expired card", "Картата е с изтекъл срок", "Card expirat" },
                { "Incorrect PIN", "Грешен ПИН", "PIN incorect" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Transaction is not permitted to cardholder", "Транзакцията не е разрешена за картодържателя", "Tranzactia nu este permisa detinatorului cardului" },
                { "Transaction is not permitted to terminal", "Транзакцията не е разрешена за терминала", "Tranzactia nu este permisa de catre terminal" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Exceeds withdraw amount limit", "Изчерпан лимит", "Depaseste limita permisa pentru retragere" },
                { "Restricted card. Pick up the card", "Забранена карта. Картата да бъде задържана", "Card restrictionat. Ridica cardul" },
                { "Security violation", "Нарушена сигурност", "Security Breach" },
                { "Original amount is incorrect", "Неправилна стойност за сума", "Suma originala este incorecta" },
                { "Exceeds withdraw frequency limit", "Надхвърлен допустим брой транзакции", "Depaseste limita de frecventa pentru retrageri" },
                { "Pick up the card and call security department", "Картата да бъде задържана и да се уведоми охраната", "Ridicati cardul si sunati la departamentul de securitate" },
                { "Pick up the card and call security department", "Картата да бъде задържана и да се уведоми охраната", "Ridicati cardul si sunati la departamentul de securitate" },
                { "Response received too late", "Късно получен отговор", "Raspuns primit prea târziu" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Allowable number of PIN tries exceeded", "Надхвърлен максимален брой ПИН опити", "Numarul permis de incercari PIN a fost depasit" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Issuer does not part. in the service", "Издателят не поддържа услугата", "Emitentul nu accepta serviciul" },
                { "Account balance is unavailable", "Балансът по сметка не е наличен", "Soldul contului este indisponibil" },
                { "Unacceptable PIN", "Недостъпен ПИН", "PIN neaceptat" },
                { "Network error", "Грешка в мрежата", "Eroare de retea" },
                { "PIN cryptographic error", "Грешка в криптирането на ПИН", "Eroare criptografica PIN" },
                { "Timeout", "Таймаут", "Timeout" },
                { "Communication failed", "Комуникационна грешка", "Comunicarea a esuat" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Account number, address or CVVS2 verification", "Провери сметка, адрес или CVV2", "Numarul de cont, adresa sau CVVS2 verificat" },
                { "PIN validation not possible", "Невъзможна проверка на ПИН", "Validarea PIN nu este posibila" },
                { "Partial approved transaction", "Частично одобрена транзакция", "Tranzactie partial aprobata" },
                { "Cryptographic error", "Криптографска грешка", "Eroare criptografica" },
                { "Authentication failed", "Грешка при автентикация", "Autentificare esuata" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Issuer is inoperative", "Издателя не е наличен", "Emitentul este indisponibil" },
                { "Issuer is inoperative", "Издателя не е наличен", "Emitentul este indisponibil" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Duplicate transaction", "Дублирана транзакция", "Tranzactie duplicata" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "System malfunction", "Грешка в системата", "Defectiune a sistemului" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
                { "Rejected transaction", "Отказана транзакция", "Tranzactie respinsa" },
        };
    }
}
