/*
 * Collects video files dropped onto a list, lets the user set each queued video's prefix, number,
 * two-digit flag, 3D flag and quality, and then hands the whole queue to a BackgroundWorker that
 * runs Converter on the videos one after another. Each list entry's Tag holds its Video object.
 * The Selected tab's handlers edit the Video of the currently selected entry in place, so the list
 * selection is state shared between the list and those controls. The language, the output folder
 * and the default quality are kept in plain files named "language", "path" and "quality" in the
 * working directory. The constructor reads them, and the code writes them back when they change or
 * when the window closes. An asynchronous download compares a remote version line against Version,
 * and conversion progress is scaled to 0–1000 and mirrored to the Windows taskbar where that is
 * supported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.Net;
using System.Net.Mime;


namespace TorlaVia.VideoConverter
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {

        //Background Worker für Threading
        BackgroundWorker BW;
        //Taskbarmanager für Windows7-Taskbar-Interaktion
        TaskbarManager TM;
        //Zähler
        int Counter = 1;
        //Converter-Version
        string Version = "2.5";

        //MainWindow-Konstruktor
        public MainWindow()
        {
            //Hier wird sichergestellt, dass die Componenten geladen sind
            InitializeComponent();
            
            //LanguageTool wird auf Englisch gesetzt
            LanguageTool.LoadLanguage("English");
            //Überprüfung auf letzte Spracheinstellung
            if (File.Exists("language"))
            {
                // English is loaded first, so there is a vocabulary even when no saved choice
                // exists. The file's first line holds the name that ComboBox_SelectionChanged_1
                // wrote there.
                StreamReader _SR = new StreamReader("language");
                LanguageTool.LoadLanguage(_SR.ReadLine());
                _SR.Close();
            }
            //GUI-Sprache ändern
            ApplyLanguage();
            //Updatecheck
            CheckUpdate();

            //Speicherdatei auf letzten Output überprüfen
            if (File.Exists("path"))
            {
                // The first line is the folder last saved by the Browse button, which rewrites
                // this file on every click.
                StreamReader SR = new StreamReader("path");
                _TextBox_Output.Text = SR.ReadLine();
                SR.Close();
            }

            //Speicherdatei auf letzte Qualität überprüfen
            if (File.Exists("quality"))
            {
                // Parses the slider value that Window_Closing wrote with SW.Write back into an
                // integer.
                StreamReader SR = new StreamReader("quality");
                _Slider_Default_Quality.Value = Convert.ToInt32(SR.ReadLine());
                SR.Close();
            }
            // GetFiles returns paths that start with "TRANSLATIONS\", which is 13 characters, so
            // Substring(13) leaves the bare file name. That name is what
            // ComboBox_SelectionChanged_1 passes to LoadLanguage and saves.
            foreach (string file in Directory.GetFiles("TRANSLATIONS"))
            {
                _LanguageBox.Items.Add(file.Substring(13));
            }
        }

        //Methode, um GUI-Elemente zu übersetzen
        public void ApplyLanguage()
        {
            //Main
            button.Content = LanguageTool.GetVocabular("_Convert");
            // Every label is fetched again from LanguageTool here, so calling this after
            // LoadLanguage retranslates the whole window.
            _TXT_Output.Text = LanguageTool.GetVocabular("_Output");
            _Button_Browse.Content = LanguageTool.GetVocabular("_Browse");
            _Button_Open.Content = LanguageTool.GetVocabular("_Open");

            //TabControl
            tabItem.Header = LanguageTool.GetVocabular("_Selected");
            tabItem1.Header = LanguageTool.GetVocabular("_Default");
            tabItem2.Header = LanguageTool.GetVocabular("_General");
            _TXT_SelectedInfo.Text = LanguageTool.GetVocabular("_SelectedInfo");
            // The Selected and Default tabs use the same vocabulary keys for their matching
            // labels.
            _TXT_Selected_Prefix.Text = LanguageTool.GetVocabular("_VideoPrefix");
            _TXT_Default_Prefix.Text = LanguageTool.GetVocabular("_VideoPrefix");
            _TXT_DefaultInfo.Text = LanguageTool.GetVocabular("_DefaultInfo");
            _TXT_Generalnfo.Text = LanguageTool.GetVocabular("_GeneralInfo");
            _TXT_Selected_Number.Text = LanguageTool.GetVocabular("_VideoNumber");
            _TXT_Default_Number.Text = LanguageTool.GetVocabular("_VideoNumber");
            _CheckBox_Default_2Digits.Content = LanguageTool.GetVocabular("_LongVideo");
            _CheckBox_Selected_2Digits.Content = LanguageTool.GetVocabular("_LongVideo");
            _TXT_Selected_Quality.Text = LanguageTool.GetVocabular("_VideoQuality");
            _TXT_Default_Quality.Text = LanguageTool.GetVocabular("_VideoQuality");
            _txt_sel_quality.Text = LanguageTool.GetVocabular("_QualityText");
            _txt_def_quality.Text = LanguageTool.GetVocabular("_QualityText");
            _Checkbox_Default_3D.Content = LanguageTool.GetVocabular("_3DVideo");
            _Checkbox_Selected_3D.Content = LanguageTool.GetVocabular("_3DVideo");
            _TXT_Threads.Text = LanguageTool.GetVocabular("_Threads");
            // The progress text block shows the credits text until a conversion overwrites it with
            // progress or the finished message.
            _TextBlock_Progress.Text = LanguageTool.GetVocabular("_Credits");
            _TXT_Volume.Text = LanguageTool.GetVocabular("_Volume");
            _Checkbox_Preview.Content = LanguageTool.GetVocabular("_Preview");
            _Checkbox_SBS.Content = LanguageTool.GetVocabular("_SideBySide");
            _CheckBox_Fonts.Content = LanguageTool.GetVocabular("_Fonts");
            _TXT_Subtitle.Text = LanguageTool.GetVocabular("_Subtitle");
            _CheckBox_Stretch.Content = LanguageTool.GetVocabular("_Stretch");
            
            //Aktualisierung der Kernanzahl
            if (_Slider_Default_Threads.Value == 1)
            {
                // The singular key is used only for exactly one thread. This repeats the logic of
                // _Slider_Default_Threads_ValueChanged, so a language change also retranslates the
                // core count.
                _TXT_Cores.Text = _Slider_Default_Threads.Value + " " + LanguageTool.GetVocabular("_Core");
            }
            else _TXT_Cores.Text = _Slider_Default_Threads.Value + " " + LanguageTool.GetVocabular("_Cores");
        }

        //Methode, um nach Update zu suchen
        public void CheckUpdate()
        {
            // The old file is removed first, so the File.Exists check in the completed handler
            // cannot pick up a copy left by an earlier run.
            File.Delete("version");
            WebClient webClient = new WebClient();
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
            // The download runs asynchronously. The constructor carries on, and
            // webClient_DownloadFileCompleted reads the file once the download finishes.
            webClient.DownloadFileAsync(new System.Uri(@"https://updates.example/Important/VideoUpdate.txt"), "version");
        }
        //Methode, welche ausgeführt wird, sobald der Download abgeschlossen ist
        void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (File.Exists("version") && e.Cancelled == false)
            {
                TextReader Reader = new StreamReader("version");

                // The first line is compared as plain text, so any difference counts as an update.
                // For example, both "2.6" and "2.4" differ from "2.5".
                string UpdateVersion = Reader.ReadLine();

                
                if (UpdateVersion != Version && UpdateVersion != null)
                {
                    // The reads must come in this order. The second line becomes the first
                    // argument and everything after it becomes the second.
                    UpdateMessage UM = new UpdateMessage(Reader.ReadLine(), Reader.ReadToEnd());
                    UM.Show();
                }
                // The reader is closed only after UpdateMessage has received its arguments,
                // because both of them are read from it.
                Reader.Close();
            }
        }

        /// <summary>
        /// Keeps the default number to three characters, or to two when the two-digit box is
        /// checked. For example, "1234" becomes "123", and then "12". Setting Text raises this
        /// handler again, but the shortened text passes both checks.
        /// </summary>
        private void _TextBox_Default_Number_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (_TextBox_Default_Number.Text.Length > 3)
            {
                _TextBox_Default_Number.Text = _TextBox_Default_Number.Text.Substring(0, 3);
            }
            // The null check covers the handler firing while the XAML is still loading, before the
            // checkbox field is assigned.
            if (_CheckBox_Default_2Digits != null && _TextBox_Default_Number.Text.Length > 2 && _CheckBox_Default_2Digits.IsChecked == true)
            {
                _TextBox_Default_Number.Text = _TextBox_Default_Number.Text.Substring(0, 2);
            }
        }

        /// <summary>
        /// Cuts the default prefix to three characters. Any exception is only written to the
        /// console.
        /// </summary>
        private void _TextBox_Default_Prefix_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                if (_TextBox_Default_Prefix.Text.Length > 3)
                {
                    _TextBox_Default_Prefix.Text = _TextBox_Default_Prefix.Text.Substring(0, 3);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Applies the same length limits as the default number box, then stores the result in the
        /// selected Video. Empty or non-numeric text makes Convert.ToInt32 throw; the catch
        /// swallows it, so the Video keeps its previous number.
        /// </summary>
        private void _TextBox_Selected_Number_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_TextBox_Selected_Number.Text.Length > 3)
                {
                    _TextBox_Selected_Number.Text = _TextBox_Selected_Number.Text.Substring(0, 3);
                }
                if (_CheckBox_Selected_2Digits != null && _TextBox_Selected_Number.Text.Length > 2 && _CheckBox_Selected_2Digits.IsChecked == true)
                {
                    _TextBox_Selected_Number.Text = _TextBox_Selected_Number.Text.Substring(0, 2);
                }
                (((_ListBox_Videos.SelectedItem as ListBoxItem).Tag) as Video).Number = Convert.ToInt32(_TextBox_Selected_Number.Text);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Cuts the prefix to three characters and writes it straight into the selected Video, so
        /// each keystroke updates the queued entry.
        /// </summary>
        private void _TextBox_Selected_Prefix_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_TextBox_Selected_Prefix.Text.Length > 3)
            {
                _TextBox_Selected_Prefix.Text = _TextBox_Selected_Prefix.Text.Substring(0, 3);
            }
            (((_ListBox_Videos.SelectedItem as ListBoxItem).Tag) as Video).Prefix = _TextBox_Selected_Prefix.Text;
        }

        /// <summary>
        /// Checking the box cuts an existing longer number to its first two digits. For example,
        /// "123" becomes "12".
        /// </summary>
        private void _CheckBox_Default_2Digits_Checked(object sender, RoutedEventArgs e)
        {
            if (_TextBox_Default_Number.Text.Length > 2 && _CheckBox_Default_2Digits.IsChecked == true)
            {
                _TextBox_Default_Number.Text = _TextBox_Default_Number.Text.Substring(0, 2);
            }
        }

        /// <summary>
        /// Also stores the flag in the selected Video. Convert.ToBoolean turns a null IsChecked
        /// into false.
        /// </summary>
        private void _CheckBox_Selected_2Digits_Checked(object sender, RoutedEventArgs e)
        {
            if (_TextBox_Selected_Number.Text.Length > 2 && _CheckBox_Selected_2Digits.IsChecked == true)
            {
                _TextBox_Selected_Number.Text = _TextBox_Selected_Number.Text.Substring(0, 2);
            }
            (((_ListBox_Videos.SelectedItem as ListBoxItem).Tag) as Video).TwoDigits = Convert.ToBoolean(_CheckBox_Selected_2Digits.IsChecked);
        }

        //Kernanzahl-Slider wird Prozessoren angepasst
        private void _Slider_Default_Threads_Initialized(object sender, EventArgs e)
        {
            // The slider's top end and its starting value both equal the logical processor count.
            // For example, on a machine that reports 8 processors the slider starts at 8.
            _Slider_Default_Threads.Maximum = Environment.ProcessorCount;
            _Slider_Default_Threads.Value = Environment.ProcessorCount;
        }

        //Drag and Drop hinzufügen
        private void ListBox_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // Drags that carry no file paths are shown as not droppable.
            if (!e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
                e.Effects = System.Windows.DragDropEffects.None;
        }

        /// <summary>
        /// Each dropped path that is an existing file becomes a Video built from the Default tab's
        /// settings. Folders fail File.Exists and are skipped.
        /// </summary>
        private void ListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);

                foreach (string file in files)
                {
                    if (File.Exists(file))
                    {
                        ListBoxItem LBI = new ListBoxItem();
                        Video V = new Video();
                        V.Path = file;
                        V.ThreeD = (bool)_Checkbox_Default_3D.IsChecked;
                        V.Prefix = _TextBox_Default_Prefix.Text;
                        // An empty or non-numeric box counts as 0, the box's default.
                        int.TryParse(_TextBox_Default_Number.Text, out V.Number);
                        // The default number advances after each file. Dropping three files while
                        // the box holds 5 numbers them 5, 6 and 7 and leaves 8 in the box. With
                        // the two-digit box checked, a 99 turns into "100", which the TextChanged
                        // handler cuts to "10".
                        _TextBox_Default_Number.Text = (V.Number + 1).ToString();
                        V.TwoDigits = Convert.ToBoolean(_CheckBox_Default_2Digits.IsChecked);
                        V.Quality = Convert.ToInt32(_Slider_Default_Quality.Value);
                        // The Tag carries the Video that the Selected tab's handlers and the
                        // Convert button read; the list only displays the path.
                        LBI.Tag = V;    
                        LBI.Content = V.Path;
                        _ListBox_Videos.Items.Add(LBI);
                    }
                }
            }
            else e.Effects = System.Windows.DragDropEffects.None;
            
            // The list's background turns white once at least one video is queued.
            if(_ListBox_Videos.Items.Count > 0)
            {
                _ListBox_Videos.Background = new SolidColorBrush(Colors.White);
            }

        }

        //Videos mit Delete löschen
        private void _ListBox_Videos_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Delete removes the selected entry and selects whatever now sits at the same index,
            // or the previous entry if the last one was removed. For example, deleting index 2 of
            // three entries selects the new index 1. Deleting the only entry leaves no selection,
            // which SelectionChanged handles.
            if (e.Key == Key.Delete)
            {
                if (_ListBox_Videos.SelectedItem != null)
                {
                    int Index = _ListBox_Videos.Items.IndexOf(_ListBox_Videos.SelectedItem);
                    _ListBox_Videos.Items.Remove(_ListBox_Videos.SelectedItem);
                    if (_ListBox_Videos.Items.Count > Index)
                    {
                        _ListBox_Videos.SelectedItem = _ListBox_Videos.Items[Index];
                    }
                    else if (_ListBox_Videos.Items.Count > 0)
                    {
                        _ListBox_Videos.SelectedItem = _ListBox_Videos.Items[Index - 1];
                    }
                }
            }
        }

        //SelectedTabitem aktualisieren, falls Selektion wechselt
        private void _ListBox_Videos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ListBox_Videos.SelectedItem != null)
            {
                // A selection enables the Selected tab and switches to it, then copies the Video's
                // fields into its controls. The change handlers of those controls write the same
                // values back into this Video.
                tabItem.IsEnabled = true;
                tabItem.IsSelected = true;
                Video V = (Video)(_ListBox_Videos.SelectedItem as ListBoxItem).Tag;
                _TextBox_Selected_Prefix.Text = V.Prefix;
                // The number is read first: checking the two-digit box cuts the number still in the
                // box (the previous video's) and writes it into this one; the number line restores it.
                int Number = V.Number;
                _CheckBox_Selected_2Digits.IsChecked = V.TwoDigits;
                _TextBox_Selected_Number.Text = Number + "";
                _Checkbox_Selected_3D.IsChecked = V.ThreeD;
                _Slider_Selected_Quality.Value = V.Quality;
            }
            else
            {
                // With nothing selected, the Selected tab is disabled and the Default tab is
                // shown.
                tabItem.IsEnabled = false;
                tabItem1.IsSelected = true;
            }
        }

        //Qualitätswert für Selektiertes Element aktualisieren
        private void _Slider_Selected_Quality_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Writes only while an entry is selected. When SelectionChanged sets the slider, this
            // stores the video's own value back into it.
            if (_ListBox_Videos.SelectedItem != null)
            {
                (((_ListBox_Videos.SelectedItem as ListBoxItem).Tag) as Video).Quality = Convert.ToInt32(_Slider_Selected_Quality.Value);
            }
        }

        //Output-Browsebutton
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The dialog only changes the box on OK.
            FolderBrowserDialog FB = new FolderBrowserDialog();
            if (FB.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _TextBox_Output.Text = FB.SelectedPath;
            }
            // The "path" file is rewritten on every click, even after a cancel, with whatever the
            // box holds.
            StreamWriter SW = new StreamWriter("path");
            SW.WriteLine(_TextBox_Output.Text);
            SW.Close();
        }

        //Output-Openbutton
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Starting a process with a folder path opens that folder in the shell. An empty box
            // opens the current directory instead, and a folder that doesn't exist does nothing.
            Process P = new Process();
            if (Directory.Exists(_TextBox_Output.Text))
            {
                P.StartInfo.FileName = _TextBox_Output.Text;
                P.Start();
            }
            else if (_TextBox_Output.Text == "")
            {
                P.StartInfo.FileName = Environment.CurrentDirectory;
                P.Start();
            }
        }

        //Convert-Button
        private void button_Click_2(object sender, RoutedEventArgs e)
        {
            // An empty queue does nothing.
            if (_ListBox_Videos.Items.Count > 0)
            {
                progressBar1.Value = 0;
                // BW_ProgressChanged scales its progress to this 0–1000 range.
                progressBar1.Maximum = 1000;
                // The window stays disabled until BW_RunWorkerCompleted runs, so the queue and
                // settings cannot be edited during a conversion.
                Window.IsEnabled = false;

                ParameterList PL = new ParameterList();
                PL.Threads = Convert.ToInt32(_Slider_Default_Threads.Value);
                PL.Path = _TextBox_Output.Text;
                PL.Videos = new List<Video>();
                PL.Volume = Convert.ToInt16(slider1.Value);
                PL.Preview = (bool)_Checkbox_Preview.IsChecked;
                PL.SBS = (bool)_Checkbox_SBS.IsChecked;
                PL.getFonts = (bool)_CheckBox_Fonts.IsChecked;
                // An empty or non-numeric subtitle number leaves 0.
                int.TryParse(_TextBox_SubNumber.Text, out PL.SubNumber);
                PL.Stretched = _CheckBox_Stretch.IsChecked.Value;
                
                // The list holds the same Video objects as the entries' Tags.
                foreach (ListBoxItem LBI in _ListBox_Videos.Items)
                {
                    PL.Videos.Add(LBI.Tag as Video);
                }
                // A new worker is made for each run. The BW field is also checked by
                // Window_Closing and passed to ConvertVideo.
                BW = new BackgroundWorker();
                BW.WorkerReportsProgress = true;
                BW.WorkerSupportsCancellation = true;
                BW.DoWork += new DoWorkEventHandler(BW_DoWork);
                BW.ProgressChanged += new ProgressChangedEventHandler(BW_ProgressChanged);
                BW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BW_RunWorkerCompleted);
                // The ParameterList reaches BW_DoWork as e.Argument.
                BW.RunWorkerAsync(PL);
            }
            
        }

        //Konvertierungsende-Methode (Fenster wird wieder freigegeben, Abschlussnachricht wird angezeigt.
        //Außerdem wird die Taskbar gesetzt, falls das Betriebssystem Taskbar-Support hat.
        void BW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The window is re-enabled on both paths, failure and success.
            Window.IsEnabled = true;
            // A conversion that threw keeps its queue and says why, in place of the success message.
            if (e.Error != null)
            {
                if (TaskbarManager.IsPlatformSupported)
                {
                    TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Error);
                }
                System.Windows.MessageBox.Show(e.Error.Message);
                return;
            }
            // On success the bar and the taskbar are filled to their maximum and the queue is
            // emptied.
            _TextBlock_Progress.Text = LanguageTool.GetVocabular("_AllConverted");
            progressBar1.Value = progressBar1.Maximum;
            if (TaskbarManager.IsPlatformSupported)
            {
                TM = TaskbarManager.Instance;
                TM.SetProgressState(TaskbarProgressBarState.Normal);
                TM.SetProgressValue(Convert.ToInt32(progressBar1.Maximum), Convert.ToInt32(progressBar1.Maximum));
            }
            _ListBox_Videos.IsManipulationEnabled = true;
            // Clearing the items also clears the selection, which disables the Selected tab
            // through SelectionChanged.
            _ListBox_Videos.Items.Clear();
        }

        //Methode, welche für die Aktualisierung der Fortschrittsanzeige zuständig ist
        void BW_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each video gets a share of 1000 divided by the queue length, in integer arithmetic.
            // The finished videos (Counter − 1) each count as a full share, and the current report
            // adds its value divided by the queue length. For example, with 3 videos, Counter 2
            // and a report of 300: 333 × 1 + 100 = 433.
            progressBar1.Value = 1000 / _ListBox_Videos.Items.Count * (Counter - 1) + e.ProgressPercentage / _ListBox_Videos.Items.Count;
            _TextBlock_Progress.Text = LanguageTool.GetVocabular("_Converting") + " " + Counter + "/" + _ListBox_Videos.Items.Count;

            // The taskbar mirrors the window's progress bar on the same 0–1000 scale.
            if (TaskbarManager.IsPlatformSupported)
            {
                TM = TaskbarManager.Instance;
                TM.SetProgressState(TaskbarProgressBarState.Normal);
                TM.SetProgressValue(Convert.ToInt32(progressBar1.Value), Convert.ToInt32(progressBar1.Maximum));
            }
        }

        //Methode, welche für die Konvertierung zuständig ist
        void BW_DoWork(object sender, DoWorkEventArgs e)
        {
            // One Converter handles every video, each of which receives the shared worker. An
            // exception ends the loop and arrives in BW_RunWorkerCompleted as e.Error.
            Converter C = new Converter();
            Counter = 1;
            foreach (Video Video in (e.Argument as ParameterList).Videos)
            {
                C.ConvertVideo(Video, e.Argument as ParameterList, BW);
                // Counter is raised before the zero report, so after each video the bar moves to
                // the start of the next share.
                Counter++;
                BW.ReportProgress(0);
            }
        }

        void P_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            // Shows each received output line in a message box.
            System.Windows.MessageBox.Show(e.Data);
        }

        //Methode, die aufgerufen wird, wenn das Fenster geschlossen wird.
        //Speichert Qualitäswert in Datei ab.
        //Außerdem wird vor dem Schließen nachgefragt, falls gerade noch konvertiert wird.
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing during a running conversion asks for confirmation through CloseWarning. Only
            // a true dialog result lets the window close.
            if (BW != null && BW.IsBusy)
            {
                CloseWarning CW = new CloseWarning();
                if (!(bool)CW.ShowDialog())
                {
                    e.Cancel = true;
                }
            }
            // The default quality is saved only when the close goes ahead. It is written as the
            // slider's text and parsed back by the constructor.
            if (!e.Cancel)
            {
                StreamWriter SW = new StreamWriter("quality");
                SW.Write(_Slider_Default_Quality.Value);
                SW.Close();
            }
        }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null checks cover the handler firing during XAML loading. The label then shows
            // the value, for example "80%".
            if(slider1 != null && _txt_vol != null)
            {
                _txt_vol.Text = slider1.Value + "%";
            }
        }

        private void _Slider_Default_Threads_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null checks cover the handler firing during XAML loading. The label uses the
            // same singular/plural rule as ApplyLanguage.
            if (_Slider_Default_Threads != null && _TXT_Cores != null)
            {
                if (_Slider_Default_Threads.Value == 1)
                {
                    _TXT_Cores.Text = _Slider_Default_Threads.Value + " " + LanguageTool.GetVocabular("_Core");
                }
                else _TXT_Cores.Text = _Slider_Default_Threads.Value + " " + LanguageTool.GetVocabular("_Cores");
            }
        }

        private void _Checkbox_Selected_3D_Checked(object sender, RoutedEventArgs e)
        {
            // Stores the 3D flag in the selected Video. A null IsChecked becomes false.
            if (_ListBox_Videos.SelectedItem != null)
            {
                (((_ListBox_Videos.SelectedItem as ListBoxItem).Tag) as Video).ThreeD = Convert.ToBoolean(_Checkbox_Selected_3D.IsChecked);
            }
        }

        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Loads the chosen translation file name and retranslates the window, then saves the
            // name so the constructor restores it on the next start.
            LanguageTool.LoadLanguage(_LanguageBox.SelectedItem as string);
            ApplyLanguage();
            StreamWriter SW = new StreamWriter("language");
            SW.WriteLine(_LanguageBox.SelectedItem as string);
            SW.Close();
        }

        private void TabControl_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {

        }

    }

}
