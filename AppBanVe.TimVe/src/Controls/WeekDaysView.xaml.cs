/*
 * A list cell that lays out a seven-column week grid, each column one seventh of the main page
 * width, and carries a view model through a two-way bindable ParentContext property.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppBanVe.TimVe.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeekDaysView : ViewCell
    {
        public WeekDaysView()
        {
            InitializeComponent();
            // For a 350-unit-wide page each column is 50 units; a width of zero or less falls back
            // to equal star-sized columns.
            double cWidth = Application.Current.MainPage.Width / 7;
            var newCol = new ColumnDefinition
            {
                Width = cWidth > 0 ? new GridLength(cWidth, GridUnitType.Absolute) : new GridLength(1, GridUnitType.Star)
            };

            // One ColumnDefinition instance is added seven times, so all seven columns share the
            // same width.
            this.gridWeek.ColumnDefinitions.Add(newCol);
            this.gridWeek.ColumnDefinitions.Add(newCol);
            this.gridWeek.ColumnDefinitions.Add(newCol);
            this.gridWeek.ColumnDefinitions.Add(newCol);
            this.gridWeek.ColumnDefinitions.Add(newCol);
            this.gridWeek.ColumnDefinitions.Add(newCol);
            this.gridWeek.ColumnDefinitions.Add(newCol);
        }
        public ThongTinNgayViewModel ParentContext
        {
            // A value that is not a ThongTinNgayViewModel makes this cast throw.
            get { return (ThongTinNgayViewModel)GetValue(ParentContextProperty); }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
                   propertyName: "ParentContext",
                   returnType: typeof(object),
                   declaringType: typeof(object),
                   defaultValue: null,
                   defaultBindingMode: BindingMode.TwoWay,
                   validateValue: null, propertyChanged: OnParentContextPropertyChanged);

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null value, or the same reference as before, is ignored.
            if (newValue != null && newValue != oldValue)
            {
                (bindable as WeekDaysView).ParentContext = ((ThongTinNgayViewModel)newValue);
            }
        }
    }
}
