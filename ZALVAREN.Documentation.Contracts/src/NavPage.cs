using System.Collections.Generic;

namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// One chapter of a documentation with its rows and its sub chapters.
    /// </summary>
    public class NavPage
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public List<ElementResult> Items { get; set; } = new List<ElementResult>();

        public List<NavPage> ChildNavPages { get; set; } = new List<NavPage>();

        /// <summary>
        /// The chapter starts on a new page.
        /// </summary>
        public bool AddPageBreak { get; set; }

        /// <summary>
        /// Position of the value column in percent of the page width; 0 leaves the renderer's own.
        /// </summary>
        public int TabPosPercent { get; set; }

        public bool Underlined { get; set; }

        /// <summary>
        /// The chapter may be split over two pages.
        /// </summary>
        public bool SplitPageAllowed { get; set; }
    }
}
