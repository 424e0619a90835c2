using System.Windows;
using System.Windows.Controls;

namespace TorlaVia.VideoConverter
{
    /// <summary>
    /// Interaction logic for UpdateMessage.xaml
    /// </summary>
    public partial class UpdateMessage : Window
    {
        string URL;
        string Changelog;
        /// <summary>
        /// The changelog is shown as plain wrapped text.
        /// </summary>
        public UpdateMessage(string URL, string Changelog)
        {
            InitializeComponent();
            this.URL = URL;
            this.Changelog = Changelog;
            textblock1.Text = Changelog;
        }

        /// <summary>
        /// Opens URL with its shell handler. Any failure is ignored, and the window closes either
        /// way.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(URL);
            }
            catch
            {
            }
            this.Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
