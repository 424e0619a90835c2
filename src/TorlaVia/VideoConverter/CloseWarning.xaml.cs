/*
 * Localized warning dialog: texts are looked up by key at initialization, and button1 returns true
 * to the caller.
 */
using System;
using System.Windows;

namespace TorlaVia.VideoConverter
{
    /// <summary>
    /// Interaction logic for CloseWarning.xaml
    /// </summary>
    public partial class CloseWarning : Window
    {
        public CloseWarning()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Closes a window opened with ShowDialog and makes that call return true.
            this.DialogResult = true;
        }

        private void Window_Initialized_1(object sender, EventArgs e)
        {
            // Runs after InitializeComponent has created these controls.
            label1.Content = LanguageTool.GetVocabular("_WarningMessage");
            button1.Content = LanguageTool.GetVocabular("_Yes");
            button2.Content = LanguageTool.GetVocabular("_No");
            this.Title = LanguageTool.GetVocabular("_Warning");
        }
    }
}
