using System.Windows;

namespace TorlaVia.VideoConverter
{
	/// <summary>
	/// Interaktionslogik für "App.xaml"
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// Application class with no startup logic of its own in code.
		/// </summary>
		public App()
		{
		}

	}
}
