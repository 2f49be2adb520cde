/// <summary>
/// Declares nothing of its own and relies wholly on WidgetCount.
/// </summary>
public class LivesWidget : WidgetCount {

	
}
