#pragma warning disable 1591

namespace SylaTra.Android {
public partial class Resource {
	public partial class Dimension {

		public const int abc_action_bar_content_inset_material = 2131165184;

		public const int abc_action_bar_content_inset_with_nav = 2131165185;

		public const int abc_action_bar_default_height_material = 2131165186;

		public const int abc_action_bar_default_padding_end_material = 2131165187;

		public const int abc_action_bar_default_padding_start_material = 2131165188;

		public const int abc_action_bar_elevation_material = 2131165189;

		public const int abc_action_bar_icon_vertical_padding_material = 2131165190;

		public const int abc_action_bar_overflow_padding_end_material = 2131165191;

		public const int abc_action_bar_overflow_padding_start_material = 2131165192;

		public const int abc_action_bar_stacked_max_height = 2131165193;

		public const int abc_action_bar_stacked_tab_max_width = 2131165194;

		public const int abc_action_bar_subtitle_bottom_margin_material = 2131165195;

		public const int abc_action_bar_subtitle_top_margin_material = 2131165196;

		public const int abc_action_button_min_height_material = 2131165197;

		public const int abc_action_button_min_width_material = 2131165198;

		public const int abc_action_button_min_width_overflow_material = 2131165199;

		public const int abc_alert_dialog_button_bar_height = 2131165200;

		public const int abc_alert_dialog_button_dimen = 2131165201;

		public const int abc_button_inset_horizontal_material = 2131165202;

		public const int abc_button_inset_vertical_material = 2131165203;

		public const int abc_button_padding_horizontal_material = 2131165204;

		public const int abc_button_padding_vertical_material = 2131165205;

		public const int abc_cascading_menus_min_smallest_width = 2131165206;

		public const int abc_config_prefDialogWidth = 2131165207;

		public const int abc_control_corner_material = 2131165208;

		public const int abc_control_inset_material = 2131165209;

		public const int abc_control_padding_material = 2131165210;

		public const int abc_dialog_corner_radius_material = 2131165211;

		public const int abc_dialog_fixed_height_major = 2131165212;

		public const int abc_dialog_fixed_height_minor = 2131165213;

		public const int abc_dialog_fixed_width_major = 2131165214;

		public const int abc_dialog_fixed_width_minor = 2131165215;

		public const int abc_dialog_list_padding_bottom_no_buttons = 2131165216;

		public const int abc_dialog_list_padding_top_no_title = 2131165217;

		public const int abc_dialog_min_width_major = 2131165218;

		public const int abc_dialog_min_width_minor = 2131165219;

		public const int abc_dialog_padding_material = 2131165220;

		public const int abc_dialog_padding_top_material = 2131165221;

		public const int abc_dialog_title_divider_material = 2131165222;

		public const int abc_disabled_alpha_material_dark = 2131165223;

		public const int abc_disabled_alpha_material_light = 2131165224;

		public const int abc_dropdownitem_icon_width = 2131165225;

		public const int abc_dropdownitem_text_padding_left = 2131165226;

		public const int abc_dropdownitem_text_padding_right = 2131165227;

		public const int abc_edit_text_inset_bottom_material = 2131165228;

		public const int abc_edit_text_inset_horizontal_material = 2131165229;

		public const int abc_edit_text_inset_top_material = 2131165230;

		public const int abc_floating_window_z = 2131165231;

		public const int abc_list_item_height_large_material = 2131165232;

		public const int abc_list_item_height_material = 2131165233;

		public const int abc_list_item_height_small_material = 2131165234;

		public const int abc_list_item_padding_horizontal_material = 2131165235;

		public const int abc_panel_menu_list_width = 2131165236;

		public const int abc_progress_bar_height_material = 2131165237;

		public const int abc_search_view_preferred_height = 2131165238;

		public const int abc_search_view_preferred_width = 2131165239;

		public const int abc_seekbar_track_background_height_material = 2131165240;

		public const int abc_seekbar_track_progress_height_material = 2131165241;

		public const int abc_select_dialog_padding_start_material = 2131165242;

		public const int abc_star_big = 2131165243;

		public const int abc_star_medium = 2131165244;

		public const int abc_star_small = 2131165245;

		public const int abc_switch_padding = 2131165246;

		public const int abc_text_size_body_1_material = 2131165247;

