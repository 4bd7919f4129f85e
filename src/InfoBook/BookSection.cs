using UnityEngine;

namespace InfoBook
{
    /// <summary>
    ///     Simple data-holder for serialization from the client window
    /// </summary>
    [System.Serializable]
    public class SectionInfo
    {
        public GUISkin Skin; // The skin of the section
        public Texture BookmarkIcon; // The icon for the GUI bookmark representing this section
        public BookSectionType SectionType; // This is simply used to deserialize into the right BookSection

        public enum BookSectionType
        {
            Skills,
            Emotes,
            Map,
            Quests,
            Friends,
            Herd,
            Help
        }
    }

    /// <summary>
    /// Represents a single section within the scope of a book
    /// </summary>
    public abstract class BookSection
    {
        public GUISkin Skin; // The skin of the section
        public Texture BookmarkIcon; // The icon for the GUI bookmark representing this section

        public virtual void Initialize() {}

        /// <summary>
        /// Only Friends and Quests have pages of their own; every other type falls back to a
        /// placeholder section.
        /// </summary>
        public static BookSection GetBookSection(SectionInfo.BookSectionType sectionType)
        {
            switch (sectionType)
            {
                case SectionInfo.BookSectionType.Friends:
                    return new Friends();
                case SectionInfo.BookSectionType.Quests:
                    return new Journal();
                default:
                    return new NullBookSection();
            }
        }

        /// <summary>
        /// Draw the the next page with this book
        /// </summary>
        /// <param name="pageArea">The size of this pages</param>
        /// <param name="pageNumber">The page number</param>
        /// <returns>If we've navigated next, therefore causing a switch to the next page</returns>
        public abstract bool DrawPage(Rect pageArea, int pageNumber);

        public virtual void NextPage() {}

    }
}
