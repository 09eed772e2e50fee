#pragma warning disable 1591

namespace RenraRix.Droid {
	
	
	/// <summary>
	///  resource ID holder class.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		
		public partial class Drawable {
			
			public const int abc_ab_share_pack_mtrl_alpha = 2131165190;
			
			public const int abc_action_bar_item_background_material = 2131165191;
			
			public const int abc_btn_borderless_material = 2131165192;
			
			public const int abc_btn_check_material = 2131165193;
			
			public const int abc_btn_check_material_anim = 2131165194;
			
			public const int abc_btn_check_to_on_mtrl_000 = 2131165195;
			
			public const int abc_btn_check_to_on_mtrl_015 = 2131165196;
			
			public const int abc_btn_colored_material = 2131165197;
			
			public const int abc_btn_default_mtrl_shape = 2131165198;
			
			public const int abc_btn_radio_material = 2131165199;
			
			public const int abc_btn_radio_material_anim = 2131165200;
			
			public const int abc_btn_radio_to_on_mtrl_000 = 2131165201;
			
			public const int abc_btn_radio_to_on_mtrl_015 = 2131165202;
			
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131165203;
			
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131165204;
			
			public const int abc_cab_background_internal_bg = 2131165205;
			
			public const int abc_cab_background_top_material = 2131165206;
			
			public const int abc_cab_background_top_mtrl_alpha = 2131165207;
			
			public const int abc_control_background_material = 2131165208;
			
			public const int abc_dialog_material_background = 2131165209;
			
			public const int abc_edit_text_material = 2131165210;
			
			public const int abc_ic_ab_back_material = 2131165211;
			
			public const int abc_ic_arrow_drop_right_black_24dp = 2131165212;
			
			public const int abc_ic_clear_material = 2131165213;
			
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131165214;
			
			public const int abc_ic_go_search_api_material = 2131165215;
			
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165216;
			
			public const int abc_ic_menu_cut_mtrl_alpha = 2131165217;
			
			public const int abc_ic_menu_overflow_material = 2131165218;
			
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165219;
			
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131165220;
			
			public const int abc_ic_menu_share_mtrl_alpha = 2131165221;
			
			public const int abc_ic_search_api_material = 2131165222;
			
			public const int abc_ic_voice_search_api_material = 2131165223;
			
			public const int abc_item_background_holo_dark = 2131165224;
			
			public const int abc_item_background_holo_light = 2131165225;
			
			public const int abc_list_divider_material = 2131165226;
			
			public const int abc_list_divider_mtrl_alpha = 2131165227;
			
			public const int abc_list_focused_holo = 2131165228;
			
			public const int abc_list_longpressed_holo = 2131165229;
			
			public const int abc_list_pressed_holo_dark = 2131165230;
			
			public const int abc_list_pressed_holo_light = 2131165231;
			
			public const int abc_list_selector_background_transition_holo_dark = 2131165232;
			
			public const int abc_list_selector_background_transition_holo_light = 2131165233;
			
			public const int abc_list_selector_disabled_holo_dark = 2131165234;
			
			public const int abc_list_selector_disabled_holo_light = 2131165235;
			
			public const int abc_list_selector_holo_dark = 2131165236;
			
			public const int abc_list_selector_holo_light = 2131165237;
			
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131165238;
			
			public const int abc_popup_background_mtrl_mult = 2131165239;
			
			public const int abc_ratingbar_indicator_material = 2131165240;
			
			public const int abc_ratingbar_material = 2131165241;
			
			public const int abc_ratingbar_small_material = 2131165242;
			
			public const int abc_scrubber_control_off_mtrl_alpha = 2131165243;
			
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165244;
			
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165245;
			
			public const int abc_scrubber_primary_mtrl_alpha = 2131165246;
			
			public const int abc_scrubber_track_mtrl_alpha = 2131165247;
			
			public const int abc_seekbar_thumb_material = 2131165248;
			
			public const int abc_seekbar_tick_mark_material = 2131165249;
			
			public const int abc_seekbar_track_material = 2131165250;
			
			public const int abc_spinner_mtrl_am_alpha = 2131165251;
			
			public const int abc_spinner_textfield_background_material = 2131165252;
			
			public const int abc_star_black_48dp = 2131165253;
			
			public const int abc_star_half_black_48dp = 2131165254;
			
			public const int abc_switch_thumb_material = 2131165255;
			
			public const int abc_switch_track_mtrl_alpha = 2131165256;
			
			public const int abc_tab_indicator_material = 2131165257;
			
			public const int abc_tab_indicator_mtrl_alpha = 2131165258;
			
			public const int abc_textfield_activated_mtrl_alpha = 2131165263;
			
			public const int abc_textfield_default_mtrl_alpha = 2131165264;
			
			public const int abc_textfield_search_activated_mtrl_alpha = 2131165265;
			
			public const int abc_textfield_search_default_mtrl_alpha = 2131165266;
			
			public const int abc_textfield_search_material = 2131165267;
			
			public const int abc_text_cursor_material = 2131165259;
			
			public const int abc_text_select_handle_left_mtrl = 2131165260;
			
			public const int abc_text_select_handle_middle_mtrl = 2131165261;
			
			public const int abc_text_select_handle_right_mtrl = 2131165262;
			
			public const int abc_vector_test = 2131165268;
			
			public const int about = 2131165269;
			
			public const int action = 2131165270;
			
			public const int add_button = 2131165271;
			
			public const int add_community = 2131165272;
			
			public const int add_remove = 2131165273;
			
			public const int AddParticipants = 2131165274;
			
			public const int alert = 2131165275;
			
			public const int allactivities = 2131165276;
			
			public const int ApplicationApproved = 2131165277;
			
			public const int ApplicationReject = 2131165278;
			
			public const int arrange_game = 2131165279;
			
			public const int arrangeAGame = 2131165280;
			
			public const int arrival_registration = 2131165281;
			
			public const int at_the_rate = 2131165282;
			
			public const int avd_hide_password = 2131165283;
			
			public const int avd_show_password = 2131165284;
			
			public const int away_a = 2131165285;
			
			public const int b = 2131165286;
			
			public const int b_gray = 2131165287;
			
