/// <summary>
/// Adds no members; all its behaviour is inherited from WidgetCount.
/// </summary>
public class CoinWidget : WidgetCount {
	
}
