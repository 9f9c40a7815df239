/*
 * Turns LocalizationTag values into fixed English strings and LocalizationUnit values into unit
 * templates, and offers static lookups that the rest of the program calls for display text.
 * GetText and GetTextOffsetted go through MapTag. The three GetValue overloads go through mapUnit
 * and put the given value into the template's {value} placeholder. Every lookup first turns a
 * missing mapping into "#ERROR", then returns "@" when Get() yields an instance with
 * localizationCheck set, and only otherwise returns the real text. ToMinutesSeconds stands apart
 * and formats a second count without any lookup or flag check.
 */
using System;

/// <summary>
/// Singleton instance to manage localization of text in Master Shipper across the project
/// </summary>
public class Localization : SingletonBehaviour<Localization>
{
	/// <summary>
	/// Read by every lookup method through Get(). When it is true, each lookup whose tag or unit
	/// maps to a non-null string returns "@" instead of the text, so any readable text still on
	/// screen did not pass through these methods. A tag with no mapping still gives "#ERROR",
	/// because that check runs before this flag is read.
	/// </summary>
	public bool localizationCheck;

	/// <summary>
	/// Map text tag to preset in Master Shipper
	/// </summary>
	/// <param name="tag">The text tag</param>
	/// <returns>The assigned preset text</returns>
	static string MapTag(LocalizationTag tag)
	{
		// Each case returns a string literal. A tag with no case leaves the switch and reaches the
		// final null return, which is how GetText and GetTextOffsetted detect a missing entry.
		// Some tags share identical text but each has its own literal, so editing one case never
		// changes another.
		switch (tag)
		{
			case LocalizationTag.LOADING:
				return "Loading";
			case LocalizationTag.ERROR_IMPOSSIBLE:
				return "Impossible error... wtf how??";
			// NONE maps to an empty string rather than null, so GetText(NONE) returns empty text
			// and not "#ERROR".
			case LocalizationTag.NONE:
				return "";
			// These week strings carry no number. WEEK_PREFIX and WEEKS_UNTIL are fragments that a
			// caller has to combine with a number itself, whereas GetValue with the WEEK or
			// WEEK_SHORT unit wraps a number directly, e.g. "Week 3" or "w3".
			case LocalizationTag.WEEK_START_NORMAL:
				return "Startup week";
			case LocalizationTag.WEEK_PREFIX:
				return "Week";
			case LocalizationTag.WEEKS_UNTIL:
				return "until";
			case LocalizationTag.WEEK_START_SMALL:
				return "WS";
			case LocalizationTag.WEEK_THIS:
				return "this week";
			case LocalizationTag.WEEK_PREVIOUS:
				return "previous week";
			case LocalizationTag.QUARTER_TUTORIAL:
				return "QT";
			// DAY_0 to DAY_6 run from Monday to Sunday, and DAY_SHORT_0 to DAY_SHORT_6 follow the
			// same order, so the same index picks the same weekday in either set. If the enum
			// numbers these tags consecutively, GetTextOffsetted(DAY_0, 2) returns "Wednesday".
			case LocalizationTag.DAY_0:
				return "Monday";
			case LocalizationTag.DAY_1:
				return "Tuesday";
			case LocalizationTag.DAY_2:
				return "Wednesday";
			case LocalizationTag.DAY_3:
				return "Thursday";
			case LocalizationTag.DAY_4:
				return "Friday";
			case LocalizationTag.DAY_5:
				return "Saturday";
			case LocalizationTag.DAY_6:
				return "Sunday";
			case LocalizationTag.DAY_SHORT_0:
				return "Mon";
			case LocalizationTag.DAY_SHORT_1:
				return "Tue";
			case LocalizationTag.DAY_SHORT_2:
				return "Wed";
			case LocalizationTag.DAY_SHORT_3:
				return "Thu";
			case LocalizationTag.DAY_SHORT_4:
				return "Fri";
			case LocalizationTag.DAY_SHORT_5:
				return "Sat";
			case LocalizationTag.DAY_SHORT_6:
				return "Sun";
			// Index 0 reads "same day" instead of "0 days", index 1 uses the singular and 2 to 5
			// the plural. No case here covers six or more days.
			case LocalizationTag.DELIVER_DAYS_0:
				return "same day";
			case LocalizationTag.DELIVER_DAYS_1:
				return "1 day";
			case LocalizationTag.DELIVER_DAYS_2:
				return "2 days";
			case LocalizationTag.DELIVER_DAYS_3:
				return "3 days";
			case LocalizationTag.DELIVER_DAYS_4:
				return "4 days";
			case LocalizationTag.DELIVER_DAYS_5:
				return "5 days";
			// LABEL_ tags are fixed captions. Note that LABEL_COST returns "Price" and
			// LABEL_DELIVERY_EXPECTED returns "Delivered", so the text does not always match the
			// tag name.
			case LocalizationTag.LABEL_PROVIDER:
				return "LSP";
			case LocalizationTag.LABEL_TEU:
				return "TEU";
			case LocalizationTag.LABEL_WEEKLY:
				return "Weekly";
			case LocalizationTag.LABEL_PERIOD:
				return "Period";
			case LocalizationTag.LABEL_ROUTE:
				return "Route";
			case LocalizationTag.LABEL_PRIORITY:
				return "Priority";
			case LocalizationTag.LABEL_CONTRACT:
				return "Contract";
			case LocalizationTag.LABEL_ORDER:
				return "Order";
			case LocalizationTag.LABEL_MODALITY:
				return "Modality";
			case LocalizationTag.LABEL_COST:
				return "Price";
			case LocalizationTag.LABEL_WEEKS:
				return "Weeks";
			case LocalizationTag.LABEL_EXP_EMISSIONS:
				return "Exp. emissions";
			case LocalizationTag.LABEL_LSP_DEPARTURE_DAYS:
				return "Departure days";
			case LocalizationTag.LABEL_DELIVERY_FROM:
				return "Available from";
			case LocalizationTag.LABEL_DELIVERY_TIME:
				return "Delivery time";
			case LocalizationTag.LABEL_DELIVERY_EXPECTED:
				return "Delivered";
			case LocalizationTag.LABEL_DELIVERY_WEEK_START:
				return "Start";
			case LocalizationTag.LABEL_DELIVERY_WEEK_END:
				return "End";
			case LocalizationTag.LABEL_PRODUCT:
				return "Product";
			case LocalizationTag.LABEL_PICK_UP:
				return "Pick up";
			case LocalizationTag.LABEL_DELIVERY:
				return "Delivery";
			case LocalizationTag.LABEL_SERVICES:
				return "Services";
			case LocalizationTag.LABEL_SIGNATURE:
				return "Signature";
			case LocalizationTag.LABEL_WEBSITE_NAME:
				return "lsp-info.com";
			case LocalizationTag.LABEL_MOTTO:
				return "Motto";
			case LocalizationTag.LABEL_REVIEW:
				return "Review";
			case LocalizationTag.LABEL_LAST_MILE:
				return "Last mile";
			case LocalizationTag.LABEL_TRACK_TRACE:
				return "Track & Trace";
			case LocalizationTag.LABEL_MONEY_BACK:
				return "Insurance 'money-back guarantee'";
			case LocalizationTag.LABEL_TRUCKING_HINDRANCE:
				return "Trucking in case of hindrance";
			// These two are pieces rather than whole labels: "Same" stands for a zero-day delivery
			// and "day(s)" goes after a number, so the caller chooses which one to show.
			case LocalizationTag.LABEL_DELIVERY_SAME_VALUE:
				return "Same";
			case LocalizationTag.LABEL_DELIVERY_SUFFIX:
				return "day(s)";
			case LocalizationTag.LABEL_REFUNDED:
				return "refunded";
			// The SERVICE_ texts repeat the wording of the matching LABEL_ and REPORT_SERVICE_
			// tags. Renaming a service therefore means editing each group separately.
			case LocalizationTag.SERVICE_LAST_MILE:
				return "Last mile";
			case LocalizationTag.SERVICE_LAST_MILE_EXTRA_DAY:
				return "(+1 day)";
			// "{N}" is returned as is, because GetText does no substitution. The caller must
			// replace it with the day count; 3 would give "(+3 days)". The single-day case has its
			// own tag, SERVICE_LAST_MILE_EXTRA_DAY, which holds no placeholder.
			case LocalizationTag.SERVICE_LAST_MILE_EXTRA_DAYS:
				return "(+{N} days)";
			case LocalizationTag.SERVICE_TRACK_AND_TRACE:
				return "Track & Trace";
			case LocalizationTag.SERVICE_LATE_INSURANCE:
				return "Insurance 'money-back guarantee'";
			case LocalizationTag.SERVICE_HINDRANCE_TRUCKING:
				return "Trucking in case of hindrance";
			// Product indices 0, 1 and 2 line up across the _PRIO, _PRIO_VALUE and _NAME groups: 0
			// is high-priority smartphones, 1 medium washing machines and 2 low plugs. The
			// reliability tooltips further down pair HIGH with smartphones and LOW with plugs in
			// the same way.
			case LocalizationTag.PRODUCT_TYPE_0_PRIO:
				return "High priority";
			case LocalizationTag.PRODUCT_TYPE_1_PRIO:
				return "Medium priority";
			case LocalizationTag.PRODUCT_TYPE_2_PRIO:
				return "Low priority";
			case LocalizationTag.PRODUCT_TYPE_0_PRIO_VALUE:
				return "High";
			case LocalizationTag.PRODUCT_TYPE_1_PRIO_VALUE:
				return "Medium";
			case LocalizationTag.PRODUCT_TYPE_2_PRIO_VALUE:
				return "Low";
			case LocalizationTag.PRODUCT_TYPE_0_NAME:
				return "Smartphone";
			case LocalizationTag.PRODUCT_TYPE_1_NAME:
				return "Washing machine";
			case LocalizationTag.PRODUCT_TYPE_2_NAME:
				return "Plugs";
			case LocalizationTag.PRODUCT_TYPE_GENERAL:
				return "General";
			// CONTRACT_ texts are short status lines. The PHONE_CALL_CONTRACT_ group further down
			// has its own OVERLAP, DISCONNECT and ACCEPTED wording, so the two groups have to be
			// kept in step by hand.
			case LocalizationTag.CONTRACT_NOPRICE:
				return "The price is not filled in yet!";
			case LocalizationTag.CONTRACT_INVALID:
				return "The contract is not fully completed!";
			case LocalizationTag.CONTRACT_ACCEPTED:
				return "Contract accepted!";
			case LocalizationTag.CONTRACT_OVERLAP:
				return "Contract canceled: Conflicting contracts.";
			case LocalizationTag.CONTRACT_DISCONNECT:
				return "Contract canceled: No connection with existing contract.";
			// PHONE_ texts cover the inbox, the call menu choices and the call outcomes.
			case LocalizationTag.PHONE_INBOX_EMPTY:
				return "Inbox is empty";
			case LocalizationTag.PHONE_INBOX_TITLE:
				return "Inbox";
			case LocalizationTag.PHONE_MESSAGE_TITLE:
				return "Message";
			case LocalizationTag.PHONE_CALL_FOR_PAUSE:
				return "Pause contract";
			case LocalizationTag.PHONE_CALL_FOR_ADJUST:
				return "Adjust contract";
			case LocalizationTag.PHONE_CALL_FOR_STOP:
				return "Stop contract";
			case LocalizationTag.PHONE_CALL_FOR_INFORMATION:
				return "Request transport information";
			case LocalizationTag.PHONE_CALL_HANG_UP:
				return "hang up";
			case LocalizationTag.PHONE_CALL_CONNECTING:
				return "connect";
			case LocalizationTag.PHONE_CALL_CALLING:
				return "call";
			// DISCONNECTED and USER_DISCONNECTED return the same word, so the display cannot tell
			// the two cases apart.
			case LocalizationTag.PHONE_CALL_DISCONNECTED:
				return "disconnected";
			case LocalizationTag.PHONE_CALL_USER_DISCONNECTED:
				return "disconnected";
			case LocalizationTag.PHONE_CALL_CONTRACT_PAUSED:
				return "Contract paused";
			case LocalizationTag.PHONE_CALL_CONTRACT_CANCEL:
				return "Contract stopped";
			case LocalizationTag.PHONE_CALL_CONTRACT_ADJUST:
				return "Adjust contract";
			case LocalizationTag.PHONE_CALL_CONTRACT_ACCEPTED:
				return "Contract signed!";
			case LocalizationTag.PHONE_CALL_CONTRACT_OVERLAP:
				return "Failed: route overlapping another route";
			case LocalizationTag.PHONE_CALL_CONTRACT_DISCONNECT:
				return "Failed: no connection with existing contract";
			case LocalizationTag.PHONE_CALL_CONTRACT_INFORMATION_NONE:
				return "Everything is okay";
			case LocalizationTag.PHONE_CALL_CONTRACT_INFORMATION_SENT:
				return "There's a message in your inbox";
			// PROVDER is spelled this way in the enum itself and must be written exactly like this
			// wherever the tag is used.
			case LocalizationTag.PHONE_CALL_PROVDER_INFORMATION_PRICES:
				return "The prices of this LSP are now known";
			case LocalizationTag.PHONE_CALL_PROVDER_INFORMATION_EMISSIONS:
				return "The emission values of this LSP are now known";
			case LocalizationTag.PHONE_CALL_FOR_UNPAUSE:
				return "Resume contract";
			case LocalizationTag.PHONE_CALL_CONTRACT_UNPAUSED:
				return "Contract resumed";
			case LocalizationTag.PHONE_CALL_BLOCK_BY_TUTORIAL:
				return "Action unavailable during tutorial";
			// PROVIDER_ tags are fragments to be joined with amounts and node names.
			// PROVIDER_PRICE_PRETEXT and PROVIDER_ROUTE_FROM both return "from" but are separate
			// cases.
			case LocalizationTag.PROVIDER_PRICE_PRETEXT:
				return "from";
			case LocalizationTag.PROVIDER_PRICE_POSTTEXT:
				return "per TEU";
			case LocalizationTag.PROVIDER_ROUTE_VIA:
				return "through";
			case LocalizationTag.PROVIDER_ROUTE_TO:
				return "to";
			case LocalizationTag.PROVIDER_ROUTE_FROM:
				return "from";
			case LocalizationTag.PROVIDER_ROUTE_DIRECT:
				return "direct";
			// NODE_PORT to NODE_DESTI and NODE_0 to NODE_3 give identical names in the same order:
			// 0 is Port, 1 North, 2 South and 3 Desti. Renaming a node means editing both cases.
			case LocalizationTag.NODE_PORT:
				return "Port";
			case LocalizationTag.NODE_NORTH:
				return "North";
			case LocalizationTag.NODE_SOUTH:
				return "South";
			case LocalizationTag.NODE_DESTI:
				return "Desti";
			case LocalizationTag.NODE_0:
				return "Port";
			case LocalizationTag.NODE_1:
				return "North";
			case LocalizationTag.NODE_2:
				return "South";
			case LocalizationTag.NODE_3:
				return "Desti";
			// Indices 0 to 2 are truck, train and barge. MODALITY_MULTI is a separate tag, not
			// index 3.
			case LocalizationTag.MODALITY_0:
				return "Truck";
			case LocalizationTag.MODALITY_1:
				return "Train";
			case LocalizationTag.MODALITY_2:
				return "Barge";
			case LocalizationTag.MODALITY_MULTI:
				return "Multimodal";
			// These three texts describe whether a contract service is included, available or not
			// available.
			case LocalizationTag.OPTION_AVAILABILITY_INCLUDED:
				return "Included!";
			case LocalizationTag.OPTION_AVAILABILITY_AVAILABLE:
				return "Available";
			case LocalizationTag.OPTION_AVAILABILITY_UNAVAILABLE:
				return "Not available...";
			// BUTTON_ tags are captions only. Which action each button performs is decided by the
			// callers, not here.
			case LocalizationTag.BUTTON_LSP_PICK:
				return "Choose LSP";
			case LocalizationTag.BUTTON_CLOSE:
				return "Close";
			case LocalizationTag.BUTTON_BACK:
				return "Back";
			case LocalizationTag.BUTTON_CALL_LSP:
				return "Call LSP";
			case LocalizationTag.BUTTON_SIGN_CONTRACT:
				return "Sign";
			case LocalizationTag.BUTTON_POPUP_ACCEPT:
				return "OK";
			case LocalizationTag.BUTTON_POPUP_CANCEL:
				return "Never mind";
			case LocalizationTag.BUTTON_POPUP_NEXT:
				return "Next";
			case LocalizationTag.BUTTON_NEXT_LEVEL:
				return "Next scenario";
			case LocalizationTag.BUTTON_EXIT_GAME:
				return "Exit game";
			case LocalizationTag.BUTTON_EXIT_SCENARIO:
				return "Exit scenario";
			case LocalizationTag.BUTTON_EXIT_TO_SCENARIO_PICKER:
				return "Back to scenario picker";
			case LocalizationTag.BUTTON_CREDITS:
				return "Credits";
			case LocalizationTag.BUTTON_LICENCE:
				return "Licence";
			// REPORT_TITLE ends with ": ", so whatever is appended straight after it is already
			// separated from the title.
			case LocalizationTag.REPORT_TITLE:
				return "Final report: ";
			case LocalizationTag.REPORT_END_TITLE:
				return "End";
			case LocalizationTag.REPORT_OPEN_BUTTON:
				return "open final report";
			case LocalizationTag.REPORT_CONFIRM_NEXT:
				return "Am I sure that I want to go to the next level?";
			case LocalizationTag.REPORT_SHEET_OVERALL:
				return "Overall performance";
			case LocalizationTag.REPORT_SHEET_LSPS:
				return "LSPs";
			case LocalizationTag.REPORT_SHEET_CONTRACTS:
				return "Contracts";
			case LocalizationTag.REPORT_COLUMN_TOTAL:
				return "Total";
			case LocalizationTag.REPORT_COLUMN_INDICATOR:
				return "Indicator";
			case LocalizationTag.REPORT_COLUMN_LSPS:
				return "LSP";
			case LocalizationTag.REPORT_COLUMN_CONTRACT_OPTION:
				return "Option";
			// The indicator captions carry no values. Values come from GetValue, e.g. PERCENT
			// gives "{value}%" and EMISSIONS_PER_TEU gives "{value} kg/TEU".
			case LocalizationTag.REPORT_INDICATOR_ON_TIME:
				return "% on time";
			case LocalizationTag.REPORT_INDICATOR_COSTS:
				return "Costs";
			case LocalizationTag.REPORT_INDICATOR_COSTS_PER_TEU:
				return "Costs / TEU";
			case LocalizationTag.REPORT_INDICATOR_EMISSIONS:
				return "CO2 emission";
			case LocalizationTag.REPORT_INDICATOR_EMISSIONS_PER_TEU:
				return "CO2 emission / TEU";
			case LocalizationTag.REPORT_INDICATOR_DESK_TIME:
				return "Desk time";
			case LocalizationTag.REPORT_SERVICE_LAST_MILE:
				return "Last mile";
			case LocalizationTag.REPORT_SERVICE_INSURANCE:
				return "Insurance 'money-back guarantee'";
			case LocalizationTag.REPORT_SERVICE_INSURANCE_TRIGGERED:
				return "Insurance 'money-back guarantee' activated";
			case LocalizationTag.REPORT_SERVICE_TRUCKING:
				return "Trucking in case of hindrance";
			// "{cost}" stays in the returned text for the caller to replace. Putting
			// GetValue(LocalizationUnit.COST, 120) in its place would give "Upon use of service: €
			// 120".
			case LocalizationTag.REPORT_SERVICE_TRUCKING_COST:
				return "Upon use of service: {cost}";
			case LocalizationTag.REPORT_SERVICE_TRUCKING_TRIGGERED:
				return "Trucking in case of hindrance activated";
			case LocalizationTag.REPORT_SERVICE_TRACK_TRACE:
				return "Track & Trace";
			// CEO_ABBREVIATION and CEO_NAME both return "CEO".
			case LocalizationTag.CEO_ABBREVIATION:
				return "CEO";
			case LocalizationTag.CEO_NAME:
				return "CEO";
			// Each confirmation popup is a set of three tags, the message plus an accept caption
			// and a cancel caption, and each set is worded on its own.
			case LocalizationTag.SCENARIO_PICKER_BYPASS_FLOW_CONFIRM_MESSAGE:
				return "Am I sure I want to bypass the flow of the game? The flow is designed for an optimal Master Shipper experience.";
			case LocalizationTag.SCENARIO_PICKER_BYPASS_FLOW_CONFIRM_ACCEPT:
				return "yes, I am certain";
			case LocalizationTag.SCENARIO_PICKER_BYPASS_FLOW_CONFIRM_CANCEL:
				return "never mind";
			case LocalizationTag.SCENARIO_PICKER_PICK:
				return "Choose scenario";
			case LocalizationTag.SCENARIO_PICKER_BACK_TO_PICKER_CONFIRM_MESSAGE:
				return "Am I sure I want to exit this scenario and return to the main menu? All progress will be lost.";
			case LocalizationTag.SCENARIO_PICKER_BACK_TO_PICKER_CONFIRM_ACCEPT:
				return "Yes, exit scenario";
			case LocalizationTag.SCENARIO_PICKER_BACK_TO_PICKER_CONFIRM_CANCEL:
				return "Continue playing";
			case LocalizationTag.SCENARIO_PICKER_BACK_TO_PICKER:
				return "Exit scenario";
			case LocalizationTag.SCENARIO_PICKER_NO_ACCESS_POPUP_MESSAGE:
				return "Woops, my Master Shipper licence is invalid.";
			case LocalizationTag.SCENARIO_PICKER_NO_ACCESS_POPUP_MAIN_MENU:
				return "Back to main menu";
			case LocalizationTag.SCENARIO_PICKER_NO_ACCESS_POPUP_CANCEL:
				return "Close";
			// TOOLTIP_ texts are fixed first-person hover text and contain no placeholders.
			case LocalizationTag.TOOLTIP_EXTRA_WINDOW:
				return "A window to our warehouse. I always loved the smell of boxes! My cats as well.";
			case LocalizationTag.TOOLTIP_EXTRA_POWER_PLUG:
				return "The plug seems to be glued to the wall";
			case LocalizationTag.TOOLTIP_EXTRA_PLANT:
				return "If you watch closely, you can see the plant moving. I think it's alive!";
			case LocalizationTag.TOOLTIP_EXTRA_CRAYONS:
				return "Who left these chalks here? It's a digital smartboard";
			case LocalizationTag.TOOLTIP_EXTRA_BEAMER:
				return "That's a nice beamer. It's a bit of a waste of energy if you ask me";
			case LocalizationTag.TOOLTIP_EXTRA_FAMILY_FRAME:
				return "I miss them";
			case LocalizationTag.TOOLTIP_TIMING_TIME:
				return "This dial shows the time of day";
			case LocalizationTag.TOOLTIP_TIMING_DAY:
				return "The light that is turned on shows what day it is";
			case LocalizationTag.TOOLTIP_TIMING_WEEK:
				return "The light that is turned on shows what week it is";
			case LocalizationTag.TOOLTIP_TIMING_QUARTER:
				return "The title of the current quarter according to my CEO";
			case LocalizationTag.TOOLTIP_DESK_ORDER_LETTER:
				return "An order has arrived. I should open it";
			case LocalizationTag.TOOLTIP_DESK_CARDBOX:
				return "The cards of all available LSPs for this quarter are in this box";
			case LocalizationTag.TOOLTIP_DESK_LAPTOP:
				return "I can view the Track & Trace status of orders here";
			case LocalizationTag.TOOLTIP_DESK_PHONE:
				return "A new message has arrived whenever this company phone blinks";
			case LocalizationTag.TOOLTIP_DESK_NEWSPAPER:
				return "I should keep an eye on the news";
			case LocalizationTag.TOOLTIP_DESK_LAMP_SWITCH:
				return "Hmmm, the switch seems to be stuck";
			case LocalizationTag.TOOLTIP_KPI_COST:
				return "This is the accumulative cost for this quarter's transport";
			case LocalizationTag.TOOLTIP_KPI_CO2:
				return "This is the accumulative amount of co2 emissions for this quarter's transport";
			case LocalizationTag.TOOLTIP_KPI_WORKLOAD:
				return "This is the amount of real-world time I spent managing orders. Hmmm";
			// The LOW, MEDIUM and HIGH reliability tooltips name plugs, washing machines and
			// smartphones, which matches the product index order given above.
			case LocalizationTag.TOOLTIP_KPI_RELIABILITY_LOW:
				return "This bar indicates how reliably I have managed to deliver our plugs on time";
			case LocalizationTag.TOOLTIP_KPI_RELIABILITY_MEDIUM:
				return "This bar indicates how reliably I have managed to deliver our washing machines on time";
			case LocalizationTag.TOOLTIP_KPI_RELIABILITY_HIGH:
				return "This bar indicates how reliably I have managed to deliver our smartphones on time";
			case LocalizationTag.TOOLTIP_ORDER_TEU:
				return "When this order is active, this amount of TEU should be shipped per week";
			case LocalizationTag.TOOLTIP_ORDER_PRODUCT:
				return "The product type I need to ship for this order";
			// This tag, TOOLTIP_CONTRACT_DELIVERY_INACTIVE and TOOLTIP_BANNERTT_None return empty
			// strings rather than null, so GetText passes them on as empty text and not as
			// "#ERROR".
			case LocalizationTag.TOOLTIP_ORDER_WEEKLY_AVAILABLE:
				return "";
			case LocalizationTag.TOOLTIP_ORDER_WEEKLY_DEADLINE:
				return "At this day the shipment should be delivered";
			case LocalizationTag.TOOLTIP_ORDER_WEEKLY_ACTIVE:
				return "This area indicates when a shipment is available for pickup and its delivery deadline";
			case LocalizationTag.TOOLTIP_ORDER_WEEKLY_INACTIVE:
				return "A shipment delivery outside the ordered range would mean it is too late.";
			case LocalizationTag.TOOLTIP_ORDER_TERM_ACTIVE:
				return "This area indicates which weeks this order is active. I'm looking at an active week";
			case LocalizationTag.TOOLTIP_ORDER_TERM_INACTIVE:
				return "This area indicates which weeks this order is active. I'm looking at an inactive week";
			case LocalizationTag.TOOLTIP_CONTRACT_MODALITY:
				return "This LSP will use the indicated modality to ship my goods";
			case LocalizationTag.TOOLTIP_CONTRACT_ROUTE:
				return "Here, I can see what route is used by this LSP";
			case LocalizationTag.TOOLTIP_CONTRACT_DELIVERY_ACTIVE:
				return "The LSP plans to ship my goods during this period";
			case LocalizationTag.TOOLTIP_CONTRACT_DELIVERY_INACTIVE:
				return "";
			case LocalizationTag.TOOLTIP_CONTRACT_TT_SERVICE:
				return "If Track & Trace is enabled, I will get detailed insights in the delivery of shipments";
			case LocalizationTag.TOOLTIP_CONTRACT_TRUCKING_HINDRANCE_SERVICE:
				return "If enabled, this LSP will use trucking in case of hindrances. Shipments will always be on time!";
			case LocalizationTag.TOOLTIP_CONTRACT_MONEY_BACK_SERVICE:
				return "If enabled, this LSP will refund the cost of a shipment when it was delayed";
			case LocalizationTag.TOOLTIP_CONTRACT_LOGO:
				return "This LSPs logo. Pretty!";
			case LocalizationTag.TOOLTIP_CONTRACT_NAME:
				return "This LSPs name. Nice.";
			case LocalizationTag.TOOLTIP_CONTRACT_CALL:
				return "Shall I call this LSP regarding this contract?";
			case LocalizationTag.TOOLTIP_ORDERBANNER_DELIVERY_STATUS_ONGOING:
				return "Shipment is en route";
			case LocalizationTag.TOOLTIP_ORDERBANNER_DELIVERY_STATUS_INACTIVE:
				return "No shipment";
			case LocalizationTag.TOOLTIP_ORDERBANNER_DELIVERY_STATUS_TOO_LATE:
				return "Shipment has arrived too late";
			case LocalizationTag.TOOLTIP_ORDERBANNER_DELIVERY_STATUS_ON_TIME:
				return "Shipment was on time!";
			case LocalizationTag.TOOLTIP_SETTING_MUSIC:
				return "Play music?";
			case LocalizationTag.TOOLTIP_SETTING_SFX:
				return "Play sound effects?";
			case LocalizationTag.TOOLTIP_SETTING_QUALITY:
				return "Use high quality video settings?";
			// Each BANNERTT_ name after Fail and None lists the stops of a shipment in order. Each
			// extra suffix adds the next pickup or delivery, so
			// PickupPort_DeliverNorth_PickupNorth_DeliverDesti covers the whole Port to North to
			// Desti leg.
			case LocalizationTag.TOOLTIP_BANNERTT_Fail:
				return "Failed to determine Track & Trace status";
			case LocalizationTag.TOOLTIP_BANNERTT_None:
				return "";
			case LocalizationTag.TOOLTIP_BANNERTT_EnRoute_noTT:
				return "Shipment is en route, location unknown";
			case LocalizationTag.TOOLTIP_BANNERTT_EnRoute_TT:
				return "Shipment is en route with Track & Trace";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort:
				return "Shipment was picked up at Port";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort_DeliverDesti:
				return "Shipment was directly delivered at Desti from Port";
			case LocalizationTag.TOOLTIP_BANNERTT_DeliverDesti:
				return "Shipment was delivered at Desti";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort_DeliverNorth:
				return "Shipment arrived at North from Port";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort_DeliverNorth_PickupNorth:
				return "Shipment was picked up from North shortly after delivery from Port";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort_DeliverNorth_PickupNorth_DeliverDesti:
				return "Shipment was delivered at Desti from Port via North";
			case LocalizationTag.TOOLTIP_BANNERTT_DeliverNorth:
				return "Shipment was delivered at North";
			case LocalizationTag.TOOLTIP_BANNERTT_DeliverNorth_PickupNorth:
				return "Shipment was picked up from North shortly after delivery at North";
			case LocalizationTag.TOOLTIP_BANNERTT_DeliverNorth_PickupNorth_DeliverDesti:
				return "Shipment was delivered at Desti shortly after stop at North";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupNorth:
				return "Shipment was picked up from North";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupNorth_DeliverDesti:
				return "Shipment was delivered at Desti shortly after pickup from North";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort_DeliverSouth:
				return "Shipment was delivered at South from Port";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort_DeliverSouth_PickupSouth:
				return "Shipment was picked up from South shortly after delivery from Port";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupPort_DeliverSouth_PickupSouth_DeliverDesti:
				return "Shipment was delivered at Desti from Port via South";
			case LocalizationTag.TOOLTIP_BANNERTT_DeliverSouth:
				return "Shipment was delivered at South";
			case LocalizationTag.TOOLTIP_BANNERTT_DeliverSouth_PickupSouth:
				return "Shipment was picked up from South shortly after delivery at South";
			case LocalizationTag.TOOLTIP_BANNERTT_DeliverSouth_PickupSouth_DeliverDesti:
				return "Shipment was delivered at Desti shortly after stop at South";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupSouth:
				return "Shipment was picked up from South";
			case LocalizationTag.TOOLTIP_BANNERTT_PickupSouth_DeliverDesti:
				return "Shipment was delivered at Desti shortly after pickup from South";
			// TUTORIAL_ lines are numbered by step and then by line within the step, and each line
			// continues the one before, e.g. 1INTRO_1 to 1INTRO_5. A few lines end in a trailing
			// space, such as 4KPI_1 and 6LETTER_1.
			case LocalizationTag.TUTORIAL_1INTRO_1:
				return "I just got hired as a shipper. My dream job!";
			case LocalizationTag.TUTORIAL_1INTRO_2:
				return "However, my love will kill me if I lose this job.";
			case LocalizationTag.TUTORIAL_1INTRO_3:
				return "The kids would be so disappointed.";
			case LocalizationTag.TUTORIAL_1INTRO_4:
				return "The worst part is... I completely forgot my shipping training.";
			case LocalizationTag.TUTORIAL_1INTRO_5:
				return "OK! I should get it together and do a recap!";
			case LocalizationTag.TUTORIAL_2LAPTOP_1:
				return "My boss wants me to manage all shipping from our warehouse in Port to our Desti branch.";
			case LocalizationTag.TUTORIAL_2LAPTOP_2:
				return "Containers, or TEU, can be shipped to Desti directly, but also via North and South.";
			case LocalizationTag.TUTORIAL_3CARDBOX_1:
				return "By hiring the correct Logistic Service Providers (LSP) I can get the job done!";
			case LocalizationTag.TUTORIAL_3CARDBOX_2:
				// The count of two LSPs here is plain text. The same holds for the 5 TEU, the
				// Tuesday-to-Friday window and weeks 1 to 4 further down: none of these numbers is
				// read from data.
				return "Currently, I have 2 available. Let's have a look at what each has to offer...";
			case LocalizationTag.TUTORIAL_4KPI_1:
				return "It is up to me to decide which LSP is the correct one to hire. ";
			case LocalizationTag.TUTORIAL_4KPI_2:
				return "My choices affect several key performance indicators (KPI).";
			case LocalizationTag.TUTORIAL_4KPI_3:
				return "Perhaps I want to lower the shipping cost or CO2. ";
			case LocalizationTag.TUTORIAL_4KPI_4:
				return "Opening any tool will start the workload counter, which I may want to minimize.";
			case LocalizationTag.TUTORIAL_4KPI_5:
				return "These reliability bars show if shipments for each type arrive well on time.";
			case LocalizationTag.TUTORIAL_4KPI_6:
				return "Should I care as much for each product? Or should I prioritize?";
			case LocalizationTag.TUTORIAL_4KPI_7:
				return "I should define what KPIs I find important.";
			case LocalizationTag.TUTORIAL_5NEWSPAPER_1:
				return "I need to be on the lookout for incidents on route, and respond accordingly.";
			case LocalizationTag.TUTORIAL_5NEWSPAPER_2:
				return "By reading the newspaper I can get incident reports reliably.";
			case LocalizationTag.TUTORIAL_5NEWSPAPER_3:
				return "Apparently, there is one this week. I think I should read it.";
			case LocalizationTag.TUTORIAL_6NEWSPAPER_1:
				return "I've made a fold in the newspaper to indicate that I've read this week's news.";
			case LocalizationTag.TUTORIAL_6PHONE_1:
				return "Luckily, some LSPs will message me to indicate any problems with their delivery.";
			case LocalizationTag.TUTORIAL_6PHONE_2:
				return "However, some won't. In which case, I may want to contact them for status updates.";
			case LocalizationTag.TUTORIAL_6LETTER_1:
				return "Orders for new shipments arrive here by mail. ";
			case LocalizationTag.TUTORIAL_6LETTER_2:
				return "I should open the letter.";
			case LocalizationTag.TUTORIAL_7ORDERBANNER_1:
				return "I placed the new order on the wall.";
			case LocalizationTag.TUTORIAL_7ORDERBANNER_2:
				return "It shows that every week 5 TEU smartphones should be shipped.";
			case LocalizationTag.TUTORIAL_7ORDERBANNER_3:
				return "They are available for pickup at Port from tuesday and expected to be delivered by friday.";
			case LocalizationTag.TUTORIAL_7ORDERBANNER_4:
				return "The order is active from week 1 to 4.";
			case LocalizationTag.TUTORIAL_7TIME_1:
				return "Currently it is monday.";
			case LocalizationTag.TUTORIAL_7TIME_2:
				return "And it's not yet week 1.";
			case LocalizationTag.TUTORIAL_7TIME_3:
				return "During a startup week, I have a few days to inspect the available LSPs,";
			case LocalizationTag.TUTORIAL_7TIME_4:
				return "and to sign contracts for the arrived orders.";
			case LocalizationTag.TUTORIAL_7SIGN_1:
				return "I should sign a contract now.";
			case LocalizationTag.TUTORIAL_8SIGN_1:
				return "The first LSP seems good to me!";
			case LocalizationTag.TUTORIAL_8SIGN_WRONG:
				return "No, I think the other LSP is what I want right now.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_1:
				return "I placed the new contract on the wall.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_2:
				return "The chosen LSP for this contract is shown here.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_3:
				return "Here the cost and enabled services are indicated.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_4:
				return "This area shows the scheduled days of pickup and delivery by this LSP.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_5:
				return "I can call an LSP to change, pause, or stop a contract without cost.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_6:
				return "I can also request a status update about the latest shipment of this contract.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_7:
				return "This LSP drives trucks from Port to North.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_8:
				return "Oops! Wait...";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_9:
				return "It does not ship to Desti.";
			case LocalizationTag.TUTORIAL_9CONTRACTBANNER_10:
				return "I need another LSP that ships from North to Desti!";
			case LocalizationTag.TUTORIAL_10LASTMILE_1:
				return "Now I can wait for the first delivery.";
			case LocalizationTag.TUTORIAL_11LATE_1:
				return "Hey, the dull light at week 1 indicates the products arrived too late.";
			case LocalizationTag.TUTORIAL_11LATE_2:
				return "The indicators of the last delivery are still shown.";
			case LocalizationTag.TUTORIAL_11LATE_3:
				return "Apparently, the products arrived a day after the deadline.";
			case LocalizationTag.TUTORIAL_11LATE_4:
				return "I should call the LSP for a status update.";
			case LocalizationTag.TUTORIAL_12STATUSREQUEST_1:
				return "The LSP sent us a message with a status update!";
			case LocalizationTag.TUTORIAL_13CONTINUEPRACTISE_1:
				return "Great, I think I went through everything!";
			case LocalizationTag.TUTORIAL_13CONTINUEPRACTISE_2:
				return "I will practice a bit more, and then truly start my new job.";
			case LocalizationTag.TUTORIAL_13CONTINUEPRACTISE_3:
				return "Not just for me...";
			case LocalizationTag.TUTORIAL_14MASTERSHIPPER_1:
				return "I will become... ";
			case LocalizationTag.TUTORIAL_14MASTERSHIPPER_2:
				return "...the Master Shipper!";
			// The text starts with a newline and ends with a space. Appended to a message, it
			// begins on a new line and leaves a gap before any text that follows.
			case LocalizationTag.STATUSUPDATE_REPEAT_MESSAGE:
				return "\nThis is a repeat message. ";
            // LICENCE_ tags cover the licence card and request form: titles, button captions,
            // status messages, field labels and input placeholders.
            case LocalizationTag.LICENCE_TITLE:
				return "Licence card";
			case LocalizationTag.LICENCE_TITLE_APPLICATION:
				return "Licensing request form";
			case LocalizationTag.LICENCE_BUTTON_ACTIVATE:
				return "Activate";
			case LocalizationTag.LICENCE_BUTTON_REACTIVATE:
				return "Reactivate";
			case LocalizationTag.LICENCE_BUTTON_CONNECT:
				return "Reconnect";
			case LocalizationTag.LICENCE_BUTTON_DEACTIVATE:
				return "Deactivate";
			case LocalizationTag.LICENCE_BUTTON_PLAY:
				return "Continue";
			case LocalizationTag.LICENCE_MESSAGE_CONNECTING:
				return "I'm checking the licence online...";
			case LocalizationTag.LICENCE_MESSAGE_ACTIVATED:
				return "Great! I'm online, and my licence is validated!";
			case LocalizationTag.LICENCE_MESSAGE_DEACTIVATED:
				return "I have now deactivated the licence on this device.";
			case LocalizationTag.LICENCE_MESSAGE_CANT_CONNECT:
				return "Hmmm, I can't connect to the licence server.";
			case LocalizationTag.LICENCE_MESSAGE_INVALID_KEY:
				return "My licence key seems to be invalid.";
			case LocalizationTag.LICENCE_MESSAGE_EXPIRED:
				return "Uh oh. My licence key is expired.";
			case LocalizationTag.LICENCE_MESSAGE_TOO_MANY_ACTIVATIONS:
				return "Whoops. This licence has too many activations. I should probably deactivate another device.";
			case LocalizationTag.LICENCE_MESSAGE_CONNECTION_REQUIRED:
				return "I couldn't connect to the licence server. However, it is required because my remaining offline play time is empty.";
			case LocalizationTag.LICENCE_MESSAGE_DIFFERENT_DEVICE:
				return "Hmm. Seems like I have to reactivate this device, because it's hardware has changed.";
			case LocalizationTag.LICENCE_MESSAGE_TAMPERED_LICENCE:
				return "Hey. I think a powerful wizard has tried to alter my licence card. Harry is that you?";
			case LocalizationTag.LICENCE_MESSAGE_INVALID_TIME:
				return "Wow, so time travel IS possible!? I knew it.";
			// LONG, INFINITE and NONE below are word values for the remaining offline play time;
			// this tag is only the caption.
			case LocalizationTag.LICENCE_OFFLINE_TIME_REMAINING:
				return "Offline play time remaining";
			case LocalizationTag.LICENCE_LABEL_DEVICE_NAME:
				return "Device name";
			case LocalizationTag.LICENCE_LABEL_KEY:
				return "Licence key";
			case LocalizationTag.LICENCE_PLACEHOLDER_DEVICE_NAME:
				return "Enter name...";
			case LocalizationTag.LICENCE_PLACEHOLDER_KEY:
				return "Enter key...";
			case LocalizationTag.LICENCE_LICENSED_TO:
				return "Licensed to";
			case LocalizationTag.LICENCE_DEVICE_NAME:
				return "Device name";
			case LocalizationTag.LICENCE_VALID_UNTIL:
				return "Valid until";
			case LocalizationTag.LICENCE_STATUS:
				return "Licence status";
			case LocalizationTag.LICENCE_OFFLINE_LONG:
				return "More than enough";
			case LocalizationTag.LICENCE_OFFLINE_INFINITE:
				return "Forever";
			case LocalizationTag.LICENCE_OFFLINE_NONE:
				return "Not available";
		}
		// Reached only by a tag that has no case above, for example an enum value produced by
		// GetTextOffsetted that matches no listed tag. Both text getters turn this null into
		// "#ERROR".
		return null;
	}

