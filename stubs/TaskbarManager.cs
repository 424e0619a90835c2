// Stand-in for the taskbar part of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar),
// which no package registry here serves. The taskbar belongs to the Windows shell, so this plain
// stand-in reports no taskbar support and shows no progress; it holds only what MainWindow calls.
namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        Normal,
        Error
    }

    public class TaskbarManager
    {
        static readonly TaskbarManager instance = new TaskbarManager();

        public static bool IsPlatformSupported
        {
            get { return false; }
        }

        public static TaskbarManager Instance
        {
            get { return instance; }
        }

        public void SetProgressState(TaskbarProgressBarState state)
        {
        }

        public void SetProgressValue(int currentValue, int maximumValue)
        {
        }
    }
}
