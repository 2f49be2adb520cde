using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace MidaVel.Utility.Google.Sheets
{
    /// <summary>
    /// Reads a shared Google sheet as rows of cells, through the sheet's CSV export.
    /// </summary>
    public static class GoogleSheets
    {
        /// <summary>
        /// The callback gets the rows of the sheet's first tab; no rows when the sheet can't be read.
        /// </summary>
        public static void GetSheet(string url, Action<string[][]> callback)
        {
            CoroutineRunner.Run(Download(ExportUrl(url), callback));
        }

        /// <summary>
        /// A sheet's link (.../spreadsheets/d/ID/edit?usp=sharing) becomes its CSV export
        /// (.../spreadsheets/d/ID/export?format=csv).
        /// </summary>
        private static string ExportUrl(string url)
        {
            int idStart = url.IndexOf("/d/", StringComparison.Ordinal) + 3;
            int idEnd = url.IndexOfAny(new[] { '/', '?', '#' }, idStart);
            return (idEnd < 0 ? url : url.Substring(0, idEnd)) + "/export?format=csv";
        }

        private static IEnumerator Download(string url, Action<string[][]> callback)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogWarning("Could not read sheet " + url + ": " + request.error);
                    callback(new string[0][]);
                    yield break;
                }

                callback(ParseCsv(request.downloadHandler.text));
            }
        }

        /// <summary>
        /// Cells are separated by commas and rows by line breaks; a quoted cell may hold both, and
        /// "" inside quotes is one quote.
        /// </summary>
        private static string[][] ParseCsv(string csv)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;

            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    rows.Add(row.ToArray());
                    row.Clear();
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }

            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row.ToArray());
            }

            return rows.ToArray();
        }
    }
}
