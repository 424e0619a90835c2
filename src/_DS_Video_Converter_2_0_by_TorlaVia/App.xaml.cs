using System.Windows;

namespace _DS_Video_Converter_2_0_by_TorlaVia
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
