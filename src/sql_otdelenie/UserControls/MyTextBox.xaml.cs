/*
 * Declares a user control with two string dependency properties, Hint and Caption, whose wrappers
 * go through GetValue and SetValue, so XAML bindings and styles can set them.
 */
using System.Windows;
using System.Windows.Controls;

namespace sql_otdelenie.UserControls
{
    /// <summary>
    /// Логика взаимодействия для MyTextBox.xaml
    /// </summary>
    public partial class MyTextBox : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default value is null and a change runs no callback.
        /// </summary>
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.Register("Hint", typeof(string), typeof(MyTextBox));

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(MyTextBox));

        public MyTextBox()
        {
            InitializeComponent();
        }

        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }
    }
}
