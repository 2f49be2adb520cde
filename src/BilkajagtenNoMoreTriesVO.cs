/*
 * Value object holding one Action, the callback to run on close.
 */
using System;

public struct BilkajagtenNoMoreTriesVO
{
    public Action onCloseCallback;
}
