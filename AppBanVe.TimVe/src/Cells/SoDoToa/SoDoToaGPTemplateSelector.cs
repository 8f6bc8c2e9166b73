/*
 * Chooses a list cell template per item, building both templates once and reusing them. A
 * DMToaXeVatLy item gets the sodotoa_GP template, unless ToaXe.GetCoachCategory() throws; every
 * other item gets EmptyViewCell.
 */
using AppBanVe.Common.Models;
using Infra.Common.Form.Helpers;
using System;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public class SoDoToaGPTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate soDoToaGPDataTemplate;
        private readonly DataTemplate emptyDataTemplate;

        public SoDoToaGPTemplateSelector()
        {
            soDoToaGPDataTemplate = new DataTemplate(typeof(sodotoa_GP));
            emptyDataTemplate = new DataTemplate(typeof(EmptyViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is DMToaXeVatLy ddTopl)
            {
                try
                {
                    // The result is discarded; this call only serves as a check, and an exception
                    // jumps to the catch.
                    ddTopl.ToaXe.GetCoachCategory();

                    // Binds ParentContextProperty on the shared template to the container's whole
                    // BindingContext, with Path "." meaning the source itself.
                    soDoToaGPDataTemplate.SetBinding(sodotoa_GP.ParentContextProperty, new Binding
                    {
                        Mode = BindingMode.Default,
                        Source = container.BindingContext,
                        Path = ".",
                    });
                    return soDoToaGPDataTemplate;
                }
                catch (Exception)
                {
                    return emptyDataTemplate;
                }
            }

            return emptyDataTemplate;
        }
    }
}
