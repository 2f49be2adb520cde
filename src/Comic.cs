using UnityEngine;

/// <summary>
/// Wrapper holding an array of comics.
/// </summary>
public class Comics
{
    public Comic[] comics;
}

// Represents one comic
public class Comic
{
    public string[] pages;
}