			public const int back = 2131165288;
			
			public const int back_arrow = 2131165289;
			
			public const int background = 2131165290;
			
			public const int bannersample = 2131165291;
			
			public const int BannerSample1 = 2131165292;
			
			public const int torradexlogo = 2131165293;
			
			public const int bell = 2131165294;
			
			public const int belocation = 2131165295;
			
			public const int belogo = 2131165296;
			
			public const int blackcancel = 2131165297;
			
			public const int blackcheck = 2131165298;
			
			public const int blackCheckered = 2131165299;
			
			public const int blackColouredSleeves = 2131165300;
			
			public const int blackdash = 2131165301;
			
			public const int blackHalfNHalf = 2131165302;
			
			public const int blackHorizontalLines = 2131165303;
			
			public const int blackVerticleLines = 2131165304;
			
			public const int blank_banner_big = 2131165305;
			
			public const int blank_banner_small = 2131165306;
			
			public const int blue_info = 2131165307;
			
			public const int bluecalendar = 2131165308;
			
			public const int bluecaret = 2131165309;
			
			public const int blueChat = 2131165310;
			
			public const int blueCheckered = 2131165311;
			
			public const int bluecircle = 2131165312;
			
			public const int blueclock = 2131165313;
			
			public const int blueColouredSleeves = 2131165314;
			
			public const int bluecorrect = 2131165315;
			
			public const int blueemail = 2131165316;
			
			public const int blueHalfNHalf = 2131165317;
			
			public const int blueHorizontalLines = 2131165318;
			
			public const int blueinfo = 2131165319;
			
			public const int bluemail = 2131165320;
			
			public const int bluesquarecorrect = 2131165321;
			
			public const int bluesquareinfo = 2131165322;
			
			public const int bluesquareplay = 2131165323;
			
			public const int bluestar = 2131165324;
			
			public const int blueuser = 2131165325;
			
			public const int blueVerticleLines = 2131165326;
			
			public const int book = 2131165327;
			
			public const int bookingconfirm = 2131165328;
			
			public const int border_circle = 2131165329;
			
			public const int borough = 2131165330;
			
			public const int brownmail = 2131165331;
			
			public const int btn_checkbox_checked_mtrl = 2131165332;
			
			public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165333;
			
			public const int btn_checkbox_unchecked_mtrl = 2131165334;
			
			public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165335;
			
			public const int btn_radio_off_mtrl = 2131165336;
			
			public const int btn_radio_off_to_on_mtrl_animation = 2131165337;
			
			public const int btn_radio_on_mtrl = 2131165338;
			
			public const int btn_radio_on_to_off_mtrl_animation = 2131165339;
			
			public const int buywaze = 2131165340;
			
			public const int calendar = 2131165341;
			
			public const int calendar_back = 2131165342;
			
			public const int calendar_bg_selector = 2131165343;
			
			public const int calendar_black = 2131165344;
			
			public const int calendar_forward = 2131165345;
			
			public const int calendarselected = 2131165346;
			
			public const int calender = 2131165347;
			
			public const int calender_selected = 2131165348;
			
			public const int calenderselected = 2131165349;
			
			public const int call = 2131165350;
			
			public const int Challenge = 2131165351;
			
			public const int change_user = 2131165352;
			
			public const int chat = 2131165353;
			
			public const int chatselected = 2131165354;
			
			public const int check = 2131165355;
			
			public const int check_black = 2131165356;
			
			public const int checkbox_check = 2131165357;
			
			public const int checked_checkbox = 2131165358;
			
			public const int checkmark = 2131165359;
			
			public const int chevronleft = 2131165360;
			
			public const int chevronleft_left = 2131165361;
			
			public const int chevronleft_white = 2131165362;
			
			public const int chevronright = 2131165363;
			
			public const int chevronright_right = 2131165364;
			
			public const int chevronright_white = 2131165365;
			
			public const int circle_plus = 2131165366;
			
			public const int clear_fixture = 2131165367;
			
			public const int clearcalender = 2131165368;
			
			public const int clearcalenderV2 = 2131165369;
			
			public const int close_popup = 2131165370;
			
			public const int close_round = 2131165371;
			
			public const int cog = 2131165372;
			
			public const int collapse = 2131165373;
			
			public const int common_full_open_on_phone = 2131165374;
			
			public const int common_google_signin_btn_icon_dark = 2131165375;
			
			public const int common_google_signin_btn_icon_dark_focused = 2131165376;
			
			public const int common_google_signin_btn_icon_dark_normal = 2131165377;
			
			public const int common_google_signin_btn_icon_dark_normal_background = 2131165378;
			
			public const int common_google_signin_btn_icon_disabled = 2131165379;
			
			public const int common_google_signin_btn_icon_light = 2131165380;
			
			public const int common_google_signin_btn_icon_light_focused = 2131165381;
			
			public const int common_google_signin_btn_icon_light_normal = 2131165382;
			
			public const int common_google_signin_btn_icon_light_normal_background = 2131165383;
			
			public const int common_google_signin_btn_text_dark = 2131165384;
			
			public const int common_google_signin_btn_text_dark_focused = 2131165385;
			
			public const int common_google_signin_btn_text_dark_normal = 2131165386;
			
			public const int common_google_signin_btn_text_dark_normal_background = 2131165387;
			
			public const int common_google_signin_btn_text_disabled = 2131165388;
			
			public const int common_google_signin_btn_text_light = 2131165389;
			
			public const int common_google_signin_btn_text_light_focused = 2131165390;
			
			public const int common_google_signin_btn_text_light_normal = 2131165391;
			
			public const int common_google_signin_btn_text_light_normal_background = 2131165392;
			
			public const int community_group = 2131165393;
			
			public const int communityplus = 2131165394;
			
			public const int copy_link = 2131165395;
			
			public const int Copylink = 2131165396;
			
			public const int correct_round = 2131165397;
			
			public const int cross = 2131165398;
			
			public const int cross1 = 2131165399;
			
			public const int cross_round = 2131165400;
			
			public const int d = 2131165401;
			
			public const int d_gray = 2131165402;
			
			public const int defaultactivity = 2131165403;
			
