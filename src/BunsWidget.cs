/*
 * Marks the buns counter; all counting comes from WidgetCount.
 */
using UnityEngine;

public class BunsWidget : WidgetCount
{

}