	/// <summary>
	/// Format a value in seconds to a minutes:seconds string
	/// </summary>
	/// <param name="valueSeconds">Time value in seconds</param>
	/// <returns>The formatted time text</returns>
	public static string ToMinutesSeconds(int valueSeconds)
	{
		// Integer division and remainder split the count, so 125 gives 2 and 5 and prints "2:05".
		// "{1:00}" pads the seconds to two digits, but minutes are neither padded nor capped, so
		// 3725 gives "62:05". A negative input keeps the sign in both parts: -61 gives "-1:-01".
		// This method ignores localizationCheck.
		int minutes = (valueSeconds / 60);
		int seconds = (valueSeconds % 60);
		return string.Format("{0}:{1:00}", minutes, seconds);
	}

	/// <summary>
	/// Maps unit tag to unit format
	/// </summary>
	/// <param name="unit">The unit tag</param>
	/// <returns>The unit wrapped value</returns>
	static string mapUnit(LocalizationUnit unit)
	{
		// Each template holds exactly one "{value}" placeholder for GetValue to replace.
		// TIME_SECONDS and WORKLOAD share the same "{value} sec" template. A unit with no case
		// falls through to an empty template, so GetValue then returns an empty string.
		switch (unit)
		{
			case LocalizationUnit.NONE:
				return "{value}";
			case LocalizationUnit.TEU:
				return "{value} TEU";
			case LocalizationUnit.EMISSIONS:
				return "{value} kg";
			// The euro sign and a space come before the number, so 120 becomes "€ 120" and, per
			// TEU, "€ 120/TEU".
			case LocalizationUnit.COST:
				return "€ {value}";
			case LocalizationUnit.COST_PER_TEU:
				return "€ {value}/TEU";
			case LocalizationUnit.EMISSIONS_PER_TEU:
				return "{value} kg/TEU";
			case LocalizationUnit.TIME_SECONDS:
				return "{value} sec";
			case LocalizationUnit.WEEK:
				return "Week {value}";
			case LocalizationUnit.WEEK_SHORT:
				return "w{value}";
			case LocalizationUnit.PERCENT:
				return "{value}%";
			case LocalizationUnit.WORKLOAD:
				return "{value} sec";
			case LocalizationUnit.QUARTER:
				return "Q{value}";
			case LocalizationUnit.MINUTES:
				return "{value} minutes";
		}
		return "";
	}

