// Stand-in for Prism.Forms: assembly attributes (XAML namespace and access for the Prism.Unity.Forms stand-in).
using System.Runtime.CompilerServices;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
[assembly: InternalsVisibleTo("Prism.Unity.Forms")]
