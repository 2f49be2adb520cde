/// <summary>
/// UI sorting layers from Default to DEBUG, spaced 100 apart.
/// </summary>
public enum UISortingLayer
{
	Default = 0,
	WidgetUnderPopup = 100,
	Popup = 200, 
	WidgetOverPopup = 300,
	Overlay = 400,
	Alert = 500,
	SuperImportant = 600,
	DEBUG = 700
}
