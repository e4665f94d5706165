#pragma warning disable 1591
[assembly: global::Android.Runtime.ResourceDesignerAttribute("Quaratia.Share.App.Droid.Resource", IsApplication=true)]

namespace Quaratia.Share.App.Droid {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.93")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Animation {
			
			// aapt resource value: 0x7F010000
			public const int abc_fade_in = 2130771968;
			
			// aapt resource value: 0x7F010001
			public const int abc_slide_out_bottom = 2130771969;
			
			// aapt resource value: 0x7F010002
			public const int animate_enter = 2130771970;
			
			// aapt resource value: 0x7F010003
			public const int animate_leave = 2130771971;
			
			// aapt resource value: 0x7F010004
			public const int fade_in = 2130771972;
			
			// aapt resource value: 0x7F010005
			public const int fade_out = 2130771973;
			
			// aapt resource value: 0x7F010006
			public const int hold = 2130771974;
			
			// aapt resource value: 0x7F010007
			public const int slide_in_left = 2130771975;
			
			// aapt resource value: 0x7F010008
			public const int slide_out_right = 2130771976;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7F020000
			public const int blue = 2130837504;
			
			// aapt resource value: 0x7F020001
			public const int colorSelected = 2130837505;
			
			// aapt resource value: 0x7F020002
			public const int dodgerBlue = 2130837506;
			
			// aapt resource value: 0x7F020003
			public const int grayLight = 2130837507;
			
			// aapt resource value: 0x7F020004
			public const int grayLighter = 2130837508;
			
			// aapt resource value: 0x7F020005
			public const int grayLighterClear = 2130837509;
			
			// aapt resource value: 0x7F020006
			public const int lightGray = 2130837510;
			
			// aapt resource value: 0x7F020007
			public const int maroonCharcoal_light = 2130837511;
			
			// aapt resource value: 0x7F020008
			public const int primaryDark = 2130837512;
			
			// aapt resource value: 0x7F020009
			public const int refresherCircle1 = 2130837513;
			
			// aapt resource value: 0x7F02000A
			public const int refresherCircle2 = 2130837514;
			
			// aapt resource value: 0x7F02000B
			public const int refresherCircle3 = 2130837515;
			
			// aapt resource value: 0x7F02000C
			public const int rounded_button_settingscard_downloaded = 2130837516;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7F030000
			public const int walkthrough_indicator_size = 2130903040;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7F040000
			public const int getstarted_button = 2130968576;
			
			// aapt resource value: 0x7F040001
			public const int ic_back = 2130968577;
			
			// aapt resource value: 0x7F040002
			public const int ic_cloud_bluefg_24dp = 2130968578;
			
			// aapt resource value: 0x7F040003
			public const int ic_forward = 2130968579;
			
			// aapt resource value: 0x7F040004
			public const int ic_person = 2130968580;
			
			// aapt resource value: 0x7F040005
			public const int ic_team = 2130968581;
			
			// aapt resource value: 0x7F040006
			public const int indicator_fragment = 2130968582;
			
			// aapt resource value: 0x7F040007
			public const int sitemap_flow = 2130968583;
			
			// aapt resource value: 0x7F040008
			public const int sitemap_folder = 2130968584;
			
			// aapt resource value: 0x7F040009
			public const int sitemap_page = 2130968585;
			
			// aapt resource value: 0x7F04000A
			public const int unselectable_row = 2130968586;
			
			// aapt resource value: 0x7F04000B
			public const int walkthrough1 = 2130968587;
			
			// aapt resource value: 0x7F04000C
			public const int walkthrough2 = 2130968588;
			
			// aapt resource value: 0x7F04000D
			public const int walkthrough3 = 2130968589;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7F050000
			public const int action_bar_title = 2131034112;
			
			// aapt resource value: 0x7F050001
			public const int action_logout = 2131034113;
			
			// aapt resource value: 0x7F050002
			public const int all_prototypes_fragment_name = 2131034114;
			
			// aapt resource value: 0x7F050003
			public const int backToLoginButton = 2131034115;
			
			// aapt resource value: 0x7F050004
			public const int backToLoginText = 2131034116;
			
			// aapt resource value: 0x7F050005
			public const int backToServerText = 2131034117;
			
			// aapt resource value: 0x7F050006
			public const int button_next = 2131034118;
			
			// aapt resource value: 0x7F050007
			public const int cloudTabButton = 2131034119;
			
