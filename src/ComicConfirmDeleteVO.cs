/// <summary>
/// Value object holding a single comic URL string.
/// </summary>
public struct ComicConfirmDeleteVO
{
	public string comicUrl;
}
