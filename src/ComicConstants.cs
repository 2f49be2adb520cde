/// <summary>
/// Holds the comic list's storage key and the spreadsheet address.
/// </summary>
public class ComicConstants
{
    public const string COMIC_SHEET_CACHE_KEY = "comics";
    public const string COMIC_SHEET_URL = "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/edit?usp=sharing";
}
