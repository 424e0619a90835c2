/*
 * Converts one video into a series of 600-second AVI parts by running the external ffprobe,
 * mkvextract and ffmpeg programs and parsing their error output. ConvertVideo first extracts the
 * chosen subtitle track to subs.ass, and optionally the font attachments. It then re-encodes the
 * whole input once into CURRENT.AVI with scaling, padding, volume and burned-in subtitles, and
 * finally cuts CURRENT.AVI into parts. The methods share state through instance fields:
 * getSplitArgument records each output path in lastpart, and RunFFmpeg reports progress through
 * the worker that ConvertVideo stores, so ConvertVideo must be the entry point. Intermediates use
 * fixed names in the current directory, and ffprobe and ffmpeg output goes to one shared log.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Windows;

namespace TorlaVia.VideoConverter
{
    class Converter
    {
        /// <summary>
        /// Opened once for the whole process; every conversion appends to the same writer, which
        /// flushes each line so that nothing is lost at exit.
        /// </summary>
        static TextWriter TW = new StreamWriter("log") { AutoFlush = true };
        /// <summary>
        /// Assigned by ConvertVideo; RunFFmpeg reports progress through it, so it must be set
        /// before any ffmpeg run.
        /// </summary>
        private BackgroundWorker BW;
        /// <summary>
        /// Full path of the newest split output, set by getSplitArgument and read by ConvertVideo
        /// to decide whether to cut another part.
        /// </summary>
        private string lastpart;

        public void ConvertVideo(Video video, ParameterList parameters,BackgroundWorker BW)
        {
            this.BW = BW;
            // parameters.SubNumber is 1-based: 1 picks the first subtitle stream ffprobe lists.
            if (GetSubtitles(video.Path, parameters.SubNumber))
            {
                video.Subtitles = true;
                if (parameters.getFonts)
                {
                    GetFonts(video.Path);
                }
            }
            // The argument reads video.Subtitles, so subtitle extraction has to come first; the
            // split step then only cuts this already scaled file.
            RunFFmpeg(getPreConversionArgument(video, parameters.Threads, parameters.Volume, parameters.Preview,parameters.Stretched));
            int part = 1;
            // Each pass cuts the next 600-second window, and the loop stops at the first part of
            // 500000 bytes or less, which is then deleted. getSplitArgument has to run before
            // GetFileSize because it sets lastpart, and FileInfo.Length throws if ffmpeg wrote no
            // file.
            do
            {
                
                RunFFmpeg(getSplitArgument(video, part, parameters.Threads, parameters.Path));
                part++;
            } while (GetFileSize(lastpart) > 500000);
            File.Delete(lastpart);
            Clean();
        }
        /// <summary>
        /// Removes the fixed-name intermediates from the current directory once all parts are
        /// written.
        /// </summary>
        private void Clean()
        {
            if (File.Exists("subs.ass"))
            {
                File.Delete("subs.ass");
            }
            if (File.Exists("CURRENT.AVI"))
            {
                File.Delete("CURRENT.AVI");
            }
            if (File.Exists("1.ttf"))
            {
                File.Delete("1.ttf");
            }
            if (File.Exists("2.ttf"))
            {
                File.Delete("2.ttf");
            }
            if (File.Exists("3.ttf"))
            {
                File.Delete("3.ttf");
            }
            if (File.Exists("4.ttf"))
            {
                File.Delete("4.ttf");
            }
            if (File.Exists("5.ttf"))
            {
                File.Delete("5.ttf");
            }
        }
        /// <summary>
        /// Asks mkvextract for attachment IDs 1 to 4, because the loop stops below 5, and saves
        /// each one as its ID plus .ttf. Each font file found is then opened with its shell
        /// handler, one at a time. The method waits for each one so the user can install it before
        /// ffmpeg draws the subtitles.
        /// </summary>
        private void GetFonts(string path)
        {
            for (int i = 1; i < 5; i++)
            {
                Process process = new Process();
                process.StartInfo.FileName = "MKVEXTRACT\\mkvextract.exe";
                process.StartInfo.Arguments = " attachments \""+path+"\" " +i+":"+i+".ttf";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                process.WaitForExit();
                process.Dispose();
            }
            // The install prompt appears only when the first attachment was extracted.
            if (File.Exists("1.ttf"))
            {
                System.Windows.Forms.MessageBox.Show("Please install all appearing fonts!");
                using (Process font = Process.Start(new ProcessStartInfo("1.ttf"))) font.WaitForExit();
            }
            if (File.Exists("2.ttf"))
            {
                using (Process font = Process.Start(new ProcessStartInfo("2.ttf"))) font.WaitForExit();
            }
            if (File.Exists("3.ttf"))
            {
                using (Process font = Process.Start(new ProcessStartInfo("3.ttf"))) font.WaitForExit();
            }
            if (File.Exists("4.ttf"))
            {
                using (Process font = Process.Start(new ProcessStartInfo("4.ttf"))) font.WaitForExit();
            }
            if (File.Exists("5.ttf"))
            {
                using (Process font = Process.Start(new ProcessStartInfo("5.ttf"))) font.WaitForExit();
            }
        }
        /// <summary>
        /// Extracts the number-th subtitle stream that ffprobe lists to subs.ass and returns
        /// whether it did. number counts down on each line containing "Subtitle", and extraction
        /// happens on the line where it is still 1. For example, number 2 goes from 2 to 1 at the
        /// first subtitle line and extracts at the second. A number of 0 or less, or one above the
        /// stream count, extracts nothing and returns false.
        /// </summary>
        private bool GetSubtitles(string path, int number)
        {
            bool Subtitles = false;
            string line = "";
            Process ffprobe = new Process();
            // Always the x86 build, unlike RunFFmpeg, which picks by OS bitness.
            ffprobe.StartInfo.FileName = "FFMPEG\\x86\\ffprobe.exe";
            ffprobe.StartInfo.Arguments = " \"" + path + "\"";
            ffprobe.StartInfo.UseShellExecute = false;
            ffprobe.StartInfo.CreateNoWindow = true;
            ffprobe.StartInfo.RedirectStandardError = true;
            ffprobe.Start();
            // ffprobe prints its stream listing on stderr, which is read to the end before
            // WaitForExit so the redirected pipe cannot fill and block the child.
            while (!ffprobe.StandardError.EndOfStream)
            {

                TW.WriteLine(line);
                line = ffprobe.StandardError.ReadLine();
                if (line.Contains("Subtitle"))
                {
                    if (number == 1)
                    {
                        Subtitles = true;
                        Process mkvextract = new Process();
                        mkvextract.StartInfo.FileName = "MKVEXTRACT\\mkvextract.exe";
                        // Reads the track ID from the single character after "#0" and its
                        // separator of the ffprobe stream line ("Stream #0:2" or "Stream #0.2"),
                        // so only track IDs 0 to 9 can be selected.
                        mkvextract.StartInfo.Arguments = " tracks \"" + path + "\" " + line.Substring(line.IndexOf("#0") + 3, 1) + ":subs.ass";
                        mkvextract.StartInfo.UseShellExecute = false;
                        mkvextract.StartInfo.CreateNoWindow = true;
                        mkvextract.StartInfo.RedirectStandardError = true;
                        mkvextract.Start();
                        mkvextract.WaitForExit();
                        mkvextract.Dispose();
                        // Moving number to 0 here means any later subtitle lines are skipped.
                        number--;
                    }
                    else
                    {
                        number--;
                    }
                }
            }
            ffprobe.WaitForExit();
            ffprobe.Dispose();
            return Subtitles;
        }

        /// <summary>
        /// Runs ffmpeg with the given argument, logging the argument and each stderr line. The
        /// input length from the "Duration" line becomes the denominator for later "time=" values,
        /// and lines that fail to parse are skipped by the empty catches. Returns that length in
        /// whole seconds, or 0 if none was parsed.
        /// </summary>
        private double RunFFmpeg(string Argument)
        {
            TW.WriteLine(Argument);
            double duration = 0;
            string line = "";
            Process ffmpeg = new Process();
            if (!Environment.Is64BitOperatingSystem)
            {
                ffmpeg.StartInfo.FileName = "FFMPEG\\x86\\ffmpeg.exe";
            }
            else
            {
                ffmpeg.StartInfo.FileName = "FFMPEG\\x64\\ffmpeg.exe";
            }
            ffmpeg.StartInfo.Arguments = Argument;
            ffmpeg.StartInfo.UseShellExecute = false;
            ffmpeg.StartInfo.CreateNoWindow = true;
            ffmpeg.StartInfo.RedirectStandardError = true;
            ffmpeg.Start();
            while (!ffmpeg.StandardError.EndOfStream)
            {

                TW.WriteLine(line);
                line = ffmpeg.StandardError.ReadLine();
                if (line.Contains("Duration"))
                {
                    try
                    {
                        // Fixed offsets match ffmpeg's "  Duration: HH:MM:SS.cc" line, where two
                        // spaces plus "Duration: " put the hours at 12; "  Duration: 01:02:03.45"
                        // gives 3723, dropping the fraction.
                        double h = Convert.ToInt32(line.Substring(12, 2));
                        double m = Convert.ToInt32(line.Substring(15, 2));
                        double s = Convert.ToInt32(line.Substring(18, 2));
                        duration = h * 3600 + m * 60 + s;
                    }
                    catch
                    {
                    }
                }
                if (line.Contains("frame="))
                {
                    try
                    {
                        // Hours, minutes and seconds sit 5, 8 and 11 characters after "time",
                        // which skips "time=".
                        double h = Convert.ToInt32(line.Substring(line.IndexOf("time") + 5, 2));
                        double m = Convert.ToInt32(line.Substring(line.IndexOf("time") + 8, 2));
                        double s = Convert.ToInt32(line.Substring(line.IndexOf("time") + 11, 2));
                        // Progress is in thousandths of the duration: time=00:10:00 against 3723
                        // seconds reports 161.
                        BW.ReportProgress((int)(((h * 3600 + m * 60 + s) / duration)*1000));
                    }
                    catch
                    {
                    }
                }
            }
            ffmpeg.WaitForExit();
            ffmpeg.Dispose();
            return duration;
        }
        private long GetFileSize(string _FileName)
        {
            FileInfo fInfo = new FileInfo(_FileName);
            return fInfo.Length;
        }
        /// <summary>
        /// Builds the one pass that re-encodes the source to CURRENT.AVI as 24 fps MJPEG with IMA
        /// ADPCM stereo sound. The picture is scaled to at most 400 wide and 240 tall with its
        /// aspect kept, or 800 wide for ThreeD, then padded to the full frame unless isStretched is
        /// set.
        /// </summary>
        public string getPreConversionArgument(Video video,int threadcount,int volume,bool isPreview,bool isStretched)
        {
            string Overwrite = " -y ";
            string Begin = "";
            string Threads = "-threads " + threadcount + " ";
            string Input = "-i \"" + video.Path + "\" ";
            // ffmpeg's -vol 256 leaves the level unchanged, so volume acts as a percentage: 100
            // gives 256 and 50 gives 128.
            string Encoding = "-vol " + Convert.ToInt32(volume * 2.56) + " -r 24 -vsync 1 -vcodec mjpeg -q 5 -acodec adpcm_ima_wav -async 1 -ac 2 ";
            // The escaped comma keeps ffmpeg reading it inside min() and not as a filter
            // separator; a 16:9 source becomes 400x225 and a 4:3 source 320x240.
            string Scale = "-vf scale=min(400\\,240*a):-1";
            string Extend = "";
            if (!isStretched)
            {
                // Centers the picture, so 400x225 gets (240-225)/2 rows above and 320x240 gets 40
                // columns at each side.
                Extend = ",pad=400:240:abs(ow-iw)/2:abs(oh-ih)/2";
            }
            if (video.ThreeD)
            {
                Scale = "-vf scale=min(800\\,240*a):-1";
                if (!isStretched)
                {
                    Extend = ",pad=800:240:abs(ow-iw)/2:abs(oh-ih)/2";
                }
            }
            string Subtitles = " ";
            if (isPreview)
            {
                // Because this comes before -i, it limits reading to the first 300 seconds of the
                // input.
                Begin = "-t 300 ";
            }
            if (video.Subtitles)
            {
                // This continues the -vf chain, so subtitles are drawn after scaling and padding,
                // using the subs.ass that GetSubtitles wrote.
                Subtitles = ",ass=subs.ass ";
            }
            string Output = "CURRENT.AVI";
            return Overwrite + Begin + Threads + Input + Encoding + Scale + Extend + Subtitles + Output;
        }
        /// <summary>
        /// Builds the ffmpeg argument for one 600-second part of CURRENT.AVI and stores the part's
        /// path in lastpart; part 1 starts at 0 s and part 3 at 1200 s.
        /// </summary>
        public string getSplitArgument(Video video,int part, int threadcount,string folder)
        {
            
            string outputfile;
            string Begin = " -ss " + (part-1)* 600 + " -t 600 ";
            string Overwrite = "-y ";
            string Threads = "-threads " + threadcount + " ";
            string Input = "-i CURRENT.AVI ";
            if (video.ThreeD)
            {
                // Splits the 800-wide frame into the left and right 400x240 halves, written as two
                // video streams with the sound.
                Input = "-i \"CURRENT.AVI\" -filter_complex \"[0:v]crop=400:240:0:0[l];[0:v]crop=400:240:400:0[r]\" -map [l] -map [r] -map 0:a? ";
            }
            // The same encoding as the pre-conversion, without volume or filters, so the parts
            // keep CURRENT.AVI's frame.
            string Encoding = "-r 24 -vsync 1 -vcodec mjpeg -q 5" +
                " -acodec adpcm_ima_wav -async 1 -ac 2 ";
            // An empty folder sends the parts to Output under the current directory.
            if (folder == "")
            { outputfile = System.Environment.CurrentDirectory + "\\Output\\" + video.Prefix + "_"; }
            else
            { outputfile = folder + "\\" + video.Prefix + "_"; }
            string nr = video.Number.ToString();
            // Number is zero-padded to 2 digits with TwoDigits or to 3 without it, and with
            // TwoDigits a part below 10 gets a leading zero. For Prefix ABC, Number 5 and part 3,
            // this gives ABC_0503.AVI with TwoDigits and ABC_0053.AVI without.
            int digits = 2;
            if(!video.TwoDigits)
            {
                digits = 3;
            }
            while(nr.Length < digits)
            {
                nr = "0" + nr;
            }
            
            outputfile = outputfile + nr;
            if(video.TwoDigits && part < 10){
                outputfile = outputfile + "0";
            }
            outputfile = outputfile + part;
            outputfile += ".AVI";
            lastpart = outputfile;
            string Output = "\"" + outputfile + "\"";
            return Begin + Overwrite + Threads + Input + Encoding + Output;
        }
    }
}
