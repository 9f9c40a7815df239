/// <summary>
/// The steps in the order they are taken, so the next step is one higher.
/// </summary>
public enum TutorialStep
{
	Step01_Intro
	, Step02_Laptop
	, Step03_Cardbox
	, Step04_KPI
	, Step05_Newspaper
	, Step06_Mail
	, Step07_OrderBanner
	, Step08_Sign1st
	, Step09_ContractBanner
	, Step10_Signed2nd
	, Step11_DeliveryTooLate
	, Step12_StatusUpdateRequest
	, Step13_StartPractise
	, Step14_BecomeMasterShipper
}
