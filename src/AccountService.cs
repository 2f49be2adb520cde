/*
 * Resolves the backend player, the child currently being played, and a ranking of mini-games by
 * play count. The player is fetched from BackendAdapter on every read. The selected child is kept
 * only as a guid and looked up again in the player's childs on each Child read. That lookup falls
 * back to the first child, or to one cached default child when the player has none.
 */
using System;
using System.Linq;
using TMPro;
using MidaVel;
using MidaVel.GameTemplate;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;
using JalveRa.Interfaces;
using RalneLia.MiniGameBase;
using RalneLia.ChildEvents;

public static class AccountService
{
    /// <summary>
    /// Guid of the selected child; GetChildFromPlayer replaces it with the first child's guid when
    /// no child matches it.
    /// </summary>
    private static Guid playingChild;
    
    public static Player Player
    {
        get { return BackendAdapter.Instance.GetPlayer(); }
    }

    /// <summary>
    /// Created on first need and reused for as long as the player has no children.
    /// </summary>
    static Child defaultChild = null;
    
    /// <summary>
    /// Child should NOT be null anywhere in the app. Child will be set to default child if there is no
    /// child currently available. You should not try to set the child to default child.
    /// </summary>
    public static Child Child
    {
        get
        {
            var player = Player;
            if (player.childs.Any())
                return GetChildFromPlayer(player);
            else
                return CreateDefaultChild(player);
        }
        set
        {
            // Rejects an empty guid with an error log and leaves the selection unchanged. Only the
            // guid is kept, so the getter returns whatever child object the player holds for it.
            if (value.guid == default || value.guid == Guid.Empty)
            {
                Debug.LogError("child has empty guid. This is never allowed");
                return;
            }
            
            playingChild = value.guid;    
        }
    }

    static Child GetChildFromPlayer(Player player)
    {
        var result = player.childs.FirstOrDefault(c => c.guid == playingChild);
        if (result == null)
        {
            result = player.childs[0];
            playingChild = result.guid;
        }
        
        if (result.guid == default || result.guid == Guid.Empty)
        {
            Debug.LogError("child has empty guid. This is never allowed");
            return null;
        }

        return result;
    }

    static Child CreateDefaultChild(Player player)
    {
        if (defaultChild == null)
        {
            defaultChild = new Child();
            defaultChild.profileData.isDefaultCreated = true;
            // Dispatched only on the first creation, since later calls return the cached instance.
            Notifications.Instance.DispatchGameEvent(new CreateDefaultChildEvent { newDefaultChild = defaultChild});
        }

        return defaultChild;
    }

    public static class Statistics
    {
        public static MiniGameIdentity[] GetMiniGamesOrderedByPopuplarity()
        {
            var allMiniGames = MiniGameController.GetMiniGames();

            var allStats = AccountService.Player.childs.SelectMany(child => child.miniGamePlayCount, (child, gameData)=> gameData);

            // OrderBy is ascending, so the least-played games come first, and games with no
            // entries sum to 0. For example, child A with cake 3 and child B with cake 2 and tower
            // 1 give tower (1) before cake (5). Ties keep the order from GetMiniGames.
            var ranking = allMiniGames.OrderBy(minigame => allStats.Where(v => v.Key == minigame.SaveDataName ).Sum(v => v.Value));

            return ranking.ToArray();
        }
    }
}
