/*
 * Builds a horizontal row of a checkbox and a note label whose localized text may hold one link
 * marked by <a> and </a>. The checkbox binds two-way to DataProtectionNoteAccepted, and taps on
 * the plain text around the link flip the same value, so a page binding it sees either kind of
 * change. A tap on the link text runs whatever command is set on ShowDataProtectionNotesCommand.
 * The text is read and split once, in the constructor.
 */
using System;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class AcceptDataProtectionNoteView :StackLayout
    {
        /// <summary>
        /// Defaults to false and binds two-way by default, so a binding on this property receives
        /// the checkbox and tap toggles without naming a mode.
        /// </summary>
        public static readonly BindableProperty DataProtectionNoteAcceptedProperty = BindableProperty.Create(nameof(DataProtectionNoteAccepted),
                                                                                                               typeof(bool),
                                                                                                               typeof(AcceptDataProtectionNoteView),
                                                                                                               defaultValue: false,
                                                                                                               defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Created with a literal name rather than nameof, so this string must stay equal to the
        /// ShowDataProtectionNotesCommand property name for bindings to find it.
        /// </summary>
        public static readonly BindableProperty ShowDataProtectionNotesCommandProperty = BindableProperty.Create("ShowDataProtectionNotesCommand", typeof(Command), typeof(AcceptDataProtectionNoteView));



        public bool DataProtectionNoteAccepted
        {
            get { return (bool)GetValue(DataProtectionNoteAcceptedProperty); }
            set { SetValue(DataProtectionNoteAcceptedProperty, value); }
        }

        public Command ShowDataProtectionNotesCommand
        {
            get { return (Command)GetValue(ShowDataProtectionNotesCommandProperty); }
            set { SetValue(ShowDataProtectionNotesCommandProperty, value); }
        }

        public AcceptDataProtectionNoteView()
        {
            var dataProtectionCheckBox = new CheckBox();
            // The source is this view, so the path resolves against this view's own
            // DataProtectionNoteAccepted property, not against the inherited BindingContext.
            dataProtectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(DataProtectionNoteAccepted), BindingMode.TwoWay, source: this));

            var label = new Label
            {
                Style = ZalvarenLabelStyles.NoteStyle
            };

            // Resolved from the global container during construction, so the container must be set
            // up before this view is created.
            var localizationManager = Ioc.Current.GetInstance<ILocalizationManager>();

            var formattedText = localizationManager.GetRessource("ObmerexM_sId_221128_154047");

            // Only the first <a> and the first </a> count; a second link stays in the text after
            // the link as literal markup.
            var indexOfLinkStart = formattedText.IndexOf("<a>");
            var indexOfLinkEnd = formattedText.IndexOf("</a>");

            // Without both markers the label never gets FormattedText and shows nothing, leaving
            // only the checkbox to change the value.
            if (indexOfLinkStart >= 0 && indexOfLinkEnd >= 0)
            {
                // For "Accept the <a>notes</a> now", <a> is at 11 and </a> at 19, so the pieces
                // are "Accept the ", the 19 - 11 - 3 = 5 characters "notes", and " now".
                string[] substrings = {
                    formattedText.Substring(0, indexOfLinkStart),
                    formattedText.Substring(indexOfLinkStart + "<a>".Length, indexOfLinkEnd - indexOfLinkStart - "<a>".Length),
                    formattedText.Substring(indexOfLinkEnd + "</a>".Length)
                };
                var spanBefore = new Span
                {
                    Text = substrings[0]
                };
                // Tapping the caption outside the link acts like tapping the checkbox.
                spanBefore.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() => { DataProtectionNoteAccepted = !DataProtectionNoteAccepted; })
                });

                var span = new Span
                {
                    Text = substrings[1],
                    TextColor = ZalvarenColors.ActionButtonColor,
                    TextDecorations = TextDecorations.Underline,
                };
                var tapGestureRecognizer = new TapGestureRecognizer();
                // The source is this view here too, so the command is looked up by this name on
                // this view.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(ShowDataProtectionNotesCommand), source: this));
                // Only the link span runs the command and has no toggle, so opening the notes
                // leaves the accepted state unchanged.
                span.GestureRecognizers.Add(tapGestureRecognizer);

                var spanAfter = new Span
                {
                    Text = substrings[2]
                };
                spanAfter.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() => { DataProtectionNoteAccepted = !DataProtectionNoteAccepted; })
                });

                // Span order is display order: text before, link, text after.
                var firstText = new FormattedString();
                firstText.Spans.Add(spanBefore);
                firstText.Spans.Add(span);
                firstText.Spans.Add(spanAfter);
                label.FormattedText = firstText;
            }

            // The checkbox sits left of the label; Thickness(0, 10) adds 10 above and below and
            // nothing at the sides.
            Orientation = StackOrientation.Horizontal;
            Margin = new Thickness(0, 10);

            Children.Add(dataProtectionCheckBox);
            Children.Add(label);
        }
    }
}