			public const int DefaultUser = 2131165404;
			
			public const int delete = 2131165405;
			
			public const int deleteAccount = 2131165406;
			
			public const int description = 2131165407;
			
			public const int design_fab_background = 2131165408;
			
			public const int design_ic_visibility = 2131165409;
			
			public const int design_ic_visibility_off = 2131165410;
			
			public const int design_password_eye = 2131165411;
			
			public const int design_snackbar_background = 2131165412;
			
			public const int diary = 2131165413;
			
			public const int direction = 2131165414;
			
			public const int directions = 2131165415;
			
			public const int dollar = 2131165416;
			
			public const int dot1 = 2131165417;
			
			public const int dot2 = 2131165418;
			
			public const int dot3 = 2131165419;
			
			public const int dot4 = 2131165420;
			
			public const int dots = 2131165421;
			
			public const int down = 2131165422;
			
			public const int down_arrows = 2131165423;
			
			public const int down_green = 2131165424;
			
			public const int down_greenarrow = 2131165425;
			
			public const int downarrow = 2131165426;
			
			public const int downarrow1 = 2131165427;
			
			public const int download = 2131165428;
			
			public const int dropdownarrow = 2131165429;
			
			public const int drpBlueArrow = 2131165430;
			
			public const int drpWhiteArrow = 2131165431;
			
			public const int earth = 2131165432;
			
			public const int earthlin = 2131165433;
			
			public const int earthlink = 2131165434;
			
			public const int edit = 2131165435;
			
			public const int edit_button = 2131165436;
			
			public const int edit_fixture = 2131165437;
			
			public const int edit_team = 2131165438;
			
			public const int email = 2131165439;
			
			public const int enter = 2131165440;
			
			public const int @event = 2131165441;
			
			public const int expand = 2131165442;
			
			public const int facebook = 2131165443;
			
			public const int female = 2131165444;
			
			public const int Fill = 2131165445;
			
			public const int filter = 2131165446;
			
			public const int findactivity = 2131165447;
			
			public const int fixture = 2131165448;
			
			public const int flag = 2131165449;
			
			public const int follow = 2131165450;
			
			public const int follow_League = 2131165451;
			
			public const int footer_fixtureicon = 2131165452;
			
			public const int footer_fixtureicon_blue = 2131165453;
			
			public const int footer_groups = 2131165454;
			
			public const int footer_groups_select = 2131165455;
			
			public const int footer_home = 2131165456;
			
			public const int footer_home_blue = 2131165457;
			
			public const int footer_info = 2131165458;
			
			public const int footer_info_blue = 2131165459;
			
			public const int footer_members = 2131165460;
			
			public const int footer_members_select = 2131165461;
			
			public const int footer_news = 2131165462;
			
			public const int footer_news_select = 2131165463;
			
			public const int footer_payment = 2131165464;
			
			public const int footer_payment_select = 2131165465;
			
			public const int footer_setting = 2131165466;
			
			public const int footer_setting_select = 2131165467;
			
			public const int forward = 2131165468;
			
			public const int FrameBorderShadow = 2131165469;
			
			public const int FrameRenderValue = 2131165470;
			
			public const int FrameRenderValueWithClearBG = 2131165471;
			
			public const int googleg_disabled_color_18 = 2131165472;
			
			public const int googleg_standard_color_18 = 2131165473;
			
			public const int graduationcap1 = 2131165474;
			
			public const int graydots = 2131165475;
			
			public const int graygradient = 2131165476;
			
			public const int green_right = 2131165477;
			
			public const int greenChat = 2131165478;
			
			public const int greencheck = 2131165479;
			
			public const int greenCheckered = 2131165480;
			
			public const int greenColouredSleeves = 2131165481;
			
			public const int greenfindactivity = 2131165482;
			
			public const int greenHalfNHalf = 2131165483;
			
			public const int greenHorizontalLines = 2131165484;
			
			public const int greenup = 2131165485;
			
			public const int greenVerticleLines = 2131165486;
			
			public const int groupPlay = 2131165487;
			
			public const int header_back = 2131165488;
			
			public const int header_home = 2131165489;
			
			public const int header_logo = 2131165490;
			
			public const int header_menu = 2131165491;
			
			public const int header_notification = 2131165492;
			
			public const int HidePassword = 2131165493;
			
			public const int history = 2131165494;
			
			public const int home = 2131165495;
			
			public const int home_h = 2131165496;
			
			public const int home_p = 2131165497;
			
			public const int home_participants = 2131165498;
			
			public const int homeFooter = 2131165499;
			
			public const int ic_arrow_down_24dp = 2131165500;
			
			public const int ic_audiotrack_dark = 2131165501;
			
			public const int ic_audiotrack_light = 2131165502;
			
			public const int ic_call_answer = 2131165503;
			
			public const int ic_call_answer_low = 2131165504;
			
			public const int ic_call_answer_video = 2131165505;
			
			public const int ic_call_answer_video_low = 2131165506;
			
			public const int ic_call_decline = 2131165507;
			
			public const int ic_call_decline_low = 2131165508;
			
			public const int ic_checked_checkbox = 2131165509;
			
			public const int ic_clock_black_24dp = 2131165510;
			
			public const int ic_dialog_close_dark = 2131165511;
			
			public const int ic_dialog_close_light = 2131165512;
			
			public const int ic_group_collapse_00 = 2131165513;
			
			public const int ic_group_collapse_01 = 2131165514;
			
			public const int ic_group_collapse_02 = 2131165515;
			
			public const int ic_group_collapse_03 = 2131165516;
			
			public const int ic_group_collapse_04 = 2131165517;
			
			public const int ic_group_collapse_05 = 2131165518;
			
			public const int ic_group_collapse_06 = 2131165519;
			
			public const int ic_group_collapse_07 = 2131165520;
			
			public const int ic_group_collapse_08 = 2131165521;
			
			public const int ic_group_collapse_09 = 2131165522;
			
			public const int ic_group_collapse_10 = 2131165523;
			
			public const int ic_group_collapse_11 = 2131165524;
			
			public const int ic_group_collapse_12 = 2131165525;
			
			public const int ic_group_collapse_13 = 2131165526;
			
