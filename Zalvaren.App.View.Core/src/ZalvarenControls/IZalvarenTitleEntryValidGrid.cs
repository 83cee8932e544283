/*
 * Contract for a titled entry grid that reports validity and names the next grid to focus.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public interface IZalvarenTitleEntryValidGrid
    {
        Entry EntryControl { get; }
        string KeyBoardType { set; }
        string TitleText { get; set; }
        IZalvarenTitleEntryValidGrid NextZalvarenTitleEntryValidGrid { get; set; }
        bool IsValid { get; }
    }
}
