/*
 * Fills the bookcase shelves with comics listed in a spreadsheet. Init shows the cached list at
 * once when one exists, then, if the device is online, fetches the sheet, parses it into comics
 * and re-spawns and re-caches only if the list differs. With no cache it depends entirely on the
 * fetch, and offline it shows a no-internet popup. Spawning empties the shelves, fills four books
 * per shelf, adds shelves below the last one as needed, then resizes the parallax collider and
 * resets the scroll.
 */
using UnityEngine;
using System.Collections.Generic;
using MidaVel.Utility.Google.Sheets;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using MidaVel.Plugin.LitJson;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

public class ComicBookcase : MonoBehaviour
{
    /// <summary>
    /// The first four shelves are kept between spawns and only emptied; shelves beyond them are
    /// created at runtime and destroyed on the next spawn.
    /// </summary>
    private const int START_SHELVES_COUNT = 4;
    private const int BOOKS_PER_SHELF = 4;

    [Header("References")]
    [SerializeField]
    private GameObject shelfPrefab;
    [SerializeField]
    private GameObject bookPrefab;
    [SerializeField]
    private ParallaxController parallaxController;
    [SerializeField]
    private ParallaxLayer scrollLayer;
    [SerializeField]
    private List<ComicShelf> shelves;

    private string comicUrl;