			public const int ic_group_collapse_14 = 2131165527;
			
			public const int ic_group_collapse_15 = 2131165528;
			
			public const int ic_group_expand_00 = 2131165529;
			
			public const int ic_group_expand_01 = 2131165530;
			
			public const int ic_group_expand_02 = 2131165531;
			
			public const int ic_group_expand_03 = 2131165532;
			
			public const int ic_group_expand_04 = 2131165533;
			
			public const int ic_group_expand_05 = 2131165534;
			
			public const int ic_group_expand_06 = 2131165535;
			
			public const int ic_group_expand_07 = 2131165536;
			
			public const int ic_group_expand_08 = 2131165537;
			
			public const int ic_group_expand_09 = 2131165538;
			
			public const int ic_group_expand_10 = 2131165539;
			
			public const int ic_group_expand_11 = 2131165540;
			
			public const int ic_group_expand_12 = 2131165541;
			
			public const int ic_group_expand_13 = 2131165542;
			
			public const int ic_group_expand_14 = 2131165543;
			
			public const int ic_group_expand_15 = 2131165544;
			
			public const int ic_keyboard_black_24dp = 2131165545;
			
			public const int ic_launcher_round = 2131165546;
			
			public const int ic_media_pause_dark = 2131165547;
			
			public const int ic_media_pause_light = 2131165548;
			
			public const int ic_media_play_dark = 2131165549;
			
			public const int ic_media_play_light = 2131165550;
			
			public const int ic_media_stop_dark = 2131165551;
			
			public const int ic_media_stop_light = 2131165552;
			
			public const int ic_mr_button_connected_00_dark = 2131165553;
			
			public const int ic_mr_button_connected_00_light = 2131165554;
			
			public const int ic_mr_button_connected_01_dark = 2131165555;
			
			public const int ic_mr_button_connected_01_light = 2131165556;
			
			public const int ic_mr_button_connected_02_dark = 2131165557;
			
			public const int ic_mr_button_connected_02_light = 2131165558;
			
			public const int ic_mr_button_connected_03_dark = 2131165559;
			
			public const int ic_mr_button_connected_03_light = 2131165560;
			
			public const int ic_mr_button_connected_04_dark = 2131165561;
			
			public const int ic_mr_button_connected_04_light = 2131165562;
			
			public const int ic_mr_button_connected_05_dark = 2131165563;
			
			public const int ic_mr_button_connected_05_light = 2131165564;
			
			public const int ic_mr_button_connected_06_dark = 2131165565;
			
			public const int ic_mr_button_connected_06_light = 2131165566;
			
			public const int ic_mr_button_connected_07_dark = 2131165567;
			
			public const int ic_mr_button_connected_07_light = 2131165568;
			
			public const int ic_mr_button_connected_08_dark = 2131165569;
			
			public const int ic_mr_button_connected_08_light = 2131165570;
			
			public const int ic_mr_button_connected_09_dark = 2131165571;
			
			public const int ic_mr_button_connected_09_light = 2131165572;
			
			public const int ic_mr_button_connected_10_dark = 2131165573;
			
			public const int ic_mr_button_connected_10_light = 2131165574;
			
			public const int ic_mr_button_connected_11_dark = 2131165575;
			
			public const int ic_mr_button_connected_11_light = 2131165576;
			
			public const int ic_mr_button_connected_12_dark = 2131165577;
			
			public const int ic_mr_button_connected_12_light = 2131165578;
			
			public const int ic_mr_button_connected_13_dark = 2131165579;
			
			public const int ic_mr_button_connected_13_light = 2131165580;
			
			public const int ic_mr_button_connected_14_dark = 2131165581;
			
			public const int ic_mr_button_connected_14_light = 2131165582;
			
			public const int ic_mr_button_connected_15_dark = 2131165583;
			
			public const int ic_mr_button_connected_15_light = 2131165584;
			
			public const int ic_mr_button_connected_16_dark = 2131165585;
			
			public const int ic_mr_button_connected_16_light = 2131165586;
			
			public const int ic_mr_button_connected_17_dark = 2131165587;
			
			public const int ic_mr_button_connected_17_light = 2131165588;
			
			public const int ic_mr_button_connected_18_dark = 2131165589;
			
			public const int ic_mr_button_connected_18_light = 2131165590;
			
			public const int ic_mr_button_connected_19_dark = 2131165591;
			
			public const int ic_mr_button_connected_19_light = 2131165592;
			
			public const int ic_mr_button_connected_20_dark = 2131165593;
			
			public const int ic_mr_button_connected_20_light = 2131165594;
			
			public const int ic_mr_button_connected_21_dark = 2131165595;
			
			public const int ic_mr_button_connected_21_light = 2131165596;
			
			public const int ic_mr_button_connected_22_dark = 2131165597;
			
			public const int ic_mr_button_connected_22_light = 2131165598;
			
			public const int ic_mr_button_connected_23_dark = 2131165599;
			
			public const int ic_mr_button_connected_23_light = 2131165600;
			
			public const int ic_mr_button_connected_24_dark = 2131165601;
			
			public const int ic_mr_button_connected_24_light = 2131165602;
			
			public const int ic_mr_button_connected_25_dark = 2131165603;
			
			public const int ic_mr_button_connected_25_light = 2131165604;
			
			public const int ic_mr_button_connected_26_dark = 2131165605;
			
			public const int ic_mr_button_connected_26_light = 2131165606;
			
			public const int ic_mr_button_connected_27_dark = 2131165607;
			
			public const int ic_mr_button_connected_27_light = 2131165608;
			
			public const int ic_mr_button_connected_28_dark = 2131165609;
			
			public const int ic_mr_button_connected_28_light = 2131165610;
			
			public const int ic_mr_button_connected_29_dark = 2131165611;
			
			public const int ic_mr_button_connected_29_light = 2131165612;
			
			public const int ic_mr_button_connected_30_dark = 2131165613;
			
			public const int ic_mr_button_connected_30_light = 2131165614;
			
			public const int ic_mr_button_connecting_00_dark = 2131165615;
			
			public const int ic_mr_button_connecting_00_light = 2131165616;
			
