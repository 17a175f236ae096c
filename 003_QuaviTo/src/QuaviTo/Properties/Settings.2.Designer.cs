namespace QuaviTo.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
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
                return ((string)(this[ResourceTextLookup.LookupString(1106204539)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204539)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int baud {
            get {
                return ((int)(this[ResourceTextLookup.LookupString(1106204516)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204516)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string pdf_curr {
            get {
                return ((string)(this[ResourceTextLookup.LookupString(1106204305)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204305)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool advanced_mode {
            get {
                return ((bool)(this[ResourceTextLookup.LookupString(1106204318)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204318)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool upgrade_seetings {
            get {
                return ((bool)(this[ResourceTextLookup.LookupString(1106204338)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204338)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ver. 1.2.3\r\n- [TextLenght] auto detect with GS command\r\n- \",\" and \".\" can be used for decimal separator\r\n- support scroll in long command description\r\n\r\nver. 1.2.4\r\n- bug fixes\r\n- auto update\r\n\r\nver. 1.2.7\r\n- Keeps settings between versions\r\n- Tracking of changes between versions.\r\n\r\nver. 1.2.8\r\n- Auto update can be started later.\r\n- Support for entering hex formatted string values prefixed by '0x' , \r\n    e.g.:    some0xFFvalue\r\n- Support for long command names.\r\n\r\nver. 1.2.9\r\n- Support for Georgian characters.\r\n\r\nver. 1.3.1\r\n- Setting for keeping comport open between commands. \r\n  It will be auto closed if it is inactive in a period of 15 sec. \r\n- Support for default pdf library.\r\n  It will be auto loaded on start, if included in installation.\r\n \r\nver. 1.3.2\r\n- Supports WIFI / LAN .\r\n\r\nver. 1.3.3\r\n- TCP connection auto reconnect.\r\n- Waiting for completion of slower ZFP commands.\r\n- UI changes.\r\n\r\nver. 1.3.4\r\n- Internal changes.\r\n\r\nver. 1.3.5\r\n- Export lib definitions.\r\n\r\nver. 1.3.6\r\n- Rename option arguments in definitions. \r\n- Export supports format: _XX_YYMMDDHHmm.pdf .\r\n\r\nver. 1.3.7\r\n- Build lib package. \r\n\r\nver. 1.3.8\r\n- Internal changes. \r\n- Default library mode works only with one protocol.\r\n\r\nver 1.3.9\r\n- Internal changes.\r\n\r\nver 1.4.0\r\n- Detailed error checks in definition export.\r\n\r\nver 1.4.1\r\n- Check of option names before definition export.\r\n\r\nver 1.4.2\r\n- Linux server included in the build.\r\n- Setup for modules included in the build.\r\n- Configuration of the demos.\r\n- Additional checks for names.\r\n\r\nver 1.4.4\r\n- More checks for protocol syntax and definition export.\r\n- Support BG EN encodings.\r\n\r\nver 1.4.6\r\n- Build process changes.\r\n- LAN/WiFi connection password changes.\r\n\r\nver 1.4.8\r\n- More checks for protocol syntax in definition export.\r\n\r\nver 1.5.0\r\n- Support Ethiopean Encoding.\r\n\r\nver 1.5.4\r\n- Build process creates:\r\n       Definitions for FileServer.    \r\n       ChangeLog.txt.\r\n- Program Designer for commands, batches... \r\n- Batch editing and parametrization.\r\n- More checks for zfpdef names in definition export.\r\n \r\nver 1.5.6\r\n- Designer improvments.\r\n- Selecton of library from server.\r\n- More checks for keywords in definition export.\r\n\r\nver 1.6.0\r\n- Support Polish (PL) Encoding.\r\n- Designer improvments.\r\n\r\nver 1.6.3\r\n- Empty value can be selected for Non Compulsory Options\r\n\r\nver 1.6.5\r\n- Supports ELCOM protocol.\r\n- Internal changes.\r\n\r\nver 1.7.0\r\n- Reading EJ copies it to clipboard.\r\n- Designer improvments.\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\nver 1.7.1\r\n- GS Model команда.\r\n- Проверка на резултат от batch.\r\n- Имената на командите в дървото завършват с байт на командата\r\n\r\nver 1.7.2\r\n- Генериране на файл сървър демота както при batch-овете.\r\n- 'Команди' за проверка на резултат, пауза и коментар в batch. \r\n\r\nver 1.7.5\r\n- Поддръжка на TZ протоколи\r\n- 'Build' конфигурира ф.сървър примерите по страна BG,RO,LT... \r\n\r\nver 1.7.6\r\n- Промени по 'Build'\r\n\r\nver 1.7.7\r\n- нова GS Info \r\n\r\nver 1.7.8\r\n- Въвеждане на hex code, примерно:  \r\n       PrintText(  12[0x33]456[0x37]8[0x39] )\r\n\r\nver 1.7.9\r\n-  'Build' за ELCOM\r\n\r\nver 1.8.0\r\n- Поддръжка  за Monte Negro\r\n\r\nver 1.8.1\r\n- 'Голяма' директна команда\r\n\r\nver 1.8.2\r\n- Поддръжка за Cuba -  codepage 1252\r\n\r\nver 1.8.4\r\n-  Функция за изпращане на необлечен текст и hex по COM / TCP \r\n   в раздел OTHER / ReadWriteRaw\r\n-  Поддръжка за RS, ZW\r\n-  Нова структура на BUILD output\r\n-  Молдова с поддръжка на кирилица \r\n\r\nver 1.8.5\r\n-  Сърбия - codepage 1251 \r\n\r\nver 1.8.6\r\n-  изключване на  номерацията  на съобщения: \r\n   Settings / Disable NBL increment\r\n\r\nver 1.8.7\r\n-  промени по статуса\r\n\r\nver 1.8.8\r\n-  форматиран резултат при команди за четене\r\n\r\nver 1.8.9\r\n-  по-бързо търсене на ФУ \r\n-  промени при експорт на дефиниции\r\n\r\nver 1.9.0\r\n- поддръжка на PA протоколи\r\n- забързано изпълнение на batch\r\n\r\nver 1.9.1\r\n- описания на кодове за грешки\r\n\r\nver 1.9.2\r\n- промени по BUILD процеса\r\n\r\nver 1.9.4\r\n- създаване на BATCH- ове за дистанционно изпълнение от ФУ\r\n- клавишна комбинация CTRL-A \r\n- увеличено време на изчакване при изпълнение на batch\r\n- изчистване на паразитни байтове от RS при липсващо ФУ  \r\n- Полша Encoding 1250\r\n")]
        public string readme {
            get {
                return ((string)(this[ResourceTextLookup.LookupString(1106204331)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204331)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool keep_comport_open {
            get {
                return ((bool)(this[ResourceTextLookup.LookupString(1106204374)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204374)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool comport_connection {
            get {
                return ((bool)(this[ResourceTextLookup.LookupString(1106204366)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204366)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8000")]
        public int tcp_port {
            get {
                return ((int)(this[ResourceTextLookup.LookupString(1106204393)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204393)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192.168.88.160")]
        public string tcp_ip {
            get {
                return ((string)(this[ResourceTextLookup.LookupString(1106204182)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204182)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("123456")]
        public string tcp_psw {
            get {
                return ((string)(this[ResourceTextLookup.LookupString(1106204165)]));
            }
            set {
                this[ResourceTextLookup.LookupString(1106204165)] = value;
            }
        }
    }
}