			// aapt resource value: 0x7F050008
			public const int container = 2131034120;
			
			// aapt resource value: 0x7F050009
			public const int continueButton = 2131034121;
			
			// aapt resource value: 0x7F05000A
			public const int createAccount = 2131034122;
			
			// aapt resource value: 0x7F05000B
			public const int date = 2131034123;
			
			// aapt resource value: 0x7F05000C
			public const int download = 2131034124;
			
			// aapt resource value: 0x7F05000D
			public const int downloadArrow = 2131034125;
			
			// aapt resource value: 0x7F05000E
			public const int emailText = 2131034126;
			
			// aapt resource value: 0x7F05000F
			public const int emptyMessage = 2131034127;
			
			// aapt resource value: 0x7F050010
			public const int forgotPassword = 2131034128;
			
			// aapt resource value: 0x7F050011
			public const int forgotPasswordBackButton = 2131034129;
			
			// aapt resource value: 0x7F050012
			public const int forgotPasswordLayout = 2131034130;
			
			// aapt resource value: 0x7F050013
			public const int forgotPasswordLayoutEmailX = 2131034131;
			
			// aapt resource value: 0x7F050014
			public const int forgotPasswordLogo = 2131034132;
			
			// aapt resource value: 0x7F050015
			public const int forgotPasswordSub = 2131034133;
			
			// aapt resource value: 0x7F050016
			public const int forgotPasswordText = 2131034134;
			
			// aapt resource value: 0x7F050017
			public const int hostText = 2131034135;
			
			// aapt resource value: 0x7F050018
			public const int hostTitleText = 2131034136;
			
			// aapt resource value: 0x7F050019
			public const int icon = 2131034137;
			
			// aapt resource value: 0x7F05001A
			public const int indicators = 2131034138;
			
			// aapt resource value: 0x7F05001B
			public const int itemDate = 2131034139;
			
			// aapt resource value: 0x7F05001C
			public const int itemName = 2131034140;
			
			// aapt resource value: 0x7F05001D
			public const int itemShortCode = 2131034141;
			
			// aapt resource value: 0x7F05001E
			public const int listView = 2131034142;
			
			// aapt resource value: 0x7F05001F
			public const int loadingIndicator = 2131034143;
			
			// aapt resource value: 0x7F050020
			public const int localDate = 2131034144;
			
			// aapt resource value: 0x7F050021
			public const int localIcon = 2131034145;
			
			// aapt resource value: 0x7F050022
			public const int localName = 2131034146;
			
			// aapt resource value: 0x7F050023
			public const int localSettingsMenuIcon = 2131034147;
			
			// aapt resource value: 0x7F050024
			public const int localTabButton = 2131034148;
			
			// aapt resource value: 0x7F050025
			public const int login_button = 2131034149;
			
			// aapt resource value: 0x7F050026
			public const int loginButton = 2131034150;
			
			// aapt resource value: 0x7F050027
			public const int loginLayout = 2131034151;
			
			// aapt resource value: 0x7F050028
			public const int loginLayoutEmail = 2131034152;
			
			// aapt resource value: 0x7F050029
			public const int loginLogo = 2131034153;
			
			// aapt resource value: 0x7F05002A
			public const int loginOptions = 2131034154;
			
			// aapt resource value: 0x7F05002B
			public const int loginTextPassword = 2131034155;
			
			// aapt resource value: 0x7F05002C
			public const int loginUseCloudButton = 2131034156;
			
			// aapt resource value: 0x7F05002D
			public const int loginUseEnterpriseButton = 2131034157;
			
			// aapt resource value: 0x7F05002E
			public const int name = 2131034158;
			
			// aapt resource value: 0x7F05002F
			public const int nestIcon = 2131034159;
			
			// aapt resource value: 0x7F050030
			public const int notYourServerText = 2131034160;
			
			// aapt resource value: 0x7F050031
			public const int pager = 2131034161;
			
			// aapt resource value: 0x7F050032
			public const int passwordText = 2131034162;
			
			// aapt resource value: 0x7F050033
			public const int progressBar = 2131034163;
			
			// aapt resource value: 0x7F050034
			public const int progressLayout = 2131034164;
			
			// aapt resource value: 0x7F050035
			public const int prototype_dialog_back = 2131034165;
			
			// aapt resource value: 0x7F050036
			public const int prototype_dialog_forward = 2131034166;
			