			public const int ic_mr_button_connecting_01_dark = 2131165617;
			
			public const int ic_mr_button_connecting_01_light = 2131165618;
			
			public const int ic_mr_button_connecting_02_dark = 2131165619;
			
			public const int ic_mr_button_connecting_02_light = 2131165620;
			
			public const int ic_mr_button_connecting_03_dark = 2131165621;
			
			public const int ic_mr_button_connecting_03_light = 2131165622;
			
			public const int ic_mr_button_connecting_04_dark = 2131165623;
			
			public const int ic_mr_button_connecting_04_light = 2131165624;
			
			public const int ic_mr_button_connecting_05_dark = 2131165625;
			
			public const int ic_mr_button_connecting_05_light = 2131165626;
			
			public const int ic_mr_button_connecting_06_dark = 2131165627;
			
			public const int ic_mr_button_connecting_06_light = 2131165628;
			
			public const int ic_mr_button_connecting_07_dark = 2131165629;
			
			public const int ic_mr_button_connecting_07_light = 2131165630;
			
			public const int ic_mr_button_connecting_08_dark = 2131165631;
			
			public const int ic_mr_button_connecting_08_light = 2131165632;
			
			public const int ic_mr_button_connecting_09_dark = 2131165633;
			
			public const int ic_mr_button_connecting_09_light = 2131165634;
			
			public const int ic_mr_button_connecting_10_dark = 2131165635;
			
			public const int ic_mr_button_connecting_10_light = 2131165636;
			
			public const int ic_mr_button_connecting_11_dark = 2131165637;
			
			public const int ic_mr_button_connecting_11_light = 2131165638;
			
			public const int ic_mr_button_connecting_12_dark = 2131165639;
			
			public const int ic_mr_button_connecting_12_light = 2131165640;
			
			public const int ic_mr_button_connecting_13_dark = 2131165641;
			
			public const int ic_mr_button_connecting_13_light = 2131165642;
			
			public const int ic_mr_button_connecting_14_dark = 2131165643;
			
			public const int ic_mr_button_connecting_14_light = 2131165644;
			
			public const int ic_mr_button_connecting_15_dark = 2131165645;
			
			public const int ic_mr_button_connecting_15_light = 2131165646;
			
			public const int ic_mr_button_connecting_16_dark = 2131165647;
			
			public const int ic_mr_button_connecting_16_light = 2131165648;
			
			public const int ic_mr_button_connecting_17_dark = 2131165649;
			
			public const int ic_mr_button_connecting_17_light = 2131165650;
			
			public const int ic_mr_button_connecting_18_dark = 2131165651;
			
			public const int ic_mr_button_connecting_18_light = 2131165652;
			
			public const int ic_mr_button_connecting_19_dark = 2131165653;
			
			public const int ic_mr_button_connecting_19_light = 2131165654;
			
			public const int ic_mr_button_connecting_20_dark = 2131165655;
			
			public const int ic_mr_button_connecting_20_light = 2131165656;
			
			public const int ic_mr_button_connecting_21_dark = 2131165657;
			
			public const int ic_mr_button_connecting_21_light = 2131165658;
			
			public const int ic_mr_button_connecting_22_dark = 2131165659;
			
			public const int ic_mr_button_connecting_22_light = 2131165660;
			
			public const int ic_mr_button_connecting_23_dark = 2131165661;
			
			public const int ic_mr_button_connecting_23_light = 2131165662;
			
			public const int ic_mr_button_connecting_24_dark = 2131165663;
			
			public const int ic_mr_button_connecting_24_light = 2131165664;
			
			public const int ic_mr_button_connecting_25_dark = 2131165665;
			
			public const int ic_mr_button_connecting_25_light = 2131165666;
			
			public const int ic_mr_button_connecting_26_dark = 2131165667;
			
			public const int ic_mr_button_connecting_26_light = 2131165668;
			
			public const int ic_mr_button_connecting_27_dark = 2131165669;
			
			public const int ic_mr_button_connecting_27_light = 2131165670;
			
			public const int ic_mr_button_connecting_28_dark = 2131165671;
			
			public const int ic_mr_button_connecting_28_light = 2131165672;
			
			public const int ic_mr_button_connecting_29_dark = 2131165673;
			
			public const int ic_mr_button_connecting_29_light = 2131165674;
			
			public const int ic_mr_button_connecting_30_dark = 2131165675;
			
			public const int ic_mr_button_connecting_30_light = 2131165676;
			
			public const int ic_mr_button_disabled_dark = 2131165677;
			
			public const int ic_mr_button_disabled_light = 2131165678;
			
			public const int ic_mr_button_disconnected_dark = 2131165679;
			
			public const int ic_mr_button_disconnected_light = 2131165680;
			
			public const int ic_mr_button_grey = 2131165681;
			
			public const int ic_mtrl_checked_circle = 2131165682;
			
			public const int ic_mtrl_chip_checked_black = 2131165683;
			
			public const int ic_mtrl_chip_checked_circle = 2131165684;
			
			public const int ic_mtrl_chip_close_circle = 2131165685;
			
			public const int ic_unchecked_checkbox = 2131165686;
			
			public const int ic_vol_mute = 2131165687;
			
			public const int ic_vol_type_speaker_dark = 2131165688;
			
			public const int ic_vol_type_speaker_group_dark = 2131165689;
			
			public const int ic_vol_type_speaker_group_light = 2131165690;
			
			public const int ic_vol_type_speaker_light = 2131165691;
			
			public const int ic_vol_type_tv_dark = 2131165692;
			
			public const int ic_vol_type_tv_light = 2131165693;
			
			public const int ic_vol_unmute = 2131165694;
			
			public const int icon = 2131165695;
			
			public const int icon1 = 2131165696;
			
			public const int icon2 = 2131165697;
			
			public const int icon3 = 2131165698;
			
			public const int icon4 = 2131165699;
			
			public const int icon5 = 2131165700;
			
			public const int import_fixture = 2131165701;
			
			public const int indicator_sel = 2131165702;
			
			public const int indicator_unsel = 2131165703;
			
			public const int info = 2131165704;
			
			public const int instagram = 2131165705;
			
			public const int join = 2131165706;
			
