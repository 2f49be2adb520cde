/*
 * Wraps a player getter: the constructor publishes the newest instance as Instance, and GetPlayer
 * casts the getter's result to T, throwing InvalidCastException on a mismatch.
 */
using System;
using JalveRa;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class PlayerProxy
{
    private Func<CommonPlayer> getPlayer;

    public PlayerProxy(Func<CommonPlayer> getPlayer)
    {
        Instance = this;
        this.getPlayer = getPlayer;
    }
    
    public static PlayerProxy Instance { get; private set; }

    public T GetPlayer<T>() where T : CommonPlayer
    {
        return (T)getPlayer();
    }
}