			// aapt resource value: 0x7F050037
			public const int prototype_dialog_refresh = 2131034167;
			
			// aapt resource value: 0x7F050038
			public const int prototype_list = 2131034168;
			
			// aapt resource value: 0x7F050039
			public const int prototypeSettings = 2131034169;
			
			// aapt resource value: 0x7F05003A
			public const int recyclerview = 2131034170;
			
			// aapt resource value: 0x7F05003B
			public const int resetButton = 2131034171;
			
			// aapt resource value: 0x7F05003C
			public const int samlLogin = 2131034172;
			
			// aapt resource value: 0x7F05003D
			public const int samlWebview = 2131034173;
			
			// aapt resource value: 0x7F05003E
			public const int server = 2131034174;
			
			// aapt resource value: 0x7F05003F
			public const int settingsMenuIcon = 2131034175;
			
			// aapt resource value: 0x7F050040
			public const int sitemap_row = 2131034176;
			
			// aapt resource value: 0x7F050041
			public const int sitemap_row_text = 2131034177;
			
			// aapt resource value: 0x7F050042
			public const int titleText = 2131034178;
			
			// aapt resource value: 0x7F050043
			public const int toolbar = 2131034179;
			
			// aapt resource value: 0x7F050044
			public const int view = 2131034180;
			
			// aapt resource value: 0x7F050045
			public const int viewDocumentationRefresher = 2131034181;
			
			// aapt resource value: 0x7F050046
			public const int viewSystemHeader = 2131034182;
			
			// aapt resource value: 0x7F050047
			public const int walkThroughImage = 2131034183;
			
			// aapt resource value: 0x7F050048
			public const int walkThroughMobileText = 2131034184;
			
			// aapt resource value: 0x7F050049
			public const int walkThroughText = 2131034185;
			
			// aapt resource value: 0x7F05004A
			public const int webview = 2131034186;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7F060000
			public const int activity_prototype_webview = 2131099648;
			
			// aapt resource value: 0x7F060001
			public const int activity_valdero = 2131099649;
			
			// aapt resource value: 0x7F060002
			public const int activity_walkthrough = 2131099650;
			
			// aapt resource value: 0x7F060003
			public const int ConsumerLoginLayout = 2131099651;
			
			// aapt resource value: 0x7F060004
			public const int dialog_prototype = 2131099652;
			
			// aapt resource value: 0x7F060005
			public const int EnterHostLayout = 2131099653;
			
			// aapt resource value: 0x7F060006
			public const int ForgotPasswordLayout = 2131099654;
			
			// aapt resource value: 0x7F060007
			public const int fragment_list = 2131099655;
			
			// aapt resource value: 0x7F060008
			public const int listitem_folder = 2131099656;
			
			// aapt resource value: 0x7F060009
			public const int listitem_prototype = 2131099657;
			
			// aapt resource value: 0x7F06000A
			public const int listitem_settings = 2131099658;
			
			// aapt resource value: 0x7F06000B
			public const int listitem_settings_full = 2131099659;
			
			// aapt resource value: 0x7F06000C
			public const int loginLayout = 2131099660;
			
			// aapt resource value: 0x7F06000D
			public const int SamlWebviewLayout = 2131099661;
			
			// aapt resource value: 0x7F06000E
			public const int sitemap_item = 2131099662;
			
			// aapt resource value: 0x7F06000F
			public const int walkthrough_item = 2131099663;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7F070000
			public const int menu_valdero = 2131165184;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7F080000
			public const int all_prototypes = 2131230720;
			
			// aapt resource value: 0x7F080001
			public const int app_name = 2131230721;
			
			// aapt resource value: 0x7F080002
			public const int back = 2131230722;
			
			// aapt resource value: 0x7F080003
			public const int back_to_login = 2131230723;
			
			// aapt resource value: 0x7F080004
			public const int button_next = 2131230724;
			
			// aapt resource value: 0x7F080005
			public const int cloud_tab = 2131230725;
			
			// aapt resource value: 0x7F080006
			public const int continue_to_login = 2131230726;
			
			// aapt resource value: 0x7F080007
			public const int create_account = 2131230727;
			
			// aapt resource value: 0x7F080008
			public const int delete = 2131230728;
			
			// aapt resource value: 0x7F080009
			public const int dlg_cant_download_text = 2131230729;
			
			// aapt resource value: 0x7F08000A
			public const int dlg_cant_download_title = 2131230730;
			