	/// <summary>
	/// Formats a value in combination with a unit tag
	/// </summary>
	/// <param name="unit">The unit tag</param>
	/// <param name="value">The value that should be formatted</param>
	/// <returns>The formatted value</returns>
	public static string GetValue(LocalizationUnit unit, int value)
	{
		// mapUnit supplies the template, and the int is written with int.ToString(), which adds no
		// digit grouping. For example, GetValue(LocalizationUnit.TEU, 12500) returns "12500 TEU".
		string mappedUnit = mapUnit(unit);
		if (mappedUnit == null) return "#ERROR";
		// Get() is checked for null before the flag is read, so calls made while no instance
		// exists skip the "@" override and return the real text.
		if (Localization.Get() != null && Localization.Get().localizationCheck) return "@";

		return mappedUnit.Replace("{value}", value.ToString());
	}

	/// <summary>
	/// Formats a value in combination with a unit tag
	/// </summary>
	/// <param name="unit">The unit tag</param>
	/// <param name="value">The value that should be formatted</param>
	/// <param name="decimals">The number of decimals the formatted value should include</param>
	/// <returns>The formatted value</returns>
	public static string GetValue(LocalizationUnit unit, float value, int decimals = 2)
	{
		// The number of decimals, 2 by default, is handed to toNumberString. Rounding and number
		// style depend on that extension, which is not defined in this class.
		string mappedUnit = mapUnit(unit);
		if (mappedUnit == null) return "#ERROR";
		if (Localization.Get() != null && Localization.Get().localizationCheck) return "@";

		return mappedUnit.Replace("{value}", value.toNumberString(decimals));
	}