		public const int abc_text_size_body_2_material = 2131165248;

		public const int abc_text_size_button_material = 2131165249;

		public const int abc_text_size_caption_material = 2131165250;

		public const int abc_text_size_display_1_material = 2131165251;

		public const int abc_text_size_display_2_material = 2131165252;

		public const int abc_text_size_display_3_material = 2131165253;

		public const int abc_text_size_display_4_material = 2131165254;

		public const int abc_text_size_headline_material = 2131165255;

		public const int abc_text_size_large_material = 2131165256;

		public const int abc_text_size_medium_material = 2131165257;

		public const int abc_text_size_menu_header_material = 2131165258;

		public const int abc_text_size_menu_material = 2131165259;

		public const int abc_text_size_small_material = 2131165260;

		public const int abc_text_size_subhead_material = 2131165261;

		public const int abc_text_size_subtitle_material_toolbar = 2131165262;

		public const int abc_text_size_title_material = 2131165263;

		public const int abc_text_size_title_material_toolbar = 2131165264;

		public const int action_bar_size = 2131165265;

		public const int appcompat_dialog_background_inset = 2131165266;

		public const int autocomplete_icon_spacing = 2131165267;

		public const int autocomplete_min_text_width = 2131165268;

		public const int browser_actions_context_menu_max_width = 2131165269;

		public const int browser_actions_context_menu_min_padding = 2131165270;

		public const int card_deck_translation = 2131165271;

		public const int cardview_compat_inset_shadow = 2131165272;

		public const int cardview_default_elevation = 2131165273;

		public const int cardview_default_radius = 2131165274;

		public const int chat_dialog_action_area_height = 2131165275;

		public const int chat_dialog_action_button_height = 2131165276;

		public const int chat_dialog_action_button_margin = 2131165277;

		public const int chat_dialog_action_button_min_width = 2131165278;

		public const int chat_dialog_action_button_padding = 2131165279;

		public const int chat_dialog_text_margin = 2131165280;

		public const int chat_dialog_title_bottom_margin = 2131165281;

		public const int chat_image_thumbnail_height = 2131165282;

		public const int chat_message_spacer_height = 2131165283;

		public const int chat_minimized_agent_avatar_height = 2131165284;

		public const int chat_minimized_chat_bubble_height = 2131165285;

		public const int chat_minimized_chat_bubble_marginLeft = 2131165286;

		public const int chat_minimized_chat_bubble_marginTop = 2131165287;

		public const int chat_minimized_connecting_icon_height = 2131165288;

		public const int chat_minimized_horizontal_margin = 2131165289;

		public const int chat_minimized_vertical_margin = 2131165290;

		public const int clock_face_margin_start = 2131165291;

		public const int compat_button_inset_horizontal_material = 2131165292;

		public const int compat_button_inset_vertical_material = 2131165293;

		public const int compat_button_padding_horizontal_material = 2131165294;

		public const int compat_button_padding_vertical_material = 2131165295;

		public const int compat_control_corner_material = 2131165296;

		public const int compat_notification_large_icon_max_height = 2131165297;

		public const int compat_notification_large_icon_max_width = 2131165298;

		public const int data_form_editor_header_text_size = 2131165299;

		public const int data_form_editor_margin_horizontal = 2131165300;

		public const int data_form_editor_padding_horizontal = 2131165301;

		public const int data_form_editor_padding_vertical = 2131165302;

		public const int data_form_editor_text_size = 2131165303;

		public const int data_form_editor_validation_text_size = 2131165304;

		public const int date_text_size_year_mode = 2131165305;

		public const int default_dimension = 2131165307;

		public const int def_drawer_elevation = 2131165306;

		public const int design_appbar_elevation = 2131165308;

		public const int design_bottom_navigation_active_item_max_width = 2131165309;

		public const int design_bottom_navigation_active_item_min_width = 2131165310;

		public const int design_bottom_navigation_active_text_size = 2131165311;

		public const int design_bottom_navigation_elevation = 2131165312;

		public const int design_bottom_navigation_height = 2131165313;

		public const int design_bottom_navigation_icon_size = 2131165314;

		public const int design_bottom_navigation_item_max_width = 2131165315;

		public const int design_bottom_navigation_item_min_width = 2131165316;

