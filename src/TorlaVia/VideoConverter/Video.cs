/*
 * One input file's settings; conversion sets Subtitles after extracting a subtitle track.
 */
namespace TorlaVia.VideoConverter
{
    class Video
    {
        public bool ThreeD;
        public string Path;
        public string Prefix;
        public int Number;
        public int Quality;
        public bool TwoDigits;
        public bool Subtitles;
    }
}
