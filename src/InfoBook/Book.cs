/*
 * Draws the info book as a full-screen window: a background, a row of bookmark tabs, a front
 * border, and the chosen section's pages two at a time on the left and right halves. Sections are
 * built in Awake from serialized definitions. OpenTab and the bookmarks choose the current
 * section, and IsOpen shows the book while switching player input off and back on.
 */
using System;
using System.Linq;
using UnityEngine;

namespace InfoBook
{
    public class Book : GWindow
    {
        private const int BOTTOM_ICON_HEIGHT = 45;

        [SerializeField]
        private Texture iconBook;

        /// <summary>
        /// Gate for OnDraw; OpenTab sets it directly, while IsOpen also toggles input.
        /// </summary>
        private bool _bookEnabled;

        private GUIStyle _bookMark;
        private GUIStyle _nextPage;
        private GUIStyle _prevPage;
        private GUIStyle _bookBack;
        private GUIStyle _bookFront;

        public static Book Instance;

        [SerializeField]
        private SectionInfo[] _sections;

        /// <summary>
        /// Built in Awake, one per entry of _sections and in the same order.
        /// </summary>
        private BookSection[] _bookSections;
        private BookSection _currentSection;
        private Rect _bookRect;
        /// <summary>
        /// Page shown on the left half; the right half shows the page after it.
        /// </summary>
        private int _currentPage;

        private void Awake()
        {
            Instance = this;

            _bookMark = _skin.GetStyle("tabmark");
            _nextPage = _skin.GetStyle("nextpage");
            _prevPage = _skin.GetStyle("prevpage");
            _bookBack = _skin.GetStyle("bookback");
            _bookFront = _skin.GetStyle("bookfront");
            GetWindowID();

        _bookSections = new BookSection[_sections.Length];

            for (int i = 0; i < _sections.Length; i++)
            {
                var def = _sections[i];
                // Each section object comes from its type's factory, takes the definition's skin
                // and icon, and is then initialized.
                var section = BookSection.GetBookSection(def.SectionType);

                section.Skin = def.Skin;
                section.BookmarkIcon = def.BookmarkIcon;
                section.Initialize();

                _bookSections[i] = section;
            }

             // Null when no sections are defined, which leaves no tabs or pages drawn.
             _currentSection = _bookSections.FirstOrDefault();
        }

        /// <summary>
        /// The window fills the screen minus the skin's window margins and is drawn only while the
        /// book is enabled.
        /// </summary>
        protected override void OnDraw()
        {
            if (!_bookEnabled)
                return;

            _bookRect.y = _skin.window.margin.top;
            _bookRect.height = Screen.height - _skin.window.margin.vertical;
            _bookRect.width = Screen.width - _skin.window.margin.horizontal;
            _bookRect.x = _skin.window.margin.left;
            GUI.Window(WindowID, _bookRect, DrawBook, string.Empty);
        }

        /// <summary>
        /// Attempts to open a tab with the specified type
        /// </summary>
        /// <param name="t">Tab type to display</param>
        /// <returns>True if valid tab, and is now open, otherwise false</returns>
        public bool OpenTab(Type t)
        {
            // The book is enabled even if no section matches. Matching uses the exact runtime
            // type, so subclasses of t do not count.
            _bookEnabled = true;
            for (int i = 0; i < _bookSections.Length; i++)
            {
                if (_bookSections[i].GetType() == t)
                {
                    _currentSection = _bookSections[i];
                    return true;
                }
            }
            return false;
        }