		public const int design_bottom_navigation_label_padding = 2131165317;

		public const int design_bottom_navigation_margin = 2131165318;

		public const int design_bottom_navigation_shadow_height = 2131165319;

		public const int design_bottom_navigation_text_size = 2131165320;

		public const int design_bottom_sheet_elevation = 2131165321;

		public const int design_bottom_sheet_modal_elevation = 2131165322;

		public const int design_bottom_sheet_peek_height_min = 2131165323;

		public const int design_fab_border_width = 2131165324;

		public const int design_fab_elevation = 2131165325;

		public const int design_fab_image_size = 2131165326;

		public const int design_fab_size_mini = 2131165327;

		public const int design_fab_size_normal = 2131165328;

		public const int design_fab_translation_z_hovered_focused = 2131165329;

		public const int design_fab_translation_z_pressed = 2131165330;

		public const int design_navigation_elevation = 2131165331;

		public const int design_navigation_icon_padding = 2131165332;

		public const int design_navigation_icon_size = 2131165333;

		public const int design_navigation_item_horizontal_padding = 2131165334;

		public const int design_navigation_item_icon_padding = 2131165335;

		public const int design_navigation_max_width = 2131165336;

		public const int design_navigation_padding_bottom = 2131165337;

		public const int design_navigation_separator_vertical_padding = 2131165338;

		public const int design_snackbar_action_inline_max_width = 2131165339;

		public const int design_snackbar_action_text_color_alpha = 2131165340;

		public const int design_snackbar_background_corner_radius = 2131165341;

		public const int design_snackbar_elevation = 2131165342;

		public const int design_snackbar_extra_spacing_horizontal = 2131165343;

		public const int design_snackbar_max_width = 2131165344;

		public const int design_snackbar_min_width = 2131165345;

		public const int design_snackbar_padding_horizontal = 2131165346;

		public const int design_snackbar_padding_vertical = 2131165347;

		public const int design_snackbar_padding_vertical_2lines = 2131165348;

		public const int design_snackbar_text_size = 2131165349;

		public const int design_tab_max_width = 2131165350;

		public const int design_tab_scrollable_min_width = 2131165351;

		public const int design_tab_text_size = 2131165352;

		public const int design_tab_text_size_2line = 2131165353;

		public const int design_textinput_caption_translate_y = 2131165354;

		public const int disabled_alpha_material_dark = 2131165355;

		public const int disabled_alpha_material_light = 2131165356;

		public const int fastscroll_default_thickness = 2131165357;

		public const int fastscroll_margin = 2131165358;

		public const int fastscroll_minimum_range = 2131165359;

		public const int fingerprint_icon_size = 2131165360;

		public const int highlight_alpha_material_colored = 2131165361;

		public const int highlight_alpha_material_dark = 2131165362;

		public const int highlight_alpha_material_light = 2131165363;

		public const int hint_alpha_material_dark = 2131165364;

		public const int hint_alpha_material_light = 2131165365;

		public const int hint_pressed_alpha_material_dark = 2131165366;

		public const int hint_pressed_alpha_material_light = 2131165367;

		public const int item_touch_helper_max_drag_scroll_per_frame = 2131165368;

		public const int item_touch_helper_swipe_escape_max_velocity = 2131165369;

		public const int item_touch_helper_swipe_escape_velocity = 2131165370;

		public const int legend_stroke_width = 2131165371;

		public const int material_bottom_sheet_max_width = 2131165372;

		public const int material_clock_display_padding = 2131165373;

		public const int material_clock_face_margin_top = 2131165374;

		public const int material_clock_hand_center_dot_radius = 2131165375;

		public const int material_clock_hand_padding = 2131165376;

		public const int material_clock_hand_stroke_width = 2131165377;

		public const int material_clock_number_text_size = 2131165378;

		public const int material_clock_period_toggle_height = 2131165379;

		public const int material_clock_period_toggle_margin_left = 2131165380;

		public const int material_clock_period_toggle_width = 2131165381;

		public const int material_clock_size = 2131165382;

		public const int material_cursor_inset_bottom = 2131165383;

		public const int material_cursor_inset_top = 2131165384;

		public const int material_cursor_width = 2131165385;

		public const int material_emphasis_disabled = 2131165386;

		public const int material_emphasis_high_type = 2131165387;

