/*
 * Builds the popup content for two view models: a code split across five entry fields, and a
 * single numeric value with its unit. Both methods take a binding context, create labels and
 * entries bound by property name to it, and stack them with the shared button line from
 * CreateButtonLine. Entries, info text and buttons show or hide together through EntryIsVisible,
 * while the error label follows ErrorIsVisible on its own. Pressing return in any entry runs the
 * view model's OkCommand. In the code popup, text changes go through CheckText, and focus moves
 * forward from a field once it holds four characters.
 */
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    // handy for constructing content for popups in the client
    public partial class PopupViewFactory
    {

        #region Create Methods

        /// <summary>
        /// line with psk code
        /// </summary>
        private View CreateChangePskCode(object bindingContext)
        {
            // The as cast leaves model null when the context is some other type. The Completed and
            // TextChanged handlers below dereference model, so callers must pass an
            // AmChangePskCode.
            AmChangePskCode model = bindingContext as AmChangePskCode;

            var lblTitle = new Label
            {
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.Start,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
            };
            // Bindings use nameof, so renaming a view-model property is caught at compile time
            // rather than silently breaking the binding.
            lblTitle.SetBinding(Label.TextProperty, nameof(AmChangePskCode.Title));

            var lblInfo = new Label
            {
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = ZalvarenColors.DisabledForegroundColor,
                FontSize = AppConstants.ParameterValueFontSize,
            };
            lblInfo.SetBinding(Label.TextProperty, nameof(AmChangePskCode.InfoText));
            // The info text is shown only while the entry fields are shown.
            lblInfo.SetBinding(Label.IsVisibleProperty, nameof(AmChangePskCode.EntryIsVisible));

            var lblErrorInformation = new Label
            {
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = ZalvarenColors.ErrorColor,
                FontSize = AppConstants.ParameterValueFontSize,
            };
            lblErrorInformation.SetBinding(Label.TextProperty, nameof(AmChangePskCode.ErrorText));
            // Error text has its own visibility flag, so it can appear or disappear without hiding
            // the entries.
            lblErrorInformation.SetBinding(Label.IsVisibleProperty, nameof(AmChangePskCode.ErrorIsVisible));

            // One keyboard instance with character capitalisation is shared by all five fields.
            var keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
            // The fields are created from part 5 down to part 1. Each field's TextChanged handler
            // captures the next field as a local variable, and a lambda cannot refer to a local
            // declared after it.
            var entryCodePart5 = new VvoEntry()
            {
                TextColor = ZalvarenColors.InputTextColor,
                WidthRequest = 100,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLength = 4,
                Keyboard = keyboard,
                HorizontalOptions = LayoutOptions.Center,
                BindingContext = bindingContext
            };
            entryCodePart5.SetBinding(Entry.TextProperty, nameof(AmChangePskCode.CodePart5));
            entryCodePart5.SetBinding(Entry.IsVisibleProperty, nameof(AmChangePskCode.EntryIsVisible));
            // Pressing return in any of the five fields submits through the same OkCommand.
            entryCodePart5.Completed += (_, __) => model.OkCommand.Execute(null);
            entryCodePart5.TextChanged += (_, e) =>
            {
                // The last part has nowhere to move focus, so CheckText's return value is not used
                // here. It is still called so part 5 gets the same check as the others.
                model.CheckText(5, e.OldTextValue);
            };

            var entryCodePart4 = new VvoEntry()
            {
                TextColor = ZalvarenColors.InputTextColor,
                WidthRequest = 100,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLength = 4,
                Keyboard = keyboard,
                HorizontalOptions = LayoutOptions.Center,
                BindingContext = bindingContext
            };
            entryCodePart4.SetBinding(Entry.TextProperty, nameof(AmChangePskCode.CodePart4));
            entryCodePart4.SetBinding(Entry.IsVisibleProperty, nameof(AmChangePskCode.EntryIsVisible));
            entryCodePart4.Completed += (_, __) => model.OkCommand.Execute(null);
            entryCodePart4.TextChanged += (_, e) =>
            {
                // CheckText is evaluated first and runs on every change; the length test is
                // reached only when it returns true. For example, typing the fourth character into
                // part 4 makes NewTextValue four long, so focus jumps to part 5. Setting a
                // selection length of 4 there selects up to four existing characters, so typing
                // replaces them.
                if (model.CheckText(4, e.OldTextValue) && e.NewTextValue.Length == 4)
                {
                    entryCodePart5.Focus();
                    entryCodePart5.SelectionLength = 4;
                }
            };

            var entryCodePart3 = new VvoEntry()
            {
                TextColor = ZalvarenColors.InputTextColor,
                WidthRequest = 100,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLength = 4,
                Keyboard = keyboard,
                HorizontalOptions = LayoutOptions.Center,
                BindingContext = bindingContext
            };
            entryCodePart3.SetBinding(Entry.TextProperty, nameof(AmChangePskCode.CodePart3));
            entryCodePart3.SetBinding(Entry.IsVisibleProperty, nameof(AmChangePskCode.EntryIsVisible));
            entryCodePart3.Completed += (_, __) => model.OkCommand.Execute(null);
            entryCodePart3.TextChanged += (_, e) =>
            {
                // Same advance rule as part 4: a full four-character part 3 moves focus to part 4.
                if (model.CheckText(3, e.OldTextValue) && e.NewTextValue.Length == 4)
                {
                    entryCodePart4.Focus();
                    entryCodePart4.SelectionLength = 4;
                }
            };

            var entryCodePart2 = new VvoEntry()
            {
                TextColor = ZalvarenColors.InputTextColor,
                WidthRequest = 100,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLength = 4,
                Keyboard = keyboard,
                HorizontalOptions = LayoutOptions.Center,
                BindingContext = bindingContext
            };
            entryCodePart2.SetBinding(Entry.TextProperty, nameof(AmChangePskCode.CodePart2));
            entryCodePart2.SetBinding(Entry.IsVisibleProperty, nameof(AmChangePskCode.EntryIsVisible));
            entryCodePart2.Completed += (_, __) => model.OkCommand.Execute(null);
            entryCodePart2.TextChanged += (_, e) =>
            {
                // A full part 2 moves focus to part 3.
                if (model.CheckText(2, e.OldTextValue) && e.NewTextValue.Length == 4)
                {
                    entryCodePart3.Focus();
                    entryCodePart3.SelectionLength = 4;
                }
            };

            // Part 1 is the only field created with SelectionLength 4 already set, matching the
            // selection the other fields get when focus arrives from the previous part.
            var entryCodePart1 = new VvoEntry()
            {
                TextColor = ZalvarenColors.InputTextColor,
                WidthRequest = 100,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLength = 4,
                SelectionLength = 4,
                Keyboard = keyboard,
                HorizontalOptions = LayoutOptions.Center,
                BindingContext = bindingContext
            };
            entryCodePart1.SetBinding(Entry.TextProperty, nameof(AmChangePskCode.CodePart1));
            entryCodePart1.SetBinding(Entry.IsVisibleProperty, nameof(AmChangePskCode.EntryIsVisible));
            entryCodePart1.Completed += (_, __) => model.OkCommand.Execute(null);
            entryCodePart1.TextChanged += (_, e) =>
            {
                // A full part 1 moves focus to part 2, so a user can type all twenty characters
                // without tapping between fields.
                if (model.CheckText(1, e.OldTextValue) && e.NewTextValue.Length == 4)
                {
                    entryCodePart2.Focus();
                    entryCodePart2.SelectionLength = 4;
                }
            };

            // The popup width is 80% of MaximumWidth, raised to MinimumWidth if smaller. For
            // example, MaximumWidth 600 gives 480, and with MinimumWidth 500 the result becomes
            // 500.
            double desiedWidth = MaximumWidth * 0.8;
            if (desiedWidth < MinimumWidth) desiedWidth = MinimumWidth;

            StackLayout codeEntries;
            // A single row of five 100-wide fields with dash separators is used only on tablets
            // whose width exceeds 550. MaximumWidth 700 gives 560 and a row, MaximumWidth 650
            // gives 520 and a column. Phones always get the column.
            if (Device.Idiom == TargetIdiom.Tablet && desiedWidth > 550)
            {
                codeEntries = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                {
                    entryCodePart1,
                    new Label() {Text="-", VerticalTextAlignment=TextAlignment.Center, TextColor=ZalvarenColors.DisabledForegroundColor},
                    entryCodePart2,
                    new Label() {Text="-", VerticalTextAlignment=TextAlignment.Center, TextColor=ZalvarenColors.DisabledForegroundColor},
                    entryCodePart3,
                    new Label() {Text="-", VerticalTextAlignment=TextAlignment.Center, TextColor=ZalvarenColors.DisabledForegroundColor},
                    entryCodePart4,
                    new Label() {Text="-", VerticalTextAlignment=TextAlignment.Center, TextColor=ZalvarenColors.DisabledForegroundColor},
                    entryCodePart5,
                }
                };
            }
            else
            {
                // The vertical fallback stacks the five fields without dash separators.
                codeEntries = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    Children =
                { entryCodePart1,
                    entryCodePart2, entryCodePart3, entryCodePart4, entryCodePart5
                }
                };
            }

            var buttonLine = CreateButtonLine(bindingContext);
            // The button line hides together with the entries whenever EntryIsVisible is false.
            buttonLine.SetBinding(VisualElement.IsVisibleProperty, nameof(AmChangePskCode.EntryIsVisible));
            // Order top to bottom: title, code fields, error row, info text, buttons. In the error
            // row, the 24-high, 1-wide BoxView keeps the row from collapsing to zero height when
            // the error label is hidden.
            return new StackLayout()
            {
                Padding = 10,
                WidthRequest = desiedWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children = {
                    lblTitle,
                    codeEntries,
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            lblErrorInformation
                            ,
                            new BoxView() {HeightRequest = 24, WidthRequest = 1.0}
                        }
                    },
                    lblInfo,
                    buttonLine
                }
            };
        }

        /// <summary>
        /// line for dielectric calculation Specific to Flx80.
        /// </summary>
        private View CreateDielectricCalculationFlx80View(object bindingContext)
        {
            // Unlike the code popup, a context of the wrong type yields a null view instead of a
            // layout whose handlers would fail, so callers must handle null.
            if (!(bindingContext is AmDielecticCalculationFlx80 vm)) return null;
            var lblTitle = new Label
            {
                BindingContext = vm,
                VerticalOptions = LayoutOptions.Start,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
            };
            lblTitle.SetBinding(Label.TextProperty, nameof(AmDielecticCalculationFlx80.Title));

            var lblInfo = new Label
            {
                BindingContext = vm,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = ZalvarenColors.DisabledForegroundColor,
                FontSize = AppConstants.ParameterNameFontSize,
            };
            lblInfo.SetBinding(Label.TextProperty, nameof(AmDielecticCalculationFlx80.InfoText));
            lblInfo.SetBinding(Label.IsVisibleProperty, nameof(AmDielecticCalculationFlx80.EntryIsVisible));

            // A single field takes the value, with numeric input enabled on the custom entry, and
            // it stretches to fill the row beside the unit label.
            VvoEntry entryValue = new VvoEntry()
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsNumericInput = true,
                BindingContext = bindingContext
            };
            entryValue.SetBinding(Entry.TextProperty, nameof(AmDielecticCalculationFlx80.Value));
            // Pressing return submits the value through the view model's OkCommand, the same path
            // as the button line.
            entryValue.Completed += (s, e) => vm.OkCommand.Execute(null);
            var lblUnit = new Label()
            {
                BindingContext = vm,
                FontSize = AppConstants.ParameterNameFontSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = ZalvarenColors.DisabledForegroundColor
            };
            lblUnit.SetBinding(Label.TextProperty, nameof(AmDielecticCalculationFlx80.Unit));

            // Entry and unit sit in one horizontal row, and the row's binding hides both at once
            // via EntryIsVisible.
            var stackLayoutValue = new StackLayout()
            {
                BindingContext = vm,
                Orientation = StackOrientation.Horizontal,
                Children = { entryValue, lblUnit }
            };
            stackLayoutValue.SetBinding(StackLayout.IsVisibleProperty, nameof(AmDielecticCalculationFlx80.EntryIsVisible));

            // The minimum height request of 100 reserves room for error text that may span several
            // lines.
            var lblErrorInformation = new Label()
            {
                BindingContext = bindingContext,
                TextColor = ZalvarenColors.ErrorColor,
                FontSize = AppConstants.ParameterNameFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                MinimumHeightRequest = 100
            };
            // The bound property here is ErrorInformation, not the ErrorText used by the code
            // popup.
            lblErrorInformation.SetBinding(Label.TextProperty, nameof(AmDielecticCalculationFlx80.ErrorInformation));
            lblErrorInformation.SetBinding(Label.IsVisibleProperty, nameof(AmDielecticCalculationFlx80.ErrorIsVisible));

            var buttonLine = CreateButtonLine(vm);
            buttonLine.SetBinding(VisualElement.IsVisibleProperty, nameof(AmDielecticCalculationFlx80.EntryIsVisible));
            // This layout sets only a minimum width request rather than a computed width, so its
            // width follows its content above MinimumWidth.
            return new StackLayout()
            {
                BindingContext = vm,
                Padding = 10,
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children = {
                lblTitle,stackLayoutValue,lblErrorInformation,lblInfo,buttonLine
                }
            };
        }
        #endregion
    }
}