    public void Init(string comicUrl)
    {
        this.comicUrl = comicUrl;

        if (PVStorage.HasKey(ComicConstants.COMIC_SHEET_CACHE_KEY))
        {
            var localComics = LoadComicsFromCache();
            SpawnComics(localComics);
            
            // Only LAN or carrier data counts as online; when offline the cached books stay on
            // screen alongside the popup.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                GoogleSheets.GetSheet(comicUrl, (string[][] s) =>
                {
                    UpdateSheet(s, localComics);
                });                
            }
            else
            {
                PopupMediator.OpenPopup("ComicNoInternetPopup", null);
            }
        }
        else
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                Debug.LogError("Comics sheet should already be downloaded, but it wasn't. Trying to download now!");
                GoogleSheets.GetSheet(comicUrl, (string[][] s) =>
                {
                    UpdateSheet(s, null);
                });
            }
            else
            {
                PopupMediator.OpenPopup("ComicNoInternetPopup", null);
            }
        }
    }

    /// <summary>
    /// With no local list, a failed parse leaves the bookcase empty; with a local list, the shelves
    /// are rebuilt only when the online list differs.
    /// </summary>
    private void UpdateSheet(string[][] onlineSheet, List<List<string>> localComics)
    {
        List<List<string>> onlineComics = null;
        GetComicsFromSheet(onlineSheet, out onlineComics);
        
        List<List<string>> comics = onlineComics;
        
        if (localComics == null)
        {
            if (comics == null)
            {
                Debug.LogError("Couldn't load comics as we couldn't convert the sheet to a list of comics!");
                return;
            }
            
            SpawnComics(comics);
            
            CacheComics(comics);
        }
        else
        {
            if (comics != null)
            {
                bool sheetDataIsDifferent = DiffComics(comics, localComics);
                
                if (sheetDataIsDifferent)
                {
                    SpawnComics(comics);
                    
                    CacheComics(comics);
                }
            }
            else
            {
                Debug.LogWarning("Couldn't get online comics, and our cache is empty :(");
            }
        }
    }

    /// <summary>
    /// Compares the comic count, then the flattened URL sequences in order with ordinal string
    /// equality; any difference in length or content returns true.
    /// </summary>
    private bool DiffComics(List<List<string>> onlineComics, List<List<string>> localComics)
    {
        if(onlineComics.Count != localComics.Count)
        {
            return true;
        }
        
        var onlineComicsArray = onlineComics.SelectMany(x => x).ToArray();
        var localComicsArray = localComics.SelectMany(x => x).ToArray();
        
        if(localComicsArray.Length != onlineComicsArray.Length)
        {
            return true;
        }
        
        for(int i = 0; i < localComicsArray.Length; i++)
        {
            if(localComicsArray[i] != onlineComicsArray[i])
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Rows 0 and 1 and column 0 are skipped; each remaining column with at least two matching URLs
    /// becomes one comic. Row 2 sets the starting column count, and a longer later row adds columns.
    /// Up to three matching URLs are kept per comic.
    /// </summary>
    private bool GetComicsFromSheet(string[][] sheet, out List<List<string>> outComics)
    {
        List<List<string>> comics = new List<List<string>>();

        outComics = null;

        // A sheet with two or fewer rows yields no comics, so the method returns false with a null
        // output.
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
                    // Since x grows by one per step, a row longer than row 2 adds exactly the
                    // missing lists one at a time.
                    if (comics.Count < x)
                    {
                        comics.Add(new List<string>());
                    }

                    // Stops adding once a comic holds three URLs; further matching cells in that
                    // column are skipped.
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

        // At least two URLs are needed because SpawnComics reads the last two entries of each
        // comic.
        comics.RemoveAll(c => c.Count < 2);

        if (comics.Count > 0)
        {
            outComics = comics;
            return true;
        }

        return false;
    }

    private void CacheComics(List<List<string>> comics)
    {
        // Stored as JSON of nested string lists, the same shape LoadComicsFromCache reads back.
        string comicsJson = JsonMapper.ToJson(comics);
        PVStorage.SetString(ComicConstants.COMIC_SHEET_CACHE_KEY, comicsJson);
    }

    private List<List<string>> LoadComicsFromCache()
    {
        string comicsJson = PVStorage.GetString(ComicConstants.COMIC_SHEET_CACHE_KEY, null);
        if(comicsJson == null)
        {
            // A missing string gives an empty list, which SpawnComics turns into an empty
            // bookcase.
            return new List<List<string>>();
        }
        return JsonMapper.ToObject<List<List<string>>>(comicsJson);
    }

    private void DestroyComics()
    {
        if (shelves.Count > START_SHELVES_COUNT)
        {
            // Removing from the end keeps the remaining indices valid while the list shrinks.
            for (int i = shelves.Count - 1; i >= START_SHELVES_COUNT; i--)
            {
                Destroy(shelves[i].gameObject);
                shelves.RemoveAt(i);
            }
        }

        for (int i = 0; i < shelves.Count; i++)
        {
            shelves[i].RemoveBooks();
        }
    }
        
    private void SpawnComics(List<List<string>> comics)
    {
        DestroyComics();
        
        for (int i = 0; i < comics.Count; i += BOOKS_PER_SHELF)
        {
            // E.g. comic j = 5 lies in the block starting at i = 4, so it goes on shelf 1, slot 1,
            // labelled book number 6.
            int shelfIndex = i / BOOKS_PER_SHELF;

            for (int j = i; j < Mathf.Min(i + BOOKS_PER_SHELF, comics.Count); j++)
            {
                if (shelves.Count <= shelfIndex)
                {
                    shelves.Add(SpawnShelf());
                }

                // The second-to-last URL is passed as the video and the last as the cover image.
                shelves[shelfIndex].SpawnBook(comics[j][comics[j].Count - 2], comics[j][comics[j].Count - 1], j - i, bookPrefab, j + 1);
            }
        }

        UpdateParallaxCollider();

        // The collider is resized first because its new size becomes the scroll area; the scroll
        // is then reset to x 0.5, y 0.
        scrollLayer.UpdateScrollAreaSize(parallaxController.boxCollider.size);
        scrollLayer.UpdateLayerAndKeepVisualScroll(true, true);

        parallaxController.SetScroll(new Vector2(.5f, 0));
    }

    private ComicShelf SpawnShelf()
    {
        // Needs at least two existing shelves: their spacing is reused to place the new shelf one
        // step below the lowest, under the scroll layer.
        float shelfDistance = shelves[0].transform.position.y - shelves[1].transform.position.y;
        Vector3 lowestPos = shelves[shelves.Count - 1].transform.position;
        GameObject shelf = Instantiate(shelfPrefab, (lowestPos - Vector3.up * shelfDistance), Quaternion.identity, scrollLayer.transform);
        return shelf.GetComponent<ComicShelf>();
    }

    private void UpdateParallaxCollider()
    {
        BoxCollider boxCollider = parallaxController.GetComponent<BoxCollider>();

        // The bottom bound is the negative orthographic size plus 0.1 while the top stays put;
        // e.g. a top of 5 and size 5 give a height of 9.9 centred at 0.05.
        float bottomBoundPos = -Camera.main.orthographicSize + 0.1f; //Offset by 0.1f for fillrate
        float topBoundPos = boxCollider.bounds.max.y;

        float newMaxYSize = topBoundPos - bottomBoundPos;

        Debug.Log("Top pos: " + topBoundPos + ", bottom pos: " + bottomBoundPos + ", new y size: " + newMaxYSize);

        Vector3 newPos = new Vector3(parallaxController.transform.position.x, topBoundPos - (newMaxYSize * 0.5f), parallaxController.transform.position.z);
        
        boxCollider.size = new Vector3(boxCollider.size.x, newMaxYSize, boxCollider.size.z);
        parallaxController.transform.position = newPos;
    }
}
