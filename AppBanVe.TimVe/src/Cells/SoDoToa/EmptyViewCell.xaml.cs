/*
 * Row cell whose layout comes entirely from its compiled XAML, loaded in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmptyViewCell : ViewCell
	{
        public EmptyViewCell()
		{
            InitializeComponent();
		}
	}
}
