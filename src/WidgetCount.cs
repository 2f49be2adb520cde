/*
 * Count payload; Widget matches it by runtime type and reads getCount.
 */
using System;
    
public class WidgetCount
{
    public Func<int> getCount;

    public bool animateCount;

    public string textOverride;

    public bool showInfiniteLives;
}
