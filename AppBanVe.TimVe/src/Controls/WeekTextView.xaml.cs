using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeekTextView : ViewCell
    {
        /// <summary>
        /// Cell with a divider, a month title bound to MonthText, and seven weekday headings; the
        /// XAML places labels in columns 0 to 6, so all seven columns must exist.
        /// </summary>
        public WeekTextView()
        {
            InitializeComponent();

            // Reads the page width once at construction; if layout hasn't run yet the width may
            // still be unset, and the columns then share the available width equally. Example: a
            // 350-wide page gives 50 per column.
            var columnWith = (Application.Current.MainPage.Width / 7);

            var weekColumnDef = new ColumnDefinition()
            {
                Width = columnWith > 0 ? new GridLength(columnWith, GridUnitType.Absolute) : new GridLength(1, GridUnitType.Star),
            };

            // One definition object is shared by all seven columns.
            gridWeekText.ColumnDefinitions.Add(weekColumnDef);
            gridWeekText.ColumnDefinitions.Add(weekColumnDef);
            gridWeekText.ColumnDefinitions.Add(weekColumnDef);
            gridWeekText.ColumnDefinitions.Add(weekColumnDef);
            gridWeekText.ColumnDefinitions.Add(weekColumnDef);
            gridWeekText.ColumnDefinitions.Add(weekColumnDef);
            gridWeekText.ColumnDefinitions.Add(weekColumnDef);
        }
    }
}