			public const int knockout = 2131165707;
			
			public const int ladderdown = 2131165708;
			
			public const int ladders = 2131165709;
			
			public const int landing_arrange = 2131165710;
			
			public const int landing_aw = 2131165711;
			
			public const int landing_contactadmin = 2131165712;
			
			public const int landing_dairy = 2131165713;
			
			public const int landing_findactivity = 2131165714;
			
			public const int landing_fixtureicon = 2131165715;
			
			public const int landing_group = 2131165716;
			
			public const int landing_groupplay = 2131165717;
			
			public const int landing_ladders = 2131165718;
			
			public const int landing_leagues = 2131165719;
			
			public const int landing_members = 2131165720;
			
			public const int landing_progresspath = 2131165721;
			
			public const int landing_qualification = 2131165722;
			
			public const int Landing_SharedActivity = 2131165723;
			
			public const int landing_teammanager = 2131165724;
			
			public const int landing_teams = 2131165725;
			
			public const int landing_timeline = 2131165726;
			
			public const int landing_tournaments = 2131165727;
			
			public const int landing_Volunteering = 2131165728;
			
			public const int LargeLogo = 2131165729;
			
			public const int leaderboards = 2131165730;
			
			public const int leagues = 2131165731;
			
			public const int leave = 2131165732;
			
			public const int lightorangesearch = 2131165733;
			
			public const int link = 2131165734;
			
			public const int linked = 2131165735;
			
			public const int linkedIn = 2131165736;
			
			public const int links = 2131165737;
			
			public const int loading = 2131165738;
			
			public const int loadingSmall = 2131165739;
			
			public const int location_white = 2131165741;
			
			public const int locationIcon = 2131165742;
			
			public const int location = 2131165740;
			
			public const int @lock = 2131165743;
			
			public const int lock_black = 2131165744;
			
			public const int login_logo = 2131165745;
			
			public const int lygcap = 2131165746;
			
			public const int male = 2131165747;
			
			public const int map = 2131165748;
			
			public const int mapsearch = 2131165749;
			
			public const int mapselected = 2131165750;
			
			public const int material_cursor_drawable = 2131165751;
			
			public const int material_ic_calendar_black_24dp = 2131165752;
			
			public const int material_ic_clear_black_24dp = 2131165753;
			
			public const int material_ic_edit_black_24dp = 2131165754;
			
			public const int material_ic_keyboard_arrow_left_black_24dp = 2131165755;
			
			public const int material_ic_keyboard_arrow_next_black_24dp = 2131165756;
			
			public const int material_ic_keyboard_arrow_previous_black_24dp = 2131165757;
			
			public const int material_ic_keyboard_arrow_right_black_24dp = 2131165758;
			
			public const int material_ic_menu_arrow_down_black_24dp = 2131165759;
			
			public const int material_ic_menu_arrow_up_black_24dp = 2131165760;
			
			public const int medal = 2131165761;
			
			public const int Member_Radio = 2131165762;
			
			public const int Member_Radio1 = 2131165763;
			
			public const int members = 2131165764;
			
			public const int MembersGroup = 2131165765;
			
			public const int membership = 2131165766;
			
			public const int menu = 2131165767;
			
			public const int menu1 = 2131165768;
			
			public const int menubar = 2131165769;
			
			public const int Message = 2131165770;
			
			public const int messageicon = 2131165771;
			
			public const int messaging = 2131165772;
			
			public const int MinusButton = 2131165773;
			
			public const int mixed = 2131165774;
			
			public const int money = 2131165775;
			
			public const int more = 2131165776;
			
			public const int moreoption = 2131165777;
			
			public const int moveon = 2131165778;
			
			public const int mr_button_connected_dark = 2131165779;
			
			public const int mr_button_connected_light = 2131165780;
			
			public const int mr_button_connecting_dark = 2131165781;
			
			public const int mr_button_connecting_light = 2131165782;
			
			public const int mr_button_dark = 2131165783;
			
			public const int mr_button_dark_static = 2131165784;
			
			public const int mr_button_light = 2131165785;
			
			public const int mr_button_light_static = 2131165786;
			
			public const int mr_cast_checkbox = 2131165787;
			
			public const int mr_cast_group_seekbar_track = 2131165788;
			
			public const int mr_cast_mute_button = 2131165789;
			
			public const int mr_cast_route_seekbar_track = 2131165790;
			
			public const int mr_cast_stop = 2131165791;
			
			public const int mr_cast_thumb = 2131165792;
			
			public const int mr_dialog_close_dark = 2131165793;
			
			public const int mr_dialog_close_light = 2131165794;
			
			public const int mr_dialog_material_background_dark = 2131165795;
			
			public const int mr_dialog_material_background_light = 2131165796;
			
			public const int mr_group_collapse = 2131165797;
			
			public const int mr_group_expand = 2131165798;
			
			public const int mr_media_pause_dark = 2131165799;
			
			public const int mr_media_pause_light = 2131165800;
			
			public const int mr_media_play_dark = 2131165801;
			
			public const int mr_media_play_light = 2131165802;
			
			public const int mr_media_stop_dark = 2131165803;
			
			public const int mr_media_stop_light = 2131165804;
			
			public const int mr_vol_type_audiotrack_dark = 2131165805;
			
			public const int mr_vol_type_audiotrack_light = 2131165806;
			
			public const int mtrl_dialog_background = 2131165807;
			
			public const int mtrl_dropdown_arrow = 2131165808;
			
			public const int mtrl_ic_arrow_drop_down = 2131165809;
			
			public const int mtrl_ic_arrow_drop_up = 2131165810;
			
			public const int mtrl_ic_cancel = 2131165811;
			
			public const int mtrl_ic_error = 2131165812;
			
			public const int mtrl_navigation_bar_item_background = 2131165813;
			
			public const int mtrl_popupmenu_background = 2131165814;
			
			public const int mtrl_popupmenu_background_dark = 2131165815;
			
			public const int mtrl_tabs_default_indicator = 2131165816;
			
			public const int murchant = 2131165817;
			
			public const int myactivities = 2131165818;
			
			public const int mygroups = 2131165819;
			
			public const int MyPlay = 2131165820;
			
