/*
 * Lays out a title label above an Editor in a two-row grid, with the title row sized to its
 * content and the editor taking the rest. Every edit is copied into EditorText and IsValid is
 * recomputed. IsRequired appends a " *" marker to the title and re-checks validity.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    /// <summary>
    /// A titled multi-line text field of the form controls; valid unless it is required and empty.
    /// </summary>
    public class TextAreaInputControl : Grid, IZalvarenInputControl
    {
        /// <summary>
        /// Two-way by default, so a binding on EditorText writes the user's typing back to its
        /// source.
        /// </summary>
        public static readonly BindableProperty EditorTextProperty = BindableProperty.Create("EditorText", typeof(string), typeof(TextAreaInputControl), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create("PlaceholderText", typeof(string), typeof(TextAreaInputControl), string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// Outside code cannot set IsValid; only the private setter can, through this key, so a
        /// binding cannot override the validation result.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(TextAreaInputControl), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        private readonly Label Title = new Label();
        private readonly Editor EditorField = new Editor { VerticalOptions = LayoutOptions.FillAndExpand };
        private bool _isRequired;

        public TextAreaInputControl()
        {
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Children.Add(Title, 0, 0);
            Children.Add(EditorField, 0, 1);

            EditorField.TextChanged += (sender, args) =>
            {
                EditorText = args.NewTextValue;
                // The check reads EditorField.Text, which already holds the new value when
                // TextChanged fires.
                CheckIsValid();
            };
            EditorField.Completed += (sender, args) =>
            {
                // Moves focus to the next chained form control; when NextControl is null, nothing
                // happens.
                NextControl?.Control.Focus();
            };
            EditorField.SetBinding(Editor.TextProperty, new Binding(nameof(EditorText), source: this));
            EditorField.SetBinding(Editor.PlaceholderProperty, new Binding(nameof(PlaceholderText), source: this));
            // Gives IsValid its first value, true, because IsRequired is still false here.
            CheckIsValid();
        }

        public string EditorText
        {
            get => (string)GetValue(EditorTextProperty);
            set => SetValue(EditorTextProperty, value);
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public string TitleText
        {
            get => Title.Text;
            // The getter returns the label text as shown, including any marker.
            set => Title.Text = IsRequired ? value + " *" : value;
        }

        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                _isRequired = value;
                CheckIsValid();
                // Re-runs the TitleText setter on the title as currently shown, so a true
                // IsRequired appends " *" to it, e.g. "Name" becomes "Name *".
                TitleText = TitleText;
            }
        }

        public string KeyBoardType
        {
            // Only "Text" and "Chat" are recognised; any other string, null included, gives
            // Keyboard.Default.
            set => EditorField.Keyboard = value == "Text" ? Keyboard.Text : value == "Chat" ? Keyboard.Chat : Keyboard.Default;
        }

        public IZalvarenInputControl NextControl { get; set; }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        public InputView Control => EditorField;

        private void CheckIsValid()
        {
            // E.g. required and empty gives false; not required gives true whatever the text is.
            IsValid = !IsRequired || !string.IsNullOrEmpty(EditorField.Text);
        }
    }
}
