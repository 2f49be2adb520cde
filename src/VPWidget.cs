/// <summary>
/// Empty subclass; every member it has comes from WidgetCount.
/// </summary>
public class VPWidget : WidgetCount {
	
}
