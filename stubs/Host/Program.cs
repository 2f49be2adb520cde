// Stand-in for the Unity player (the engine's part, not rebuilt): starts the server stand-in, boots the game from the
// "Preload" scene, runs the frame loop, prints the log, and reads typed lines that stand in for the player's taps.
using System;
using System.Globalization;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    const string Help = "commands: click <object> | type <object> <text> | drag <object> <object> | hold <object> <seconds> | wait <seconds> | page <message> | pick <date or option> | choose <dropdown> <option index> | show [object] | quit";

    public static int Main(string[] args)
    {
        RunningServer server = null;
        if (string.IsNullOrEmpty(EngineSettings.ServerUrl))
        {
            server = GameServer.Start();
            EngineSettings.ServerUrl = server.Url;
            server.RecoveryCodeSent += (email, code) => Console.WriteLine($"[server] password recovery code for {email}: {code}");
            if (Facebook.Unity.FB.StandIn.Token != null) server.AddFacebookToken(Facebook.Unity.FB.StandIn.Token); // GAME_FB_TOKEN logs in
        }
        Console.WriteLine($"[host] server {EngineSettings.ServerUrl}, data {EngineSettings.PersistentDataPath}");

        HostTables.Apply();
        EngineLoop.Boot("Preload");
        EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "WorldMap", 30f);
        EngineLoop.RunSeconds(1f);
        Console.WriteLine("[host] scene " + SceneManager.GetActiveScene().name + ". " + Help);

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            try
            {
                if (!Run(parts)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("[host] " + e.Message);
            }
        }
        server?.Stop();
        return 0;
    }

    static bool Run(string[] parts)
    {
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                EngineLoop.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                if (parts.Length > 1) ShowObject(Find(string.Join(" ", parts.Skip(1))));
                else Show();
                break;
            case "page": // issue 14: the open web page sends a uniwebview:// message
                UniWebView.ReceiveMessage(parts[1]);
                EngineLoop.RunSeconds(0.5f);
                break;
            case "click": // issue 10: a name may hold spaces (a memory card's "row: 0, column:1")
                EngineInput.Tap(Find(string.Join(" ", parts.Skip(1))));
                EngineLoop.RunSeconds(1f);
                break;
            case "type":
                if (!EngineInput.Type(Find(parts[1]), parts.Length > 2 ? parts[2] : "")) Console.WriteLine("[host] no input field there");
                EngineLoop.RunSeconds(0.5f);
                break;
            case "drag":
                var to = parts[2].Split(' ')[0];
                EngineInput.Drag(Find(parts[1]), Find(to), 30);
                EngineLoop.RunSeconds(1f);
                break;
            case "pick": // issue 9: the open date or option picker answers
                var choice = string.Join(" ", parts.Skip(1));
                var picked = DateTime.TryParseExact(choice, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                    ? NativePicker.Instance.PickDate(date) : NativePicker.Instance.PickOption(choice);
                if (!picked) Console.WriteLine("[host] no picker open with that choice");
                EngineLoop.RunSeconds(0.5f);
                break;
            case "choose": // issue 14: the dropdown's option of that index
                if (!EngineInput.Choose(Find(parts[1]), int.Parse(parts[2]))) Console.WriteLine("[host] no dropdown there");
                EngineLoop.RunSeconds(0.5f);
                break;
            case "hold":
                var rest = parts[2].Split(' ');
                EngineInput.Hold(Find(parts[1]), float.Parse(rest[0], CultureInfo.InvariantCulture));
                EngineLoop.RunSeconds(0.5f);
                break;
            default:
                Console.WriteLine("[host] " + Help);
                break;
        }
        return true;
    }

    /// <summary>An active object by its name or by the end of its path (e.g. SettingsPopup/closeButton), one the player
    /// can reach: not under an open popup, which would take the tap.</summary>
    static GameObject Find(string name)
    {
        var found = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name == name || ("/" + Path(g)).EndsWith("/" + name)).ToList();
        if (found.Count == 0) throw new ArgumentException("no active object called " + name);
        var reachable = found.Where(g => EngineInput.PopupOver(g) == null).ToList();
        if (reachable.Count == 0)
            throw new ArgumentException($"tap blocked: {name} is under the open popup {EngineInput.PopupOver(found.Last()).name}");
        return reachable.Last();
    }

    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>An object and the active objects under it, each with its place in the world.</summary>
    static void ShowObject(GameObject root)
    {
        foreach (var t in root.GetComponentsInChildren<Transform>())
            Console.WriteLine(FormattableString.Invariant($"{Path(t.gameObject)} at ({t.position.x:0.##}, {t.position.y:0.##})"));
    }

    static void Show()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            Console.WriteLine($"scene {scene.name}{(scene == SceneManager.GetActiveScene() ? " (active)" : "")}: " +
                              string.Join(", ", scene.GetRootGameObjects().Select(g => g.name)));
        }
        Console.WriteLine("popups: " + string.Join(", ", MidaVel.PopupMediator.PopupMediator.Instance.ActivePopups.Select(p => p.name)));
        var interactive = Object.FindObjectsOfType<UnityEngine.UI.Selectable>().Select(s => s.gameObject)
            .Concat(Object.FindObjectsOfType<TMPro.TMP_InputField>().Select(s => s.gameObject))
            .Concat(Object.FindObjectsOfType<MonoBehaviour>().Where(m => m is IClickable || m is IDraggable || m is IHoldable || m is UnityEngine.EventSystems.EventTrigger).Select(m => m.gameObject))
            .Distinct().Select(Path).OrderBy(p => p);
        Console.WriteLine("buttons: " + string.Join(", ", interactive));
        foreach (var text in Object.FindObjectsOfType<TMPro.TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine($"text {Path(text.gameObject)}: {text.text}");
    }
}