        private void DrawBook(int id)
        {
            // Draw background
            float halfWidth = (_bookRect.width - _skin.window.padding.horizontal) / 2f;
            GUI.Label(new Rect(_bookBack.margin.left, _bookBack.margin.top, _bookRect.width - _bookBack.margin.horizontal, _bookRect.height-_bookBack.margin.vertical), string.Empty, _bookBack);

            // Draw tab bookmarks
            for (int i = 0; i < _bookSections.Length; i++)
            {
                Rect bookmarkRect;
                // Tabs 0 to 3 sit left of centre and tab 4 onward right of it. With a 40-wide tab
                // and 10 horizontal padding, tab 0 sits 200 left of halfWidth minus the right
                // margin, tab 3 sits 50 left, tab 4 starts at halfWidth plus the left margin, and
                // tab 5 sits 50 beyond.
                if (i > 3)
                    bookmarkRect = new Rect(halfWidth  + _bookMark.margin.left + (_bookMark.padding.horizontal + _bookMark.fixedWidth) * (i - 4),
                        _bookRect.yMax - _bookMark.padding.bottom - _bookMark.fixedHeight, _bookMark.fixedWidth, _bookMark.fixedHeight);
                else
                    bookmarkRect = new Rect(halfWidth - _bookMark.margin.right - (_bookMark.padding.horizontal + _bookMark.fixedWidth) * (4 - i),
                        _bookRect.yMax - _bookMark.padding.bottom - _bookMark.fixedHeight, _bookMark.fixedWidth, _bookMark.fixedHeight);

                // The selected tab is raised by the style's top padding.
                if (_currentSection == _bookSections[i])
                    bookmarkRect.y -= _bookMark.padding.top;

                if (GUI.Button(bookmarkRect, _bookSections[i].BookmarkIcon, GUIStyle.none))
                    _currentSection = _bookSections[i];
                }

            // Draw front border
            Rect bookFrontRect = new Rect(_bookFront.margin.left,_bookFront.margin.top,_bookRect.width - _bookFront.margin.horizontal, _bookRect.height-_bookFront.margin.vertical);
            GUI.Label(bookFrontRect, string.Empty, _bookFront);

            // Pages are laid out inside the front border's padding.
            Rect contentRect = new Rect(bookFrontRect.x + _bookFront.padding.left, bookFrontRect.y + _bookFront.padding.top,
                bookFrontRect.width - _bookFront.padding.horizontal, bookFrontRect.height - _bookFront.padding.vertical);

            // Call appropriate section
            foreach (var section in _bookSections)
            {
                if (section == _currentSection)
                {
                    bool isLeft = true;
                    int page = _currentPage;

                    while (true)
                    {
                        // Gap on each side of the spine, scaled from the front texture to the
                        // screen: a 1920-wide screen and a 960-wide texture give 1920/960 * 8 / 2
                        // = 8.
                        float overflow = (Screen.width / (float)_bookFront.normal.background.width) * 8f / 2;

                        var rect = ((isLeft)
                            ? new Rect(contentRect.x, contentRect.y, contentRect.width / 2f - overflow, contentRect.height)
                            : new Rect(contentRect.width / 2f + overflow, contentRect.y, contentRect.width/2f - overflow*2, contentRect.height));

                        // A section without its own skin draws with the book's skin.
                        GUI.skin = (section.Skin == null ? _skin : section.Skin);
                        // A true result means a further page exists. After the left page the loop
                        // draws it on the right; after the right page a Next button appears.
                        bool next = section.DrawPage(rect, page);

                        if (_currentPage > 1 && isLeft)
                            if (GUI.Button(new Rect(rect.x + _prevPage.margin.left, rect.yMax - _prevPage.margin.bottom - _prevPage.fixedHeight, _prevPage.fixedWidth, _prevPage.fixedHeight), "Previous", _prevPage))
                            {
                            }

                        if (next && !isLeft)
                        {
                            // Next moves the left page to the right page's successor, so with
                            // _currentPage 0 the pair 0 and 1 becomes 2 and 3.
                            if (GUI.Button(new Rect(rect.xMax - _nextPage.margin.right - _nextPage.fixedWidth, rect.yMax - _nextPage.margin.bottom - _nextPage.fixedHeight, _nextPage.fixedWidth, _nextPage.fixedHeight), "Next", _nextPage))
                                _currentPage = page + 1;
                            break;
                        }
                        else if (next)
                        {
                            // Advancing after a left page lets the right half draw the following
                            // page within the same frame; _currentPage stays on the left page.
                            page++;
                            isLeft = !isLeft;
                        }
                        else
                            break;
                    }
                }
            }
        }

        public bool IsOpen
        {
            get
            {
                return _bookEnabled;
            }
            set
            {
                _bookEnabled = value;

                // Opening the book disables all input; closing it calls QuickEnable.
                if (_bookEnabled)
                    CInput.DisableAll();
                else
                    CInput.QuickEnable();
            }
        }
    }
}