			public const int name = 2131165821;
			
			public const int navigation_empty_icon = 2131165822;
			
			public const int new_circle = 2131165823;
			
			public const int newlocation = 2131165824;
			
			public const int news = 2131165825;
			
			public const int newsfooter = 2131165826;
			
			public const int newsup = 2131165827;
			
			public const int Next = 2131165828;
			
			public const int no = 2131165829;
			
			public const int nocommunity = 2131165830;
			
			public const int noimage = 2131165831;
			
			public const int noimageSmall = 2131165832;
			
			public const int notification_action_background = 2131165833;
			
			public const int notification_bg = 2131165834;
			
			public const int notification_bg_low = 2131165835;
			
			public const int notification_bg_low_normal = 2131165836;
			
			public const int notification_bg_low_pressed = 2131165837;
			
			public const int notification_bg_normal = 2131165838;
			
			public const int notification_bg_normal_pressed = 2131165839;
			
			public const int notification_icon = 2131165840;
			
			public const int notification_icon_background = 2131165841;
			
			public const int Notification_Logo = 2131165842;
			
			public const int notification_template_icon_bg = 2131165843;
			
			public const int notification_template_icon_low_bg = 2131165844;
			
			public const int notification_tile_bg = 2131165845;
			
			public const int notifications = 2131165846;
			
			public const int NotificationStep1 = 2131165847;
			
			public const int NotificationStep2 = 2131165848;
			
			public const int NotificationStep3 = 2131165849;
			
			public const int NotificationStep4 = 2131165850;
			
			public const int notify_panel_notification_icon_bg = 2131165851;
			
			public const int o = 2131165852;
			
			public const int o_gray = 2131165853;
			
			public const int oa_gray = 2131165854;
			
			public const int oa_green = 2131165855;
			
			public const int oa_orange = 2131165856;
			
			public const int optionbar = 2131165857;
			
			public const int orange_mail = 2131165858;
			
			public const int orangecalendar = 2131165859;
			
			public const int orangeclock = 2131165860;
			
			public const int orangeemail = 2131165861;
			
			public const int orangeinfo = 2131165862;
			
			public const int orangemarker = 2131165863;
			
			public const int orangeminus = 2131165864;
			
			public const int orangeplus = 2131165865;
			
			public const int orangesearch = 2131165866;
			
			public const int orangeshare = 2131165867;
			
			public const int orangeuser = 2131165868;
			
			public const int orangeuser1 = 2131165869;
			
			public const int orangewallet = 2131165870;
			
			public const int organiser = 2131165871;
			
			public const int outwaze = 2131165872;
			
			public const int participants = 2131165873;
			
			public const int password = 2131165874;
			
			public const int pauseicon = 2131165875;
			
			public const int payment = 2131165876;
			
			public const int payment_card = 2131165877;
			
			public const int payment_done = 2131165878;
			
			public const int PaymentRequest = 2131165879;
			
			public const int paymentsfill = 2131165880;
			
			public const int paymentsheetlogo = 2131165881;
			
			public const int pdf = 2131165882;
			
			public const int person = 2131165883;
			
			public const int personfill = 2131165884;
			
			public const int PickImage = 2131165885;
			
			public const int Plain = 2131165886;
			
			public const int playicon = 2131165887;
			
			public const int synorexicon = 2131165888;
			
			public const int plus = 2131165889;
			
			public const int plusbutton = 2131165890;
			
			public const int pound = 2131165891;
			
			public const int poweredbystripe = 2131165892;
			
			public const int preference_list_divider_material = 2131165893;
			
			public const int premier_club = 2131165894;
			
			public const int Prev = 2131165895;
			
			public const int puls = 2131165896;
			
			public const int qualification = 2131165897;
			
			public const int question = 2131165898;
			
			public const int radio_check = 2131165899;
			
			public const int radio_check_blue_bg = 2131165900;
			
			public const int radio_empty = 2131165901;
			
			public const int radio_fill = 2131165902;
			
			public const int radio_semifill = 2131165903;
			
			public const int radio_uncheck = 2131165904;
			
			public const int rate = 2131165905;
			
			public const int Rectangle = 2131165906;
			
			public const int Rectangle_UnSel = 2131165907;
			
			public const int red_cross = 2131165908;
			
			public const int redcancel = 2131165909;
			
			public const int redCheckered = 2131165910;
			
			public const int redColouredSleeves = 2131165911;
			
			public const int reddown = 2131165912;
			
			public const int redHalfNHalf = 2131165913;
			
			public const int redHorizontalLines = 2131165914;
			
			public const int redmarker = 2131165915;
			
			public const int redsquareminus = 2131165916;
			
			public const int redVerticleLines = 2131165917;
			
			public const int refresh = 2131165918;
			
			public const int remaining = 2131165919;
			
			public const int repeat = 2131165920;
			
			public const int repeat1 = 2131165921;
			
			public const int request = 2131165922;
			
			public const int rewardstamp = 2131165923;
			
			public const int right_arrow = 2131165924;
			
			public const int rightarrow = 2131165925;
			
			public const int rightarrrow = 2131165926;
			
			public const int rightdirection = 2131165927;
			
			public const int RoundFrameRenderValue = 2131165928;
			
			public const int roundhome = 2131165929;
			
			public const int roundorangecalendar = 2131165930;
			
			public const int roundorangeshield = 2131165931;
			
			public const int search = 2131165932;
			
			public const int searchFooter = 2131165933;
			
			public const int searchicon = 2131165934;
			
			public const int seek_thumb_disabled = 2131165935;
			
			public const int seek_thumb_normal = 2131165936;
			
			public const int seek_thumb_pressed = 2131165937;
			
			public const int select = 2131165938;
			
			public const int selected = 2131165939;
			
			public const int separator = 2131165940;
			
			public const int Setting = 2131165941;
			
			public const int shadow = 2131165942;
			
			public const int Share = 2131165943;
			
			public const int share_Challenge = 2131165944;
			
			public const int share_link = 2131165945;
			
			public const int ShareSocial = 2131165946;
			
			public const int ShowPassword = 2131165947;
			
			public const int shuttle = 2131165948;
			
