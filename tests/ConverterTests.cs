/*
 * Runs Converter end to end against the real ffmpeg tools in the shared working directory, and
 * checks the argument strings it builds. The whole-conversion tests make a clip with ffmpeg,
 * convert it through Convert with a ParameterList from Settings, and read the finished AVI back
 * with ffprobe through Streams. The other tests call the argument builders directly.
 */
using System.ComponentModel;
using System.IO;
using Xunit;

namespace TorlaVia.VideoConverter.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// An ASS script with one Default style and one line of dialogue that lasts the full eight
        /// seconds of the generated clips.
        /// </summary>
        const string Subtitles = "[Script Info]\nScriptType: v4.00+\n\n[V4+ Styles]\n"
            + "Format: Name, Fontname, Fontsize, PrimaryColour, Bold, Italic, Alignment, MarginV\n"
            + "Style: Default,DejaVu Sans,24,&H00FFFFFF,0,0,2,10\n\n[Events]\n"
            + "Format: Layer, Start, End, Style, Text\nDialogue: 0,0:00:00.00,0:00:08.00,Default,Hello\n";

        /// <summary>Converts as MainWindow.BW_DoWork does, with a worker that reports progress.</summary>
        static int Convert(Video video, ParameterList settings)
        {
            // ConvertVideo is called directly on this thread, not through RunWorkerAsync;
            // WorkerReportsProgress must be true, or the worker rejects progress reports.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            int reports = 0;
            worker.ProgressChanged += (sender, e) => reports++;
            new Converter().ConvertVideo(video, settings, worker);
            return reports;
        }

        /// <summary>
        /// Path "out" is relative to the working directory, so parts land under out\; subNumber is
        /// 0 for clips without subtitles and 1 for the first subtitle stream.
        /// </summary>
        static ParameterList Settings(int subNumber)
        {
            ParameterList settings = new ParameterList();
            settings.Threads = 2;
            settings.Volume = 100;
            settings.SubNumber = subNumber;
            settings.Path = "out";
            return settings;
        }

        static string Streams(string file)
        {
            // With csv=p=0, ffprobe prints one line per stream without a section name, so a video
            // stream reads codec,width,height and an audio stream reads codec,channels.
            return WorkingDirectory.Run("ffprobe", "-v error -show_entries stream=codec_name,width,height,channels -of csv=p=0 \"" + file + "\"");
        }

        [Fact]
        public void ConvertsVideoWithBurntInSubtitlesIntoParts()
        {
            WorkingDirectory.Enter();
            File.WriteAllText("clip.ass", Subtitles);
            // Eight seconds is short enough to fit in one part, which is why VID_0102 must not
            // exist.
            WorkingDirectory.Run("ffmpeg", "-y -f lavfi -i testsrc=duration=8:size=640x360:rate=24 -f lavfi -i sine=duration=8 -i clip.ass -c:s ass clip.mkv");
            Video video = new Video { Path = "clip.mkv", Prefix = "VID", Number = 1, TwoDigits = true };

            int reports = Convert(video, Settings(1));

            Assert.True(video.Subtitles);
            Assert.True(reports > 0);
            // The 640x360 input comes out as 400x240 MJPEG with two-channel ADPCM audio; the
            // temporary CURRENT.AVI and subs.ass must be gone afterwards.
            Assert.Equal("mjpeg,400,240\nadpcm_ima_wav,2\n", Streams("out\\VID_0101.AVI"));
            Assert.False(File.Exists("out\\VID_0102.AVI"));
            Assert.False(File.Exists("CURRENT.AVI"));
            Assert.False(File.Exists("subs.ass"));
        }

        [Fact]
        public void BurnsInOnlyTheChosenSubtitleStream()
        {
            // A SubRip stream after the chosen ASS one must not overwrite subs.ass: the ass filter cannot read it.
            WorkingDirectory.Enter();
            File.WriteAllText("clip.ass", Subtitles);
            File.WriteAllText("clip.srt", "1\n00:00:00,000 --> 00:00:08,000\nSecond\n");
            WorkingDirectory.Run("ffmpeg", "-y -f lavfi -i testsrc=duration=4:size=640x360:rate=24 -i clip.ass -i clip.srt -map 0 -map 1 -map 2 -c:s:0 ass -c:s:1 srt two.mkv");
            Video video = new Video { Path = "two.mkv", Prefix = "TWO", Number = 3, TwoDigits = true };

            Convert(video, Settings(1));

            Assert.True(File.Exists("out\\TWO_0301.AVI"));
        }

        [Fact]
        public void Splits3DVideoIntoLeftAndRightStreams()
        {
            WorkingDirectory.Enter();
            // Each 640x360 half of this 1280x360 clip becomes its own 400x240 MJPEG stream, placed
            // ahead of the audio.
            WorkingDirectory.Run("ffmpeg", "-y -f lavfi -i testsrc=duration=8:size=1280x360:rate=24 -f lavfi -i sine=duration=8 sbs.mp4");
            Video video = new Video { Path = "sbs.mp4", Prefix = "SBS", Number = 2, ThreeD = true };

            Convert(video, Settings(0));

            Assert.Equal("mjpeg,400,240\nmjpeg,400,240\nadpcm_ima_wav,2\n", Streams("out\\SBS_0021.AVI"));
        }

        [Fact]
        public void NamesPartsByNumberAndPartDigits()
        {
            WorkingDirectory.Enter();
            Converter converter = new Converter();
            Video video = new Video { Prefix = "A", Number = 7, TwoDigits = true };

            // Part 3 starts at (3 - 1) * 600 = 1200 seconds and runs for 600.
            Assert.StartsWith(" -ss 1200 -t 600 ", converter.getSplitArgument(video, 3, 2, "out"));
            // With TwoDigits, the number and the part get two digits each (7, 3 gives 0703; 7, 12
            // gives 0712); without it, the number gets three digits and the part one (7, 3 gives
            // 0073).
            Assert.EndsWith("\"out\\A_0703.AVI\"", converter.getSplitArgument(video, 3, 2, "out"));
            Assert.EndsWith("\"out\\A_0712.AVI\"", converter.getSplitArgument(video, 12, 2, "out"));
            video.TwoDigits = false;
            Assert.EndsWith("\"out\\A_0073.AVI\"", converter.getSplitArgument(video, 3, 2, "out"));
            // An empty output path falls back to an Output folder under the current directory.
            Assert.EndsWith("\"" + Directory.GetCurrentDirectory() + "\\Output\\A_0073.AVI\"", converter.getSplitArgument(video, 3, 2, ""));
        }

        [Fact]
        public void PreConversionAppliesPreviewStretchAndVolume()
        {
            WorkingDirectory.Enter();
            Converter converter = new Converter();
            Video video = new Video { Path = "in.mkv" };

            // Volume 100 gives -vol 256 and 50 gives 128, a linear scale. Without the flags, the
            // picture is fitted into 400x240 by its aspect ratio a and then padded.
            string plain = converter.getPreConversionArgument(video, 2, 100, false, false);
            Assert.DoesNotContain("-t 300", plain);
            Assert.Contains("-vol 256 ", plain);
            Assert.Contains("-vf scale=min(400\\,240*a):-1,pad=400:240:", plain);
            // With both flags set, the output is cut to 300 seconds and left unpadded.
            string previewStretched = converter.getPreConversionArgument(video, 2, 50, true, true);
            Assert.Contains(" -t 300 ", previewStretched);
            Assert.Contains("-vol 128 ", previewStretched);
            Assert.DoesNotContain("pad=", previewStretched);
        }
    }
}
