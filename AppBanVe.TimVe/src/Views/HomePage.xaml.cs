using AppBanVe.TimVe.ViewModels;
using Infra.Common.Views;

namespace AppBanVe.TimVe.Views
{
    public partial class HomePage : ChildContentPage
    {
        public HomePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the two buttons opposite; rdbMotChieu has no binding, so this handler is its only
        /// link to IsKhuHoi.
        /// </summary>
        private void rdbKhuHoi_Checked(object sender, System.EventArgs e)
        {
            // Đảm bảo rằng nếu "Khứ hồi" được chọn thì "Một chiều" không được chọn
            rdbMotChieu.IsChecked = !rdbKhuHoi.IsChecked;
        }

        /// <summary>
        /// Setting rdbKhuHoi here also updates IsKhuHoi through its TwoWay binding, which enables
        /// the return-date label.
        /// </summary>
        private void rdbMotChieu_Checked(object sender, System.EventArgs e)
        {
            // Đảm bảo rằng nếu "Một chiều" được chọn thì "Khứ hồi" không được chọn
            rdbKhuHoi.IsChecked = !rdbMotChieu.IsChecked;
        }
    }
}
