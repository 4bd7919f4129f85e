/*
 * Flips the serialized book's open state each time Click is called.
 */
using UnityEngine;

public class BookButton : MonoBehaviour
{
    [SerializeField]
    private InfoBook.Book _book;

    public void Click()
    {
        _book.IsOpen = !_book.IsOpen;
    }
}