			// aapt resource value: 0x7F08000B
			public const int download = 2131230731;
			
			// aapt resource value: 0x7F08000C
			public const int downloaded = 2131230732;
			
			// aapt resource value: 0x7F08000D
			public const int email_required_message = 2131230733;
			
			// aapt resource value: 0x7F08000E
			public const int failed_unzip_message = 2131230734;
			
			// aapt resource value: 0x7F08000F
			public const int forgot_password = 2131230735;
			
			// aapt resource value: 0x7F080010
			public const int forgot_password_success_message = 2131230736;
			
			// aapt resource value: 0x7F080011
			public const int forward = 2131230737;
			
			// aapt resource value: 0x7F080012
			public const int get_started = 2131230738;
			
			// aapt resource value: 0x7F080013
			public const int hint_email = 2131230739;
			
			// aapt resource value: 0x7F080014
			public const int hint_host = 2131230740;
			
			// aapt resource value: 0x7F080015
			public const int hint_password = 2131230741;
			
			// aapt resource value: 0x7F080016
			public const int local_prototypes = 2131230742;
			
			// aapt resource value: 0x7F080017
			public const int local_tab = 2131230743;
			
			// aapt resource value: 0x7F080018
			public const int log_in = 2131230744;
			
			// aapt resource value: 0x7F080019
			public const int log_out = 2131230745;
			
			// aapt resource value: 0x7F08001A
			public const int log_out_message = 2131230746;
			
			// aapt resource value: 0x7F08001B
			public const int message_cloud_error = 2131230747;
			
			// aapt resource value: 0x7F08001C
			public const int message_expoprojectdownload = 2131230748;
			
			// aapt resource value: 0x7F08001D
			public const int message_prototype_list_error = 2131230749;
			
			// aapt resource value: 0x7F08001E
			public const int message_prototype_load_error = 2131230750;
			
			// aapt resource value: 0x7F08001F
			public const int message_wrong_account = 2131230751;
			
			// aapt resource value: 0x7F080020
			public const int mypref_webview_iscloud = 2131230752;
			
			// aapt resource value: 0x7F080021
			public const int mypref_webview_isexpo = 2131230753;
			
			// aapt resource value: 0x7F080022
			public const int mypref_webview_resourcedirversion = 2131230754;
			
			// aapt resource value: 0x7F080023
			public const int mypref_webview_shortcut = 2131230755;
			
			// aapt resource value: 0x7F080024
			public const int mypref_webview_targetprototypeid = 2131230756;
			
			// aapt resource value: 0x7F080025
			public const int mypref_webview_url = 2131230757;
			
			// aapt resource value: 0x7F080026
			public const int not_your_server = 2131230758;
			
			// aapt resource value: 0x7F080027
			public const int open_in_browser = 2131230759;
			
			// aapt resource value: 0x7F080028
			public const int permission_error_desc = 2131230760;
			
			// aapt resource value: 0x7F080029
			public const int prototype_list_empty_cloud = 2131230761;
			
			// aapt resource value: 0x7F08002A
			public const int prototype_list_empty_local = 2131230762;
			
			// aapt resource value: 0x7F08002B
			public const int reset_password = 2131230763;
			
			// aapt resource value: 0x7F08002C
			public const int saml_login_error = 2131230764;
			
			// aapt resource value: 0x7F08002D
			public const int show_status_bar = 2131230765;
			
			// aapt resource value: 0x7F08002E
			public const int sign_in_sso = 2131230766;
			
			// aapt resource value: 0x7F08002F
			public const int title_error = 2131230767;
			
			// aapt resource value: 0x7F080030
			public const int title_unknown_error = 2131230768;
			
			// aapt resource value: 0x7F080031
			public const int use_business = 2131230769;
			
			// aapt resource value: 0x7F080032
			public const int use_premises = 2131230770;
			
			// aapt resource value: 0x7F080033
			public const int userid = 2131230771;
			
			// aapt resource value: 0x7F080034
			public const int view_prototype = 2131230772;
			
			// aapt resource value: 0x7F080035
			public const int walkthrough_comments = 2131230773;
			
			// aapt resource value: 0x7F080036
			public const int walkthrough_flows = 2131230774;
			
			// aapt resource value: 0x7F080037
			public const int walkthrough_ready = 2131230775;
			
			// aapt resource value: 0x7F080038
			public const int walkthrough_welcome = 2131230776;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
