/*
 * Picks the cell template for each week-row item in the carriage calendar. The two templates are
 * built once and reused for every item.
 */
using AppBanVe.Common.Models;
using AppBanVe.TimVe.Controls;
using System;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public class WeekDayTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate weekTextDataTemplate;
        readonly DataTemplate weekDayDataTemplate;
        public WeekDayTemplateSelector()
        {
            this.weekTextDataTemplate = new DataTemplate(typeof(WeekTextView));
            this.weekDayDataTemplate = new DataTemplate(typeof(WeekDaysView));
        }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var week = item as WeekModel;
            if (week != null)
            {
                // This is an exact, case-sensitive match, so "Weekday" would get the text
                // template.
                if (week.Type == "weekday")
                {
                    // The binding is set on the one shared template each time, so the WeekDaysView
                    // sees the container's current BindingContext as its ParentContext.
                    weekDayDataTemplate.SetBinding(WeekDaysView.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." ,Mode= BindingMode.Default});
                    return weekDayDataTemplate;
                }
                return weekTextDataTemplate;
            }
            // Null items, and any item that is not a WeekModel, fall back to the text template.
            return this.weekTextDataTemplate;
        }
    }

}
