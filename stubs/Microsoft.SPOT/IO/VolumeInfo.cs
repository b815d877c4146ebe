// Stand-in for the Micro Framework's VolumeInfo. The board's SD card is here the folder SD under
// the working folder: one volume when that folder exists, none when it doesn't.
using System.IO;

namespace Microsoft.SPOT.IO
{
    public class VolumeInfo
    {
        public readonly string RootDirectory;
        public readonly uint VolumeID;

        private VolumeInfo(string rootDirectory, uint volumeID)
        {
            this.RootDirectory = rootDirectory;
            this.VolumeID = volumeID;
        }

        public long TotalFreeSpace
        {
            get { return new DriveInfo(this.RootDirectory).AvailableFreeSpace; }
        }

        public bool IsFormatted
        {
            get { return Directory.Exists(this.RootDirectory); }
        }

        public static VolumeInfo[] GetVolumes()
        {
            string root = Path.GetFullPath("SD");
            if (!Directory.Exists(root))
            {
                return new VolumeInfo[0];
            }
            return new VolumeInfo[] { new VolumeInfo(root, 0) };
        }
    }
}