		public const int material_emphasis_medium = 2131165388;

		public const int material_filled_edittext_font_1_3_padding_bottom = 2131165389;

		public const int material_filled_edittext_font_1_3_padding_top = 2131165390;

		public const int material_filled_edittext_font_2_0_padding_bottom = 2131165391;

		public const int material_filled_edittext_font_2_0_padding_top = 2131165392;

		public const int material_font_1_3_box_collapsed_padding_top = 2131165393;

		public const int material_font_2_0_box_collapsed_padding_top = 2131165394;

		public const int material_helper_text_default_padding_top = 2131165395;

		public const int material_helper_text_font_1_3_padding_horizontal = 2131165396;

		public const int material_helper_text_font_1_3_padding_top = 2131165397;

		public const int material_input_text_to_prefix_suffix_padding = 2131165398;

		public const int material_text_view_test_line_height = 2131165399;

		public const int material_text_view_test_line_height_override = 2131165400;

		public const int material_textinput_default_width = 2131165401;

		public const int material_textinput_max_width = 2131165402;

		public const int material_textinput_min_width = 2131165403;

		public const int material_time_picker_minimum_screen_height = 2131165404;

		public const int material_time_picker_minimum_screen_width = 2131165405;

		public const int material_timepicker_dialog_buttons_margin_top = 2131165406;

		public const int mr_cast_group_volume_seekbar_height = 2131165407;

		public const int mr_cast_meta_art_size = 2131165408;

		public const int mr_cast_meta_subtitle_text_size = 2131165409;

		public const int mr_cast_route_volume_seekbar_height = 2131165410;

		public const int mr_cast_seekbar_thumb_size = 2131165411;

		public const int mr_controller_volume_group_list_item_height = 2131165412;

		public const int mr_controller_volume_group_list_item_icon_size = 2131165413;

		public const int mr_controller_volume_group_list_max_height = 2131165414;

		public const int mr_controller_volume_group_list_padding_top = 2131165415;

		public const int mr_dialog_fixed_width_major = 2131165416;

		public const int mr_dialog_fixed_width_minor = 2131165417;

		public const int mr_dynamic_dialog_header_text_size = 2131165418;

		public const int mr_dynamic_dialog_route_text_size = 2131165419;

		public const int mr_dynamic_dialog_row_height = 2131165420;

		public const int mr_dynamic_volume_group_list_item_height = 2131165421;

		public const int mtrl_alert_dialog_background_inset_bottom = 2131165422;

		public const int mtrl_alert_dialog_background_inset_end = 2131165423;

		public const int mtrl_alert_dialog_background_inset_start = 2131165424;

		public const int mtrl_alert_dialog_background_inset_top = 2131165425;

		public const int mtrl_alert_dialog_picker_background_inset = 2131165426;

		public const int mtrl_badge_horizontal_edge_offset = 2131165427;

		public const int mtrl_badge_long_text_horizontal_padding = 2131165428;

		public const int mtrl_badge_radius = 2131165429;

		public const int mtrl_badge_text_horizontal_edge_offset = 2131165430;

		public const int mtrl_badge_text_size = 2131165431;

		public const int mtrl_badge_toolbar_action_menu_item_horizontal_offset = 2131165432;

		public const int mtrl_badge_toolbar_action_menu_item_vertical_offset = 2131165433;

		public const int mtrl_badge_with_text_radius = 2131165434;

		public const int mtrl_bottomappbar_fabOffsetEndMode = 2131165435;

		public const int mtrl_bottomappbar_fab_bottom_margin = 2131165436;

		public const int mtrl_bottomappbar_fab_cradle_margin = 2131165437;

		public const int mtrl_bottomappbar_fab_cradle_rounded_corner_radius = 2131165438;

		public const int mtrl_bottomappbar_fab_cradle_vertical_offset = 2131165439;

		public const int mtrl_bottomappbar_height = 2131165440;

		public const int mtrl_btn_corner_radius = 2131165441;

		public const int mtrl_btn_dialog_btn_min_width = 2131165442;

		public const int mtrl_btn_disabled_elevation = 2131165443;

		public const int mtrl_btn_disabled_z = 2131165444;

		public const int mtrl_btn_elevation = 2131165445;

		public const int mtrl_btn_focused_z = 2131165446;

