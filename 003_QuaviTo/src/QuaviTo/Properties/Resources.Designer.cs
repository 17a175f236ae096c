namespace QuaviTo.Properties {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Resources;


    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager c = new ResourceManager(ResourceStrings.bgf(-408516249), typeof(Resources).Assembly);
                    resourceMan = c;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static Bitmap _112_RefreshArrow_Blue_48x48_72
        {
            get
            {
                object c = ResourceManager.GetObject(ResourceStrings.bgf(-408516279), resourceCulture);
                return (Bitmap)c;
            }
        }

        public static Bitmap _1474_Tape_48x48 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516305), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap _1485303788_magnifier {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516348), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap _305_Close_16x16_72 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516128), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap action_add_16xMD {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516134), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Addacomment_8818 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516173), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap AddComponent_367 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516184), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap AddControl_371 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516223), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap AddEvent_5539 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516492), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap AddForm_369 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516504), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap AddMethod_5562 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516518), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap AddModule_368 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516559), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Icon Annotate_Warning {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516571), resourceCulture);
                return ((Icon)(obj));
            }
        }

        public static Bitmap Arrow_Back {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516582), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_back_color_32xLG {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516595), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_emty_down_big {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516376), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_epmty_right_big {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516414), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Arrow_Forward {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516418), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_Forward_color_32xLG {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408516462), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_full_down_big {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514702), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_full_right_big {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514708), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_left2 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514743), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_Next_16xLG {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514757), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_Next_16xLG_color {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514800), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_previous_16xLG {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514801), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_Previous_16xLG_color {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514584), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap arrow_right2 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514613), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Arrowhead_Down_01_1_ {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514628), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Arrowhead_Right {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514663), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Arrowhead_right_01 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514673), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap batch_video {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514970), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap btn_close_normal {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514984), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Check_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515023), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap CheckBoxHS {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515040), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap closed {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515053), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap closedred {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515042), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Cube_Molecule {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515058), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Data_Export_WF {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514846), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap delete_normel {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514855), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap DeleteHS {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514867), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap design {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514886), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap dots {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514903), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Down_Arrow_1 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514926), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Down_Arrow_WF {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408514937), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Download_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515205), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap drid {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515217), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap error {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515240), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap export__1_ {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515260), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Icon Flag_Yellow {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515273), resourceCulture);
                return ((Icon)(obj));
            }
        }

        public static Bitmap FlatList_11939_24 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515287), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Folder_6221 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515327), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap FolderOpen_7140_24 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515085), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap GenerateAll {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515094), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap GenerateMethod_318 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515108), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap help {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515145), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap help_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515168), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap ic_media_pause {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515184), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap ic_media_play {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515193), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap ic_media_stop {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515461), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Image_24x {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515473), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Label_684 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515489), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap list_16xLG {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515505), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap list_16xMD {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515522), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap logo2 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515567), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap logo3 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515555), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap menu_batch {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515575), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap menu_batch_settings {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515336), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap menu_library2 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515374), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap menu_settings {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515386), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static byte[] Newtonsoft_Json {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515398), resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static Bitmap NumberedBullets_11696_32 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408515440), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap open {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521871), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap openred {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521862), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Panel {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521880), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Pause2 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521900), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap PauseHS {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521917), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap PlayHS {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521935), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap presence_video_away {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521924), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap presence_video_online {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521962), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap presence_video_online_grey {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521742), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap processes_5760_24 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521771), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap processes_5760_32 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521779), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap RecordRound_16xMD {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521819), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap refresh {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521827), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap refresh2 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521845), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap RefreshDocViewHS {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522120), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Remove_16xSM {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522159), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap remove_form {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522174), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap Save_02 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522188), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap search {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522206), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap settings_16 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522223), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap settings_32 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522237), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap startRecord {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408521995), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap stop {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522009), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap stop1 {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522032), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap StopHS {
            get {
                object obj = ResourceManager.GetObject(ResourceStrings.bgf(-408522020), resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        public static Bitmap stopRecord
        {
            get
            {
                object c = ResourceManager.GetObject(ResourceStrings.bgf(-408522037), resourceCulture);
                return (Bitmap)c;
            }
        }
    }
}
