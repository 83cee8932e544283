/*
 * Checks the template selector that BaseListView installs as its ItemTemplate. It covers which
 * built-in cell each kind of list item gets, that custom rows use the template the caller's
 * factory returns, and which items are refused. Each test runs inside HeadlessForms.Run after
 * ViewCore.Start, creates a cell from the selected template and checks its type.
 */
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Xunit;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates;

namespace Zalvaren.App.View.Core.Tests
{
    public class BaseListViewTests
    {
        public enum RowKind
        {
            Note
        }

        /// <summary>
        /// A custom list item keyed by RowKind, the second type argument of BaseListView.
        /// </summary>
        public class Row : BaseListItem, ICustomBaseListItem<RowKind>
        {
            public RowKind CustomListItemKey { get; set; }
        }

        public class NoteCell : ViewCell
        {
        }

        public BaseListViewTests()
        {
            ViewCore.Start();
        }

        private static object CellFor(DataTemplateSelector selector, object item)
        {
            // The container argument is null; the choice here depends on the item alone.
            return selector.SelectTemplate(item, null).CreateContent();
        }

        [Fact]
        public void Each_item_type_gets_its_cell_and_one_template_per_type()
        {
            HeadlessForms.Run(() =>
            {
                // The factory maps every custom row to a NoteCell template.
                var listView = new BaseListView<Row, RowKind>(row => new DataTemplate(typeof(NoteCell)));
                var selector = (DataTemplateSelector)listView.ItemTemplate;

                Assert.IsType<LoadingCell>(CellFor(selector, new Row().InitAsLoadingListItem<Row>()));
                Assert.IsType<ErrorCell>(CellFor(selector, new ErrorListItem().InitAsErrorListItem<ErrorListItem>()));
                Assert.IsType<SectionTitleCell>(CellFor(selector, new SectionListItem().InitAsSectionListItem<SectionListItem>()));
                Assert.IsType<ImageTitleSubTitleCell>(CellFor(selector, new ImageTitleSubTitleListItem().InitAsImageTitleSubTitleListItem<ImageTitleSubTitleListItem>()));
                Assert.IsType<GlyphTitleSubTitleInfoTitleCell>(CellFor(selector, new GlyphTitleSubTitleListItem().InitAsGlyphTitleSubTitleListItem<GlyphTitleSubTitleListItem>()));
                // The same item class gets a different cell for each DataTemplateType, as these
                // two lines show.
                Assert.IsType<ImageTitleSubTitleInfoTitleCell>(CellFor(selector, new ImageTitleSubTitleInfoDescriptionListItem { DataTemplateType = DataTemplateType.ImageTitleSubTitleDescription }));
                Assert.IsType<Image_Title_PhoneNumber_InfoTitle_Cell>(CellFor(selector, new ImageTitleSubTitleInfoDescriptionListItem { DataTemplateType = DataTemplateType.ImageTitlePhoneNumberDescription }));
                Assert.IsType<TitleSubTitleDisabled>(CellFor(selector, new TitleSubTitleDisabledListItem { DataTemplateType = DataTemplateType.ImageTitleSubTitleDisabled }));
                Assert.IsType<NoteCell>(CellFor(selector, new Row { DataTemplateType = DataTemplateType.Custom }));

                // Selection follows the template type, not the item class: an ErrorListItem and a
                // Row set up as an error get the same template instance.
                Assert.Same(selector.SelectTemplate(new ErrorListItem().InitAsErrorListItem<ErrorListItem>(), null),
                            selector.SelectTemplate(new Row().InitAsErrorListItem<Row>(), null));
            });
        }

        [Fact]
        public void Unknown_items_and_custom_rows_without_a_template_are_refused()
        {
            HeadlessForms.Run(() =>
            {
                // Built without a template factory, so custom rows have no template to use.
                var selector = (DataTemplateSelector)new BaseListView<Row, RowKind>().ItemTemplate;

                // An object that is not a list item is refused.
                Assert.Throws<InvalidListItemTypeException>(() => selector.SelectTemplate("not a list item", null));
                // Custom on an item class that is not a custom row is refused.
                Assert.Throws<InvalidListItemTypeException>(() => selector.SelectTemplate(new SectionListItem { DataTemplateType = DataTemplateType.Custom }, null));
                // A custom row is refused when no factory was given.
                Assert.Throws<InvalidListItemTypeException>(() => selector.SelectTemplate(new Row { DataTemplateType = DataTemplateType.Custom }, null));
                // A DataTemplateType value outside the enum is refused.
                Assert.Throws<InvalidListItemTypeException>(() => selector.SelectTemplate(new Row { DataTemplateType = (DataTemplateType)99 }, null));
            });
        }
    }
}
