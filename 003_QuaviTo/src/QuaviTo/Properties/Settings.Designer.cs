namespace QuaviTo.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string port {
            get {
                return ((string)(this["port"]));
            }
            set {
                this["port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int baud {
            get {
                return ((int)(this["baud"]));
            }
            set {
                this["baud"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string pdf_curr {
            get {
                return ((string)(this["pdf_curr"]));
            }
            set {
                this["pdf_curr"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool advanced_mode {
            get {
                return ((bool)(this["advanced_mode"]));
            }
            set {
                this["advanced_mode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool upgrade_seetings {
            get {
                return ((bool)(this["upgrade_seetings"]));
            }
            set {
                this["upgrade_seetings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"ver. 1.2.3
- [TextLenght] auto detect with GS command
- "","" and ""."" can be used for decimal separator
- support scroll in long command description

ver. 1.2.4
- bug fixes
- auto update

ver. 1.2.7
- Keeps settings between versions
- Tracking of changes between versions.

ver. 1.2.8
- Auto update can be started later.
- Support for entering hex formatted string values prefixed by '0x' , 
    e.g.:    some0xFFvalue
- Support for long command names.

ver. 1.2.9
- Support for Georgian characters.

ver. 1.3.1
- Setting for keeping comport open between commands. 
  It will be auto closed if it is inactive in a period of 15 sec. 
- Support for default pdf library.
  It will be auto loaded on start, if included in installation.
 
ver. 1.3.2
- Supports WIFI / LAN .

ver. 1.3.3
- TCP connection auto reconnect.
- Waiting for completion of slower ZFP commands.
- UI changes.

ver. 1.3.4
- Internal changes.

ver. 1.3.5
- Export lib definitions.

ver. 1.3.6
- Rename option arguments in definitions. 
- Export supports format: _XX_YYMMDDHHmm.pdf .

ver. 1.3.7
- Build lib package. 

ver. 1.3.8
- Internal changes. 
- Default library mode works only with one protocol.

ver 1.3.9
- Internal changes.

ver 1.4.0
- Detailed error checks in definition export.

ver 1.4.1
- Check of option names before definition export.

ver 1.4.2
- Linux server included in the build.
- Setup for modules included in the build.
- Configuration of the demos.
- Additional checks for names.

ver 1.4.4
- More checks for protocol syntax and definition export.
- Support BG EN encodings.

ver 1.4.6
- Build process changes.
- LAN/WiFi connection password changes.

ver 1.4.8
- More checks for protocol syntax in definition export.

ver 1.5.0
- Support Ethiopean Encoding.

ver 1.5.4
- Build process creates:
       Definitions for FileServer.    
       ChangeLog.txt.
- Program Designer for commands, batches... 
- Batch editing and parametrization.
- More checks for zfpdef names in definition export.
 
ver 1.5.6
- Designer improvments.
- Selecton of library from server.
- More checks for keywords in definition export.

ver 1.6.0
- Support Polish (PL) Encoding.
- Designer improvments.

ver 1.6.3
- Empty value can be selected for Non Compulsory Options

ver 1.6.5
- Supports ELCOM protocol.
- Internal changes.

ver 1.7.0
- Reading EJ copies it to clipboard.
- Designer improvments.










ver 1.7.1
- GS Model команда.
- Проверка на резултат от batch.
- Имената на командите в дървото завършват с байт на командата

ver 1.7.2
- Генериране на файл сървър демота както при batch-овете.
- 'Команди' за проверка на резултат, пауза и коментар в batch. 

ver 1.7.5
- Поддръжка на TZ протоколи
- 'Build' конфигурира ф.сървър примерите по страна BG,RO,LT... 

ver 1.7.6
- Промени по 'Build'

ver 1.7.7
- нова GS Info 

ver 1.7.8
- Въвеждане на hex code, примерно:  
       PrintText(  12[0x33]456[0x37]8[0x39] )

ver 1.7.9
-  'Build' за ELCOM

ver 1.8.0
- Поддръжка  за Monte Negro

ver 1.8.1
- 'Голяма' директна команда

ver 1.8.2
- Поддръжка за Cuba -  codepage 1252

ver 1.8.4
-  Функция за изпращане на необлечен текст и hex по COM / TCP 
   в раздел OTHER / ReadWriteRaw
-  Поддръжка за RS, ZW
-  Нова структура на BUILD output
-  Молдова с поддръжка на кирилица 

ver 1.8.5
-  Сърбия - codepage 1251 

ver 1.8.6
-  изключване на  номерацията  на съобщения: 
   Settings / Disable NBL increment

ver 1.8.7
-  промени по статуса

ver 1.8.8
-  форматиран резултат при команди за четене

ver 1.8.9
-  по-бързо търсене на ФУ 
-  промени при експорт на дефиниции

ver 1.9.0
- поддръжка на PA протоколи
- забързано изпълнение на batch

ver 1.9.1
- описания на кодове за грешки

ver 1.9.2
- промени по BUILD процеса

ver 1.9.4
- създаване на BATCH- ове за дистанционно изпълнение от ФУ
- клавишна комбинация CTRL-A 
- увеличено време на изчакване при изпълнение на batch
- изчистване на паразитни байтове от RS при липсващо ФУ  
- Полша Encoding 1250


ver 1.9.5
- подобрения по designer-a
- още конфигурации по build-a
- отметка ""Аuto signal FD"" в settings

- разпознаваеми HEX стрингове
  в директните команди: 
1. смесено  :   0x020x2C0x210x37TEXT Line0x320x390x0A
2. само хекс:  0A F3 BC FF                 (поне 3 байта)
3. само хекс:  0x0A 0xF3 0xBC 0xFF 
  във всички други команди по протокол: 
  [0xAB] 

ver 1.9.6
- преименуване и премахване на опции от designer-a
- авоматична актуализация на дата час, команда 0x48

ver 1.9.7
- намален timeout на  автоматичното затваряне на COM порт от 
15 на 3 секунди.
-""auto signal device"" отваря и затваря порт при работа по COM/USB

ver 2.0.0
- засичане на разпаданата връзка поради рестартирано ФУ 
   по LAN/WIFI  и автоматичен рекънект 
- търсачка на команди

ver 2.0.2
- поддръжка на команди връщащи   дължина + данни  (JSON, XML...)
 
ver 2.0.3
- оптимизация на дълги четения по WIFI

ver 2.0.4
- съкратени имена на раздели и команди
")]
        public string readme {
            get {
                return ((string)(this["readme"]));
            }
            set {
                this["readme"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool keep_comport_open {
            get {
                return ((bool)(this["keep_comport_open"]));
            }
            set {
                this["keep_comport_open"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool comport_connection {
            get {
                return ((bool)(this["comport_connection"]));
            }
            set {
                this["comport_connection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8000")]
        public int tcp_port {
            get {
                return ((int)(this["tcp_port"]));
            }
            set {
                this["tcp_port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192.168.88.160")]
        public string tcp_ip {
            get {
                return ((string)(this["tcp_ip"]));
            }
            set {
                this["tcp_ip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("123456")]
        public string tcp_psw {
            get {
                return ((string)(this["tcp_psw"]));
            }
            set {
                this["tcp_psw"] = value;
            }
        }
    }
}
