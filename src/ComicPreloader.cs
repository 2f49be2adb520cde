using System;
using System.Collections.Generic;
using MidaVel.Plugin.LitJson;
using MidaVel.Plugin.Backend;
using MidaVel.Utility.Google.Sheets;
using UnityEngine;

/// <summary>
/// Survives scene loads so the sheet download can finish; it destroys itself at once when a cache
/// exists.
/// </summary>
public class ComicPreloader : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

	void Start ()
    {
        if(PVStorage.HasKey(ComicConstants.COMIC_SHEET_CACHE_KEY))
        {
            Destroy(gameObject);
        }
        else
        {
            //Download sheet with comics to cache, for later use
            GoogleSheets.GetSheet(ComicConstants.COMIC_SHEET_URL, DownloadComicSheet);
        }
    }

    /// <summary>
    /// Same column parsing as the bookcase; nothing is cached when no comic columns are found, so
    /// the bookcase then fetches on open.
    /// </summary>
    private void DownloadComicSheet(string[][] sheet)
    {
        List<List<string>> comics = new List<List<string>>();

        if (sheet.Length > 2)
        {
            //Create as many columns in our list as we have in the comic sheet
            for (int i = 1; i < sheet[2].Length; i++)
            {
                comics.Add(new List<string>());
            }
            
            for (int y = 2; y < sheet.Length; y++)
            {
                for (int x = 1; x < sheet[y].Length; x++)
                {
                    if (comics[x - 1].Count <= 2)
                    {
                        //Only use URLs that end with in .jpg/.mp4. This is for formulas that will eventually be added in for future comics.
                        if (sheet[y][x].StartsWith("http") &&
                            (sheet[y][x].EndsWith(".mp4") || sheet[y][x].EndsWith(".jpg")))
                        {
                            comics[x - 1].Add(sheet[y][x]);
                        }
                    }
                }
            }
        }

        if (comics.Count > 0)
        {
            CacheComics(comics);
        }
    }

    private void CacheComics(List<List<string>> comics)
    {
        string comicsJson = JsonMapper.ToJson(comics);
        PVStorage.SetString(ComicConstants.COMIC_SHEET_CACHE_KEY, comicsJson);
    }
}