		public const int mtrl_btn_hovered_z = 2131165447;

		public const int mtrl_btn_icon_btn_padding_left = 2131165448;

		public const int mtrl_btn_icon_padding = 2131165449;

		public const int mtrl_btn_inset = 2131165450;

		public const int mtrl_btn_letter_spacing = 2131165451;

		public const int mtrl_btn_max_width = 2131165452;

		public const int mtrl_btn_padding_bottom = 2131165453;

		public const int mtrl_btn_padding_left = 2131165454;

		public const int mtrl_btn_padding_right = 2131165455;

		public const int mtrl_btn_padding_top = 2131165456;

		public const int mtrl_btn_pressed_z = 2131165457;

		public const int mtrl_btn_snackbar_margin_horizontal = 2131165458;

		public const int mtrl_btn_stroke_size = 2131165459;

		public const int mtrl_btn_text_btn_icon_padding = 2131165460;

		public const int mtrl_btn_text_btn_padding_left = 2131165461;

		public const int mtrl_btn_text_btn_padding_right = 2131165462;

		public const int mtrl_btn_text_size = 2131165463;

		public const int mtrl_btn_z = 2131165464;

		public const int mtrl_calendar_action_confirm_button_min_width = 2131165465;

		public const int mtrl_calendar_action_height = 2131165466;

		public const int mtrl_calendar_action_padding = 2131165467;

		public const int mtrl_calendar_bottom_padding = 2131165468;

		public const int mtrl_calendar_content_padding = 2131165469;

		public const int mtrl_calendar_day_corner = 2131165470;

		public const int mtrl_calendar_day_height = 2131165471;

		public const int mtrl_calendar_day_horizontal_padding = 2131165472;

		public const int mtrl_calendar_day_today_stroke = 2131165473;

		public const int mtrl_calendar_day_vertical_padding = 2131165474;

		public const int mtrl_calendar_day_width = 2131165475;

		public const int mtrl_calendar_days_of_week_height = 2131165476;

		public const int mtrl_calendar_dialog_background_inset = 2131165477;

		public const int mtrl_calendar_header_content_padding = 2131165478;

		public const int mtrl_calendar_header_content_padding_fullscreen = 2131165479;

		public const int mtrl_calendar_header_divider_thickness = 2131165480;

		public const int mtrl_calendar_header_height = 2131165481;

		public const int mtrl_calendar_header_height_fullscreen = 2131165482;

		public const int mtrl_calendar_header_selection_line_height = 2131165483;

		public const int mtrl_calendar_header_text_padding = 2131165484;

		public const int mtrl_calendar_header_toggle_margin_bottom = 2131165485;

		public const int mtrl_calendar_header_toggle_margin_top = 2131165486;

		public const int mtrl_calendar_landscape_header_width = 2131165487;

		public const int mtrl_calendar_maximum_default_fullscreen_minor_axis = 2131165488;

		public const int mtrl_calendar_month_horizontal_padding = 2131165489;

		public const int mtrl_calendar_month_vertical_padding = 2131165490;

		public const int mtrl_calendar_navigation_bottom_padding = 2131165491;

		public const int mtrl_calendar_navigation_height = 2131165492;

		public const int mtrl_calendar_navigation_top_padding = 2131165493;

		public const int mtrl_calendar_pre_l_text_clip_padding = 2131165494;

		public const int mtrl_calendar_selection_baseline_to_top_fullscreen = 2131165495;

		public const int mtrl_calendar_selection_text_baseline_to_bottom = 2131165496;

		public const int mtrl_calendar_selection_text_baseline_to_bottom_fullscreen = 2131165497;

		public const int mtrl_calendar_selection_text_baseline_to_top = 2131165498;

		public const int mtrl_calendar_text_input_padding_top = 2131165499;

		public const int mtrl_calendar_title_baseline_to_top = 2131165500;

		public const int mtrl_calendar_title_baseline_to_top_fullscreen = 2131165501;

		public const int mtrl_calendar_year_corner = 2131165502;

		public const int mtrl_calendar_year_height = 2131165503;

		public const int mtrl_calendar_year_horizontal_padding = 2131165504;

		public const int mtrl_calendar_year_vertical_padding = 2131165505;

		public const int mtrl_calendar_year_width = 2131165506;

