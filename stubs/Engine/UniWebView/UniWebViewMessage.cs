// Stand-in for the UniWebView plug-in's message type: a uniwebview://path?key=value URL split into its scheme, path and arguments.
using System;
using System.Collections.Generic;

public struct UniWebViewMessage
{
    public string RawMessage { get; private set; }
    public string Scheme { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    public UniWebViewMessage(string rawMessage)
    {
        RawMessage = rawMessage;
        var at = rawMessage.IndexOf("://", StringComparison.Ordinal);
        Scheme = at < 0 ? "" : rawMessage.Substring(0, at);
        var rest = at < 0 ? rawMessage : rawMessage.Substring(at + 3);
        var query = rest.IndexOf('?');
        Path = Uri.UnescapeDataString(query < 0 ? rest : rest.Substring(0, query)).TrimEnd('/');
        Args = new Dictionary<string, string>();
        if (query < 0) return;
        foreach (var pair in rest.Substring(query + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            var eq = pair.IndexOf('=');
            var key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
            Args[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
        }
    }

    public override string ToString() => RawMessage;
}
