/*
 * Serializable request kinds numbered explicitly: None is -1, RequestLife 0, SendLife 1,
 * RequestUnlock 10, SendUnlock 11.
 */
using MidaVel.Plugin.Backend;
using System;

[Serializable]
public enum AppRequestType
{
	None = -1,
	RequestLife,
	SendLife,
	RequestUnlock = 10,
	SendUnlock,
}