		public const int mtrl_card_checked_icon_margin = 2131165507;

		public const int mtrl_card_checked_icon_size = 2131165508;

		public const int mtrl_card_corner_radius = 2131165509;

		public const int mtrl_card_dragged_z = 2131165510;

		public const int mtrl_card_elevation = 2131165511;

		public const int mtrl_card_spacing = 2131165512;

		public const int mtrl_chip_pressed_translation_z = 2131165513;

		public const int mtrl_chip_text_size = 2131165514;

		public const int mtrl_edittext_rectangle_top_offset = 2131165515;

		public const int mtrl_exposed_dropdown_menu_popup_elevation = 2131165516;

		public const int mtrl_exposed_dropdown_menu_popup_vertical_offset = 2131165517;

		public const int mtrl_exposed_dropdown_menu_popup_vertical_padding = 2131165518;

		public const int mtrl_extended_fab_bottom_padding = 2131165519;

		public const int mtrl_extended_fab_corner_radius = 2131165520;

		public const int mtrl_extended_fab_disabled_elevation = 2131165521;

		public const int mtrl_extended_fab_disabled_translation_z = 2131165522;

		public const int mtrl_extended_fab_elevation = 2131165523;

		public const int mtrl_extended_fab_end_padding = 2131165524;

		public const int mtrl_extended_fab_end_padding_icon = 2131165525;

		public const int mtrl_extended_fab_icon_size = 2131165526;

		public const int mtrl_extended_fab_icon_text_spacing = 2131165527;

		public const int mtrl_extended_fab_min_height = 2131165528;

		public const int mtrl_extended_fab_min_width = 2131165529;

		public const int mtrl_extended_fab_start_padding = 2131165530;

		public const int mtrl_extended_fab_start_padding_icon = 2131165531;

		public const int mtrl_extended_fab_top_padding = 2131165532;

		public const int mtrl_extended_fab_translation_z_base = 2131165533;

		public const int mtrl_extended_fab_translation_z_hovered_focused = 2131165534;

		public const int mtrl_extended_fab_translation_z_pressed = 2131165535;

		public const int mtrl_fab_elevation = 2131165536;

		public const int mtrl_fab_min_touch_target = 2131165537;

		public const int mtrl_fab_translation_z_hovered_focused = 2131165538;

		public const int mtrl_fab_translation_z_pressed = 2131165539;

		public const int mtrl_high_ripple_default_alpha = 2131165540;

		public const int mtrl_high_ripple_focused_alpha = 2131165541;

		public const int mtrl_high_ripple_hovered_alpha = 2131165542;

		public const int mtrl_high_ripple_pressed_alpha = 2131165543;

		public const int mtrl_large_touch_target = 2131165544;

		public const int mtrl_low_ripple_default_alpha = 2131165545;

		public const int mtrl_low_ripple_focused_alpha = 2131165546;

		public const int mtrl_low_ripple_hovered_alpha = 2131165547;

		public const int mtrl_low_ripple_pressed_alpha = 2131165548;

		public const int mtrl_min_touch_target_size = 2131165549;

		public const int mtrl_navigation_bar_item_default_icon_size = 2131165550;

		public const int mtrl_navigation_bar_item_default_margin = 2131165551;

		public const int mtrl_navigation_elevation = 2131165552;

		public const int mtrl_navigation_item_horizontal_padding = 2131165553;

		public const int mtrl_navigation_item_icon_padding = 2131165554;

		public const int mtrl_navigation_item_icon_size = 2131165555;

		public const int mtrl_navigation_item_shape_horizontal_margin = 2131165556;

		public const int mtrl_navigation_item_shape_vertical_margin = 2131165557;

		public const int mtrl_navigation_rail_active_text_size = 2131165558;

		public const int mtrl_navigation_rail_compact_width = 2131165559;

		public const int mtrl_navigation_rail_default_width = 2131165560;

		public const int mtrl_navigation_rail_elevation = 2131165561;

		public const int mtrl_navigation_rail_icon_margin = 2131165562;

		public const int mtrl_navigation_rail_icon_size = 2131165563;

		public const int mtrl_navigation_rail_margin = 2131165564;

		public const int mtrl_navigation_rail_text_bottom_margin = 2131165565;

		public const int mtrl_navigation_rail_text_size = 2131165566;

