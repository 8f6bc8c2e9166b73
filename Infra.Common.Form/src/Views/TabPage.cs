using Xamarin.Forms;

namespace Infra.Common.Views
{
    /// <summary>
    /// Tabbed page whose children are ChildContentPages; the platform renderer reports tab
    /// selection to each child through TabStatus and TabChangedEvent.
    /// </summary>
    public class TabPage : TabbedPage
    {
    }
}
