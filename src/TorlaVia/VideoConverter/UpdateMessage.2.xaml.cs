using System.Windows;
using System.Windows.Controls;

namespace TorlaVia.VideoConverter
{
    /// <summary>
    /// Interaktionslogik für UpdateMessage.xaml
    /// </summary>
    public partial class UpdateMessage : Window
    {
        public UpdateMessage(string link,string message)
        {
            InitializeComponent();
            // The link and the message are added below the text the box already holds, each on its
            // own lines.
            _TextBox.Text += "\n" + link + "\n\nMessage:\n"+ message;
            LanguageTool.LoadLanguage("Deutsch");
            _CancelButton.Content = LanguageTool.GetVocabular("_No");
            _TXT_QUESTION.Text = LanguageTool.GetVocabular("_UpdateAvailable");
            _YesButton.Content = LanguageTool.GetVocabular("_Yes");
            Title = LanguageTool.GetVocabular("_Newupdate");
        }

        private void _YesButton_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process P = new System.Diagnostics.Process();
            P.StartInfo.FileName = "https://downloads.example/3DS-Video%20Converter.zip";
            // Starting a URL as FileName opens it with the shell's default handler.
            P.Start();
        }

        private void _CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