		public const int mtrl_progress_circular_inset = 2131165567;

		public const int mtrl_progress_circular_inset_extra_small = 2131165568;

		public const int mtrl_progress_circular_inset_medium = 2131165569;

		public const int mtrl_progress_circular_inset_small = 2131165570;

		public const int mtrl_progress_circular_radius = 2131165571;

		public const int mtrl_progress_circular_size = 2131165572;

		public const int mtrl_progress_circular_size_extra_small = 2131165573;

		public const int mtrl_progress_circular_size_medium = 2131165574;

		public const int mtrl_progress_circular_size_small = 2131165575;

		public const int mtrl_progress_circular_track_thickness_extra_small = 2131165576;

		public const int mtrl_progress_circular_track_thickness_medium = 2131165577;

		public const int mtrl_progress_circular_track_thickness_small = 2131165578;

		public const int mtrl_progress_indicator_full_rounded_corner_radius = 2131165579;

		public const int mtrl_progress_track_thickness = 2131165580;

		public const int mtrl_shape_corner_size_large_component = 2131165581;

		public const int mtrl_shape_corner_size_medium_component = 2131165582;

		public const int mtrl_shape_corner_size_small_component = 2131165583;

		public const int mtrl_slider_halo_radius = 2131165584;

		public const int mtrl_slider_label_padding = 2131165585;

		public const int mtrl_slider_label_radius = 2131165586;

		public const int mtrl_slider_label_square_side = 2131165587;

		public const int mtrl_slider_thumb_elevation = 2131165588;

		public const int mtrl_slider_thumb_radius = 2131165589;

		public const int mtrl_slider_track_height = 2131165590;

		public const int mtrl_slider_track_side_padding = 2131165591;

		public const int mtrl_slider_track_top = 2131165592;

		public const int mtrl_slider_widget_height = 2131165593;

		public const int mtrl_snackbar_action_text_color_alpha = 2131165594;

		public const int mtrl_snackbar_background_corner_radius = 2131165595;

		public const int mtrl_snackbar_background_overlay_color_alpha = 2131165596;

		public const int mtrl_snackbar_margin = 2131165597;

		public const int mtrl_snackbar_message_margin_horizontal = 2131165598;

		public const int mtrl_snackbar_padding_horizontal = 2131165599;

		public const int mtrl_switch_thumb_elevation = 2131165600;

		public const int mtrl_textinput_box_corner_radius_medium = 2131165601;

		public const int mtrl_textinput_box_corner_radius_small = 2131165602;

		public const int mtrl_textinput_box_label_cutout_padding = 2131165603;

		public const int mtrl_textinput_box_stroke_width_default = 2131165604;

		public const int mtrl_textinput_box_stroke_width_focused = 2131165605;

		public const int mtrl_textinput_counter_margin_start = 2131165606;

		public const int mtrl_textinput_end_icon_margin_start = 2131165607;

		public const int mtrl_textinput_outline_box_expanded_padding = 2131165608;

		public const int mtrl_textinput_start_icon_margin_end = 2131165609;

		public const int mtrl_toolbar_default_height = 2131165610;

		public const int mtrl_tooltip_arrowSize = 2131165611;

		public const int mtrl_tooltip_cornerSize = 2131165612;

		public const int mtrl_tooltip_minHeight = 2131165613;

		public const int mtrl_tooltip_minWidth = 2131165614;

		public const int mtrl_tooltip_padding = 2131165615;

		public const int mtrl_transition_shared_axis_slide_distance = 2131165616;

		public const int notification_action_icon_size = 2131165617;

		public const int notification_action_text_size = 2131165618;

		public const int notification_big_circle_margin = 2131165619;

		public const int notification_content_margin_start = 2131165620;

		public const int notification_large_icon_height = 2131165621;

		public const int notification_large_icon_width = 2131165622;

		public const int notification_main_column_padding_top = 2131165623;

		public const int notification_media_narrow_margin = 2131165624;

		public const int notification_right_icon_size = 2131165625;

		public const int notification_right_side_padding_top = 2131165626;

		public const int notification_small_icon_background_padding = 2131165627;

		public const int notification_small_icon_size_as_large = 2131165628;

		public const int notification_subtext_size = 2131165629;

		public const int notification_top_pad = 2131165630;

