/*
 * One batch's conversion settings, read field by field by ConvertVideo.
 */
using System.Collections.Generic;

namespace TorlaVia.VideoConverter
{
    class ParameterList
    {
        public List<Video> Videos;
        public int Threads;
        public int Volume;
        public int SubNumber;
        /// <summary>
        /// Empty sends parts to Output under the current directory.
        /// </summary>
        public string Path;
        public bool Preview;
        public bool SBS;
        public bool getFonts;
        public bool Stretched;
    }
}