			public const int singleuser = 2131165949;
			
			public const int skill = 2131165950;
			
			public const int sound = 2131165951;
			
			public const int splash = 2131165952;
			
			public const int splash1 = 2131165953;
			
			public const int splash2 = 2131165954;
			
			public const int splash3 = 2131165955;
			
			public const int splash4 = 2131165956;
			
			public const int squaremail = 2131165957;
			
			public const int Squre_add_button = 2131165958;
			
			public const int star = 2131165959;
			
			public const int starbar = 2131165960;
			
			public const int starfill = 2131165961;
			
			public const int startingpoint = 2131165962;
			
			public const int subtract = 2131165963;
			
			public const int swicth_on = 2131165964;
			
			public const int switch_off = 2131165965;
			
			public const int team_manager = 2131165966;
			
			public const int teamLeagues = 2131165967;
			
			public const int teamManager = 2131165968;
			
			public const int test_custom_background = 2131165969;
			
			public const int test_level_drawable = 2131165970;
			
			public const int tick = 2131165971;
			
			public const int timer = 2131165972;
			
			public const int toastbg = 2131165973;
			
			public const int tooltip_frame_dark = 2131165974;
			
			public const int tooltip_frame_light = 2131165975;
			
			public const int tournamentsV2 = 2131165976;
			
			public const int tra_link = 2131165977;
			
			public const int transparentbg = 2131165978;
			
			public const int trash = 2131165979;
			
			public const int trash1 = 2131165980;
			
			public const int trophy = 2131165981;
			
			public const int trophy1 = 2131165982;
			
			public const int twitter = 2131165983;
			
			public const int uncheck_blank = 2131165984;
			
			public const int unfollow = 2131165985;
			
			public const int unlock = 2131165986;
			
			public const int up = 2131165987;
			
			public const int up_arrows = 2131165988;
			
			public const int up_greenarrow = 2131165989;
			
			public const int uparrow = 2131165990;
			
			public const int uparrow1 = 2131165991;
			
			public const int user = 2131165992;
			
			public const int user_card = 2131165993;
			
			public const int user_right = 2131165994;
			
			public const int w = 2131165995;
			
			public const int w01d = 2131165996;
			
			public const int w01d_1 = 2131165997;
			
			public const int w01n = 2131165998;
			
			public const int w02d = 2131165999;
			
			public const int w02n = 2131166000;
			
			public const int w03d = 2131166001;
			
			public const int w03n = 2131166002;
			
			public const int w04d = 2131166003;
			
			public const int w04dn = 2131166004;
			
			public const int w09d = 2131166005;
			
			public const int w09n = 2131166006;
			
			public const int w10d = 2131166007;
			
			public const int w10n = 2131166008;
			
			public const int w11d = 2131166009;
			
			public const int w11n = 2131166010;
			
			public const int w12 = 2131166011;
			
			public const int w13d = 2131166012;
			
			public const int w13n = 2131166013;
			
			public const int w14 = 2131166014;
			
			public const int w15 = 2131166015;
			
			public const int w17 = 2131166016;
			
			public const int w19 = 2131166017;
			
			public const int w2 = 2131166018;
			
			public const int w21 = 2131166019;
			
			public const int w22 = 2131166020;
			
			public const int w23 = 2131166021;
			
			public const int w24 = 2131166022;
			
			public const int w25 = 2131166023;
			
			public const int w26 = 2131166024;
			
			public const int w27 = 2131166025;
			
			public const int w29 = 2131166026;
			
			public const int w3 = 2131166027;
			
			public const int w30 = 2131166028;
			
			public const int w31 = 2131166029;
			
			public const int w32 = 2131166030;
			
			public const int w34 = 2131166031;
			
			public const int w36 = 2131166032;
			
			public const int w37 = 2131166033;
			
			public const int w38 = 2131166034;
			
			public const int w4 = 2131166035;
			
			public const int w40 = 2131166036;
			
			public const int w42 = 2131166037;
			
			public const int w44 = 2131166038;
			
			public const int w5 = 2131166039;
			
			public const int w50d = 2131166040;
			
			public const int w50n = 2131166041;
			
			public const int w8 = 2131166042;
			
			public const int w_gray = 2131166043;
			
			public const int watermark = 2131166044;
			
			public const int waterpolo = 2131166045;
			
			public const int wblank = 2131166046;
			
			public const int weather = 2131166047;
			
			public const int weatherselected = 2131166048;
			
			public const int web = 2131166049;
			
			public const int whitecaret = 2131166050;
			
			public const int whiteCheckered = 2131166051;
			
			public const int whitecircle = 2131166052;
			
			public const int whiteColouredSleeves = 2131166053;
			
			public const int whitecorrect = 2131166054;
			
			public const int whitefindactivity = 2131166055;
			
			public const int whitefindactivityBE = 2131166056;
			
			public const int whiteHalfNHalf = 2131166057;
			
			public const int whiteHorizontalLines = 2131166058;
			
			public const int whiteplus = 2131166059;
			
			public const int whiterightarrow1 = 2131166060;
			
			public const int whiteVerticleLines = 2131166061;
			
			public const int widgetsearch = 2131166062;
			
			public const int wizard_check = 2131166063;
			
			public const int wizard_uncheck = 2131166064;
			
			public const int wna = 2131166065;
			
			public const int yellowCheckered = 2131166066;
			
			public const int yellowColouredSleeves = 2131166067;
			
			public const int yellowHalfNHalf = 2131166068;
			
			public const int yellowHorizontalLines = 2131166069;
			
			public const int yellowVerticleLines = 2131166070;
			
			public const int yes = 2131166071;
			
			public const int youtube = 2131166072;
			
			public const int CustomCardFrame = 2131166073;
			
			public const int CustomCardFrameRound = 2131166074;
			
			public const int CustomCardFrameSmallBorder = 2131166075;
			
			public const int CustomCardFrameSmallBorderNotBorderColor = 2131166076;
			
			public const int roundedEdittext = 2131166077;
			
			public const int taped = 2131166078;
		}
		
		public partial class Mipmap {
			
			public const int ic_launcher_round = 2131558400;
		}
	}
}

#pragma warning restore 1591