		public const int notification_top_pad_large_text = 2131165631;

		public const int pnd_activity_horizontal_margin = 2131165632;

		public const int pnd_activity_vertical_margin = 2131165633;

		public const int pnd_circle_close_button_width = 2131165634;

		public const int pre_chat_action_button_height = 2131165635;

		public const int pre_chat_banner_icon_height = 2131165636;

		public const int pre_chat_banner_icon_width = 2131165637;

		public const int pre_chat_banner_padding = 2131165638;

		public const int pre_chat_margin_left = 2131165639;

		public const int pre_chat_margin_right = 2131165640;

		public const int pre_chat_margin_top = 2131165641;

		public const int pre_chat_padding_bottom = 2131165642;

		public const int pre_chat_padding_left = 2131165643;

		public const int pre_chat_padding_right = 2131165644;

		public const int pre_chat_separator_padding = 2131165645;

		public const int preference_dropdown_padding_start = 2131165646;

		public const int preference_icon_minWidth = 2131165647;

		public const int preference_seekbar_padding_horizontal = 2131165648;

		public const int preference_seekbar_padding_vertical = 2131165649;

		public const int preference_seekbar_value_minWidth = 2131165650;

		public const int salesforce_agent_initial_avatar_diameter = 2131165651;

		public const int salesforce_elevation = 2131165652;

		public const int salesforce_fab_default_icon_size = 2131165653;

		public const int salesforce_fab_default_size = 2131165654;

		public const int salesforce_fab_elevation = 2131165655;

		public const int salesforce_favicon_corner_radius = 2131165656;

		public const int salesforce_form_counter_text_size = 2131165657;

		public const int salesforce_form_error_text_size = 2131165658;

		public const int salesforce_form_label_text_size = 2131165659;

		public const int salesforce_input_minimum_height = 2131165660;

		public const int salesforce_message_bubble_corner_radius = 2131165661;

		public const int salesforce_message_feed_horizontal_margin = 2131165662;

		public const int salesforce_message_linkpreview_ogimage_height = 2131165663;

		public const int salesforce_message_maximum_photo_height = 2131165664;

		public const int salesforce_message_minimum_photo_height = 2131165665;

		public const int salesforce_message_minimum_photo_width = 2131165666;

		public const int salesforce_minimized_view_corner_radius = 2131165667;

		public const int salesforce_pick_list_item_height = 2131165668;

		public const int salesforce_toolbar_elevation = 2131165669;

		public const int segmented_control_default_height = 2131165670;

		public const int segmented_control_text_size = 2131165671;

		public const int signature_pad_font_size = 2131165672;

		public const int signature_pad_line_thickness = 2131165673;

		public const int signature_pad_narrow_spacing = 2131165674;

		public const int signature_pad_wide_spacing = 2131165675;

		public const int telerik_shadow_mtrl_min_touch_target_size = 2131165676;

		public const int test_mtrl_calendar_day_cornerSize = 2131165677;

		public const int test_navigation_bar_active_item_max_width = 2131165678;

		public const int test_navigation_bar_active_item_min_width = 2131165679;

		public const int test_navigation_bar_active_text_size = 2131165680;

		public const int test_navigation_bar_elevation = 2131165681;

		public const int test_navigation_bar_height = 2131165682;

		public const int test_navigation_bar_icon_size = 2131165683;

		public const int test_navigation_bar_item_max_width = 2131165684;

		public const int test_navigation_bar_item_min_width = 2131165685;

		public const int test_navigation_bar_label_padding = 2131165686;

		public const int test_navigation_bar_shadow_height = 2131165687;

		public const int test_navigation_bar_text_size = 2131165688;

		public const int textsize_badge_count = 2131165689;

		public const int tooltip_corner_radius = 2131165690;

		public const int tooltip_horizontal_padding = 2131165691;

		public const int tooltip_margin = 2131165692;

		public const int tooltip_precise_anchor_extra_offset = 2131165693;

		public const int tooltip_precise_anchor_threshold = 2131165694;

		public const int tooltip_vertical_padding = 2131165695;

		public const int tooltip_y_offset_non_touch = 2131165696;

		public const int tooltip_y_offset_touch = 2131165697;

		public const int trackball_indicator_radius = 2131165698;
	}
}
}
#pragma warning restore 1591
