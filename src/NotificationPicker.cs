/*
 * Marker field attribute with no data; its constructor does nothing.
 */
using UnityEngine;
public class NotificationPicker : PropertyAttribute
{
    public NotificationPicker()
    {

    }
}
