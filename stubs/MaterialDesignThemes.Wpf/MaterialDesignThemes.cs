// Stand-in for MaterialDesignThemes (MaterialDesignThemes.Wpf), which no registry here serves.
// It holds only what sql_otdelenie's windows use, written from those callers: the bundled theme
// and PaletteHelper that switch it light or dark, DialogHost, PopupBox and HintAssist.Hint.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public enum BaseTheme
    {
        Light,
        Dark
    }

    public interface ITheme
    {
        BaseTheme GetBaseTheme();

        void SetBaseTheme(BaseTheme baseTheme);
    }

    public class Theme : ITheme
    {
        public const BaseTheme Light = BaseTheme.Light;
        public const BaseTheme Dark = BaseTheme.Dark;

        private BaseTheme _baseTheme;

        public BaseTheme GetBaseTheme() => _baseTheme;

        public void SetBaseTheme(BaseTheme baseTheme) => _baseTheme = baseTheme;
    }

    /// <summary>
    /// The brushes that the windows ask for with DynamicResource: paper and body from the base theme,
    /// the primary and secondary hues from the two colours.
    /// </summary>
    public class BundledTheme : ResourceDictionary
    {
        // Material's 500 hues of the colours that App.xaml names.
        private static readonly Dictionary<string, Color> Hues = new Dictionary<string, Color>
        {
            ["DeepPurple"] = Color.FromRgb(0x67, 0x3A, 0xB7),
            ["Lime"] = Color.FromRgb(0xCD, 0xDC, 0x39)
        };

        private BaseTheme _baseTheme;
        private string _primaryColor;
        private string _secondaryColor;

        public BaseTheme BaseTheme
        {
            get => _baseTheme;
            set
            {
                _baseTheme = value;
                bool dark = value == BaseTheme.Dark;
                this["MaterialDesignPaper"] = new SolidColorBrush(dark ? Color.FromRgb(0x30, 0x30, 0x30) : Color.FromRgb(0xFA, 0xFA, 0xFA));
                this["MaterialDesignBody"] = new SolidColorBrush(dark ? Color.FromArgb(0xDD, 0xFF, 0xFF, 0xFF) : Color.FromArgb(0xDD, 0x00, 0x00, 0x00));
            }
        }

        public string PrimaryColor
        {
            get => _primaryColor;
            set
            {
                _primaryColor = value;
                this["PrimaryHueMidBrush"] = new SolidColorBrush(Hues[value]);
            }
        }

        public string SecondaryColor
        {
            get => _secondaryColor;
            set
            {
                _secondaryColor = value;
                this["SecondaryHueMidBrush"] = new SolidColorBrush(Hues[value]);
            }
        }
    }

    /// <summary>
    /// Reads and switches the base theme of the application's BundledTheme.
    /// </summary>
    public class PaletteHelper
    {
        public ITheme GetTheme()
        {
            var theme = new Theme();
            theme.SetBaseTheme(BundledTheme().BaseTheme);
            return theme;
        }

        public void SetTheme(ITheme theme)
        {
            BundledTheme().BaseTheme = theme.GetBaseTheme();
        }

        private static BundledTheme BundledTheme()
        {
            return Application.Current.Resources.MergedDictionaries.OfType<BundledTheme>().First();
        }
    }

    public class DialogHost : ContentControl
    {
        public bool CloseOnClickAway { get; set; }
    }

    public enum PopupBoxPlacementMode
    {
        BottomAndAlignRightEdges
    }

    /// <summary>
    /// A button that opens its content in a popup below it, right edges aligned.
    /// </summary>
    [ContentProperty(nameof(PopupContent))]
    public class PopupBox : ToggleButton
    {
        private readonly Popup _popup = new Popup();
        private readonly Border _border = new Border();

        public PopupBox()
        {
            Content = "\u22EE";
            _border.SetResourceReference(Border.BackgroundProperty, "MaterialDesignPaper");
            _border.SetResourceReference(TextElement.ForegroundProperty, "MaterialDesignBody");
            _popup.Child = _border;
            _popup.PlacementTarget = this;
            _popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
            _popup.CustomPopupPlacementCallback = (popupSize, targetSize, offset) =>
                new[] { new CustomPopupPlacement(new Point(targetSize.Width - popupSize.Width, targetSize.Height), PopupPrimaryAxis.Horizontal) };
            Checked += (sender, e) => _popup.IsOpen = true;
            // While it is open, the click that closes it must not open it again.
            _popup.Opened += (sender, e) => IsHitTestVisible = false;
            _popup.Closed += (sender, e) =>
            {
                IsChecked = false;
                IsHitTestVisible = true;
            };
        }

        public object PopupContent
        {
            get => _border.Child;
            set => _border.Child = (UIElement)value;
        }

        public PopupBoxPlacementMode PlacementMode { get; set; }

        public bool StaysOpen
        {
            get => _popup.StaysOpen;
            set => _popup.StaysOpen = value;
        }
    }

    /// <summary>
    /// Hint: a TextBox, PasswordBox or editable ComboBox shows it as its background while it is empty.
    /// </summary>
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null, OnHintChanged));

        public static object GetHint(DependencyObject element) => element.GetValue(HintProperty);

        public static void SetHint(DependencyObject element, object value) => element.SetValue(HintProperty, value);

        private static void OnHintChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (element is TextBox textBox)
            {
                textBox.TextChanged += (sender, args) => ShowHint(textBox, textBox.Text);
                ShowHint(textBox, textBox.Text);
            }
            else if (element is PasswordBox passwordBox)
            {
                passwordBox.PasswordChanged += (sender, args) => ShowHint(passwordBox, passwordBox.Password);
                ShowHint(passwordBox, passwordBox.Password);
            }
            else if (element is ComboBox comboBox)
            {
                // An editable ComboBox's own background lies under its template's text box, whose content
                // host is what shows: the hint goes there once the templates are applied.
                comboBox.Loaded += (sender, args) =>
                {
                    var editableTextBox = (TextBox)comboBox.Template.FindName("PART_EditableTextBox", comboBox);
                    editableTextBox.ApplyTemplate();
                    if (editableTextBox.Template.FindName("PART_ContentHost", editableTextBox) is Control host)
                    {
                        SetHint(host, GetHint(comboBox));
                        editableTextBox.TextChanged += (textSender, textArgs) => ShowHint(host, editableTextBox.Text);
                        ShowHint(host, editableTextBox.Text);
                    }
                };
            }
        }

        private static void ShowHint(Control control, string text)
        {
            if (text.Length > 0)
            {
                control.ClearValue(Control.BackgroundProperty);
                return;
            }
            var hint = new TextBlock
            {
                Text = Convert.ToString(GetHint(control)),
                FontSize = control.FontSize,
                Foreground = Brushes.Gray,
                Margin = new Thickness(3, 0, 0, 0)
            };
            control.Background = new VisualBrush(hint) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
        }
    }
}
