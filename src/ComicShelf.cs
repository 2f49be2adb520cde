/*
 * Places comic books in fixed slot transforms on one shelf and keeps them for removal. SpawnBook
 * instantiates the prefab at the slot given by index, parented to the shelf, and marks it read
 * when the child account's read list contains the video URL; RemoveBooks destroys them from the
 * end.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ComicShelf : MonoBehaviour
{
    [SerializeField]
    private Transform[] bookPositions = new Transform[4];
    
    private List<ComicBook> books = new List<ComicBook>();

    public int MaxBookCount { get { return bookPositions.Length; } }
    
    public void SpawnBook(string videoUrl, string imageUrl, int index, GameObject bookPrefab, int bookNumber)
    {
        string[] readComics = AccountService.Child.readComics;

        GameObject bookObj = Instantiate(bookPrefab, bookPositions[index].position, Quaternion.identity, transform);
        // Resets scale to one after parenting to the shelf transform.
        bookObj.transform.localScale = Vector3.one;

        ComicBook book = bookObj.GetComponent<ComicBook>();
        book.Init(videoUrl, imageUrl, bookNumber, readComics.Contains(videoUrl));

        books.Add(book);
    }

    public void RemoveBooks()
    {
        if (books.Count > 0)
        {
            for (int i = books.Count - 1; i >= 0; i--)
            {
                Destroy(books[i].gameObject);
                books.RemoveAt(i);
            }
        }
    }
}