	/// <summary>
	/// Formats a value in combination with a unit tag
	/// </summary>
	/// <param name="unit">The unit tag</param>
	/// <param name="value">The value that should be formatted</param>
	/// <returns>The formatted value</returns>
	public static string GetValue(LocalizationUnit unit, string value)
	{
		string mappedUnit = mapUnit(unit);
		if (mappedUnit == null) return "#ERROR";
		// This check, like the matching ones in the other overloads, runs only after the template
		// is known, so the "@" override never hides an unknown unit behind "#ERROR".
		if (Localization.Get() != null && Localization.Get().localizationCheck) return "@";

		// The string is inserted as is. string.Replace treats a null new value as empty, so
		// GetValue(LocalizationUnit.TEU, null) returns " TEU".
		return mappedUnit.Replace("{value}", value);
	}

	/// <summary>
	/// Retrieves a preset by tag
	/// </summary>
	/// <param name="tag">The preset tag</param>
	/// <returns>The preset's value</returns>
	public static string GetText(LocalizationTag tag)
	{
		// MapTag returns null only for tags without a case. "#ERROR" therefore flags a missing
		// mapping, while a tag mapped to an empty string comes back empty.
		string tagValue = MapTag(tag);
		if (tagValue == null) return "#ERROR";
		if (Localization.Get() != null && Localization.Get().localizationCheck) return "@";

		return tagValue;
	}

