/*
 * Marks the vouchers counter; all counting comes from WidgetCount.
 */
using UnityEngine;

public class VouchersWidget : WidgetCount {
   
}
