/// <summary>
/// All counting behaviour comes from WidgetCount; this type only marks the Dradeto widget.
/// </summary>
public class DradetoWidget : WidgetCount {

}