	/// <summary>
	/// Retrieves a preset by an offsetted tag
	/// </summary>
	/// <param name="tag">The preset base tag</param>
	/// <param name="offset">The additional offset tag value</param>
	/// <returns>The preset's value</returns>
	public static string GetTextOffsetted(LocalizationTag tag, int offset)
	{
		// The tag's underlying integer value is shifted by offset, with no range check, and a
		// negative offset moves backwards. This relies on the enum's numbering: a value that lands
		// on no listed tag makes MapTag return null, and the method then returns "#ERROR".
		tag = (LocalizationTag)((int)tag + offset);
		string tagValue = MapTag(tag);
		if (tagValue == null) return "#ERROR";
		if (Localization.Get() != null && Localization.Get().localizationCheck) return "@";

		return tagValue;
	}

	/// <summary>
	/// These overrides are left empty because the class needs no setup or teardown: all text lives
	/// in the static switches, and localizationCheck is its only field.
	/// </summary>
	protected override void OnDestroying()
	{
	}

	/// <summary>
	/// Enabling changes nothing here, since localizationCheck is read fresh through Get() on every
	/// lookup.
	/// </summary>
	protected override void OnEnabling()
	{
	}

	/// <summary>
	/// No initialisation is needed, because none of the lookups depends on instance state other
	/// than localizationCheck.
	/// </summary>
	protected override void OnInitialize()
	{
	}
}
