/*
 * Builds Xamarin.Forms popup content in code for three kinds of view model: a tap-to-select list,
 * a two-value table editor and a single-value add dialog. Each builder takes an untyped binding
 * context, casts it to its view model, creates labels and entries bound by property name to that
 * view model, and appends the shared button row from CreateButtonLine. The two entry builders also
 * give the view model a SetFocus callback, so it can move keyboard focus into a chosen entry once
 * the view exists. Each result is a horizontal stack whose second child is a thin transparent box
 * with a fixed height that sets the row's height.
 */
using ZALVAREN.EddDtmSuite.APP;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    public partial class PopupViewFactory
    {
        #region TabContentQualifier

        ///<summary>
        ///A circular dependencey arises between VvoCore, VvoTools and -View if method ViewVModel.GetView() is implemented.
        ///This approach allows to separate between Core and the other libraries.
        ///</summary>
        Xamarin.Forms.View CreateListView(object bindingContext)
        {

            // Any other context type gives a null view, so callers must handle null; the pattern
            // also binds the typed view model used below.
            if (!(bindingContext is SelectionListViewModel vm))
                return null;

            // Declared once and reassigned for each item, so each row is a new StackLayout.
            Xamarin.Forms.StackLayout listItemElem;

            var parameterNameLabel = new Xamarin.Forms.Label { Text = vm.Name, FontSize = AppConstants.ParameterNameFontSize, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.Start };
            var tooltipLabel = new Xamarin.Forms.Label { Text = vm.Tooltip, FontSize = AppConstants.ParameterValueFontSize, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor };

            // A null tooltip hides the label instead of leaving an empty label in the column.
            if (vm.Tooltip == null)
                tooltipLabel.IsVisible = false;
            var layout = new Xamarin.Forms.StackLayout { Spacing = 0, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand };
            // The loop runs once at build time, so the rows match ListItems as it is when the view
            // is created.
            foreach (UiSelectionListItem item in vm.ListItems)
            {

                // Each item gets its own recognizer whose context is the item, so "TapCommand"
                // resolves on the list item and not on the list view model.
                Xamarin.Forms.TapGestureRecognizer ivGesture = new Xamarin.Forms.TapGestureRecognizer() { BindingContext = item };
                ivGesture.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, "TapCommand");

                // The text is bound to the item's Label property through the item's own binding
                // context.
                var labelText = new Zalvaren.App.View.Core.ZalvarenControls.TruncLabel { BindingContext = item, HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand, FontSize = AppConstants.ParameterValueFontSize, TextColor = AppConstants.ForegroundColor };
                labelText.SetBinding(Xamarin.Forms.Label.TextProperty, "Label");
                labelText.GestureRecognizers.Add(ivGesture);

                // The check glyph is created for every row and only its opacity changes, so every
                // row keeps the same 22-unit slot at its right edge.
                var checkImg = new Xamarin.Forms.Label { BindingContext = item, Text = Zalvaren.App.View.Core.Styles.JalvaVioIcon.Check, FontSize = 22, HeightRequest = 22, WidthRequest = 22, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand, Style = Zalvaren.App.View.Core.Styles.ZalvarenImageStyles.GlyphStyle };


                // IsSelected goes through _boolToOpacityConverter, which drives opacity instead of
                // IsVisible. Selecting or clearing an item therefore never changes the row's width
                // or shifts its label.
                checkImg.SetBinding(Xamarin.Forms.VisualElement.OpacityProperty, "IsSelected", Xamarin.Forms.BindingMode.OneWay, _boolToOpacityConverter);
                listItemElem = new Xamarin.Forms.StackLayout { Spacing = 0, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand };
                listItemElem.Children.Add(
                new Xamarin.Forms.StackLayout
                {
                    Padding = new Xamarin.Forms.Thickness(10, 5),
                    Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                    Children = { labelText, checkImg }
                });
                // A 1-unit separator follows every row, including the last one.
                listItemElem.Children.Add(new Xamarin.Forms.BoxView { Color = Zalvaren.App.View.Core.Styles.ZalvarenColors.RowSeparatorColor, HeightRequest = 1, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill });

                // The same recognizer is attached to the whole row, so a tap on the padding or the
                // glyph fires the same command as a tap on the text.
                listItemElem.GestureRecognizers.Add(ivGesture);

                layout.Children.Add(listItemElem);

            }


            // The list sits in a ScrollView inside the vertical column, so a long list scrolls
            // while the name, tooltip and button line stay in view. The 240-wide spacer sets the
            // column's requested width.
            return new Xamarin.Forms.StackLayout
            {
                Padding = new Xamarin.Forms.Thickness(10, 0),
                BindingContext = bindingContext,
                BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor,
                Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                Opacity = 1,

                Children = {
                        new Xamarin.Forms.StackLayout {Orientation = Xamarin.Forms.StackOrientation.Vertical, Children = {
                            parameterNameLabel,
                            tooltipLabel,
                            new Xamarin.Forms.BoxView { Color = Zalvaren.App.View.Core.Styles.ZalvarenColors.TransparentColor, WidthRequest = 240, HeightRequest = 1, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand },
                            new Xamarin.Forms.ScrollView
                            {
                                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                                Content
                                = layout
                            },
                            CreateButtonLine(vm),
                        }},

                        new Xamarin.Forms.BoxView { Color = Zalvaren.App.View.Core.Styles.ZalvarenColors.TransparentColor, WidthRequest = 1, HeightRequest = 150, VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand }

                }

            };
        }



        Xamarin.Forms.View CreateLinTableEditView(object bindingContext)
        {

            // An as-cast gives null for other context types. The nameof expressions below never
            // dereference vm; they only produce property names at compile time.
            var vm = bindingContext as ZALVAREN.EddDtmSuite.APP.Pages.LinAssistentTankTableViewModelBase;

            // This label has no binding context of its own, so "InputNameH" resolves against the
            // view model inherited from the layout it is added to.
            var nameLabelH = new Xamarin.Forms.Label { FontSize = AppConstants.ParameterNameFontSize, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.GreyColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, Margin = new Xamarin.Forms.Thickness { Bottom = 4 } };
            nameLabelH.SetBinding(Xamarin.Forms.Label.TextProperty, "InputNameH");

            // The entry gets the context directly, so its binding works before it is placed in the
            // layout. Numeric input is requested for both values.
            var entryH = new CustomRenderer.VvoEntry { TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.InputTextColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand, WidthRequest = 100, BindingContext = bindingContext, IsNumericInput = true };
            entryH.SetBinding(Xamarin.Forms.Entry.TextProperty, nameof(vm.InputValueH));

            var unitLabelH = new Xamarin.Forms.Label { WidthRequest = 50, FontSize = AppConstants.ParameterValueFontSize, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.GreyColor };
            unitLabelH.SetBinding(Xamarin.Forms.Label.TextProperty, "InputUnitH");




            // The extra top margin of 16 separates the second input group from the first.
            var nameLabelV = new Xamarin.Forms.Label { FontSize = AppConstants.ParameterNameFontSize, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.GreyColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, Margin = new Xamarin.Forms.Thickness { Top = 16, Bottom = 4 } };
            nameLabelV.SetBinding(Xamarin.Forms.Label.TextProperty, "InputNameV");

            var entryV = new CustomRenderer.VvoEntry { TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.InputTextColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand, WidthRequest = 100, BindingContext = bindingContext, IsNumericInput = true };
            entryV.SetBinding(Xamarin.Forms.Entry.TextProperty, nameof(vm.InputValueV));

            var unitLabelV = new Xamarin.Forms.Label { WidthRequest = 50, FontSize = AppConstants.ParameterValueFontSize, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.GreyColor };
            unitLabelV.SetBinding(Xamarin.Forms.Label.TextProperty, "InputUnitV");



            // Setting BindingContext here passes the view model to every child that has no context
            // of its own, including the name and unit labels.
            var layout = new Xamarin.Forms.StackLayout
            {
                BindingContext = vm,
                Opacity = 1,
                Spacing = 0,
                Children = {
                    nameLabelH,
                    new Xamarin.Forms.StackLayout { Orientation = Xamarin.Forms.StackOrientation.Horizontal, Children = {entryH, unitLabelH} },

                    nameLabelV,
                    new Xamarin.Forms.BoxView { WidthRequest = 240, HeightRequest = 1, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand },
                    new Xamarin.Forms.StackLayout { Orientation = Xamarin.Forms.StackOrientation.Horizontal, Children = {entryV, unitLabelV} },
                    CreateButtonLine(vm),
                }

            };

            // Assignment replaces any earlier callback, so a SetFocus call focuses the second
            // entry of the view built most recently.
            vm.SetFocus = () =>
            {
                entryV.Focus();

            };

            // This builder uses the popup background colour, while the other two builders use the
            // page colour. The 1x140 box sets the row height.
            return new Xamarin.Forms.StackLayout
            {
                Padding = new Xamarin.Forms.Thickness(10, 0, 10, 10),
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPopupBackgroundColor,
                Spacing = 0,
                Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                Children = {
                        layout,
                        new Xamarin.Forms.BoxView { HeightRequest = 140, WidthRequest = 1, VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand }

                }

            };



        }



        Xamarin.Forms.View CreatePtLinAddView(object bindingContext)
        {

            // An as-cast, as in the table editor; the code below reads vm directly.
            var vm = bindingContext as ZALVAREN.EddDtmSuite.APP.Pages.ProtracLintabViewModel;

            var nameLabel = new Xamarin.Forms.Label { FontSize = AppConstants.ParameterNameFontSize, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand, VerticalOptions = Xamarin.Forms.LayoutOptions.Center };
            nameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "InputName");

            var entry = new CustomRenderer.VvoEntry { TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationTextColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand, WidthRequest = 100, BindingContext = bindingContext, IsNumericInput = true };
            entry.SetBinding(Xamarin.Forms.Entry.TextProperty, nameof(vm.InputValue));

            var unitLabel = new Xamarin.Forms.Label { WidthRequest = 50, FontSize = AppConstants.ParameterValueFontSize, VerticalOptions = Xamarin.Forms.LayoutOptions.Center, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor };
            unitLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "InputUnit");
            // Completing the entry, for example with the Return key, runs OkCommand with a null
            // parameter, so the value can be confirmed without the button row.
            entry.Completed += (s, e) =>
            {
                vm.OkCommand.Execute(null);

            };



            // secondInput is always the switch built below; its visibility comes from ShowSwitch.
            Xamarin.Forms.View secondInput;

            var switchInput = new Xamarin.Forms.Switch { BindingContext = vm, HorizontalOptions = Xamarin.Forms.LayoutOptions.Start };
            // The toggle state is bound to InputSwitch, and IsVisible on the next line is bound to
            // ShowSwitch.
            switchInput.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, nameof(vm.InputSwitch));
            switchInput.SetBinding(Xamarin.Forms.Switch.IsVisibleProperty, nameof(vm.ShowSwitch));
            secondInput = switchInput;


            // The fixed height of 40 keeps the same space for help text of any length, and word
            // wrap breaks longer text across lines.
            var helpLabel = new Xamarin.Forms.Label { HeightRequest = 40, FontSize = AppConstants.ParameterValueFontSize, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor, LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap };
            helpLabel.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(vm.HelpText));

            Xamarin.Forms.Picker picker = new Xamarin.Forms.Picker();
            bool hasUnit;

            // With a unit list, a picker is shown in place of the static unit label. Example: a
            // list of "mm" and "m" with InputUnit "m" adds both items and sets SelectedIndex to 1.
            // If no entry equals InputUnit, the loop leaves the picker's selection unchanged.
            if (vm.InputUnitList != null)
            {
                for (int i = 0; i < vm.InputUnitList.Length; i++)
                {
                    picker.Items.Add(vm.InputUnitList[i]);
                    if (vm.InputUnitList[i] == vm.InputUnit)
                        picker.SelectedIndex = i;
                };
                picker.IsVisible = true; hasUnit = true;
                // The handler is attached only after the items are filled, so setting
                // SelectedIndex in the loop does not write back to InputUnit. After that, every
                // user choice copies the chosen entry into InputUnit.
                picker.SelectedIndexChanged += (_, __) => vm.InputUnit = vm.InputUnitList[picker.SelectedIndex];
            }
            else { picker.IsVisible = false; hasUnit = false; };




            // hasUnit chooses the picker or the bound unit label as the second child. The initial
            // visibility is the inverse of ShowSwitch; the binding on the next line then controls
            // it through NumberInputIsVisible once the inherited context applies.
            var numberInputElem = new Xamarin.Forms.StackLayout { IsVisible = !vm.ShowSwitch, Orientation = Xamarin.Forms.StackOrientation.Horizontal, Children = { entry, hasUnit ? (Xamarin.Forms.View)picker : unitLabel } };
            numberInputElem.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, "NumberInputIsVisible");

            // The layout's view model context reaches the name label and the number row, which
            // have no context of their own.
            var layout = new Xamarin.Forms.StackLayout
            {
                BindingContext = vm,
                Opacity = 1,
                Children = {
                    nameLabel,
                    new Xamarin.Forms.BoxView { WidthRequest = 240, HeightRequest = 1, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand },

                    secondInput, numberInputElem, helpLabel,



                    CreateButtonLine(vm)
                }

            };



            // The handler is added with +=, so each build of this view adds one more focus
            // callback to the view model.
            vm.SetFocus += () =>
            {
                entry.Focus();

            };

            // The wrapper has the same shape as the table editor's: padding, minimum width and a
            // 1x140 box that sets the row height.
            return new Xamarin.Forms.StackLayout
            {
                Padding = new Xamarin.Forms.Thickness(10, 0, 10, 10),
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor,
                Spacing = 0,
                Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                Children = {
                        layout,
                        new Xamarin.Forms.BoxView { HeightRequest = 140, WidthRequest = 1, VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand }

                }

            };

        }

        #endregion

    }
}
