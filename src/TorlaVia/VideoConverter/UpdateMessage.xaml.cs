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
        /// The link and the changelog are shown as plain wrapped text; the other texts come from
        /// the language the user chose.
        /// </summary>
        public UpdateMessage(string URL, string Changelog)
        {
            InitializeComponent();
            this.URL = URL;
            this.Changelog = Changelog;
            // The link and the message are added below the text the box already holds, each on its
            // own lines.
            _TextBox.Text += "\n" + URL + "\n\nMessage:\n"+ Changelog;
            _CancelButton.Content = LanguageTool.GetVocabular("_No");
            _TXT_QUESTION.Text = LanguageTool.GetVocabular("_UpdateAvailable");
            _YesButton.Content = LanguageTool.GetVocabular("_Yes");
            Title = LanguageTool.GetVocabular("_Newupdate");
        }

        /// <summary>
        /// Opens URL with its shell handler and closes the window. A failure is shown, and the window
        /// stays open with the link in its text box.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(URL);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            this.Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
