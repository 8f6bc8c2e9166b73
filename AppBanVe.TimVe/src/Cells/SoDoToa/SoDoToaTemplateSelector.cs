/*
 * Chooses, for each item in a Xamarin.Forms list, which of a fixed set of coach layout views
 * renders it. The constructor builds one DataTemplate per view type once. OnSelectTemplate then
 * takes a DMToaXeVatLy item, gets its coach category through GetCoachCategory on its ToaXe, and
 * maps that category to one of the shared templates. Before returning the template it binds the
 * list container's BindingContext to the view's ParentContextProperty, so each cell can reach the
 * context of the list that holds it. Items that are not coaches, categories with no case, and any
 * exception during selection all fall back to an empty cell template.
 */
using AppBanVe.Common.Models;
using Infra.Common.Form.Helpers;
using System;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public class SoDoToaTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Every template below is created once in the constructor and kept for the life of the
        /// selector. Repeated selections for the same category therefore return the same
        /// DataTemplate instance, not a fresh one. The order of these fields does not matter; what
        /// matters is which case returns each field.
        /// </summary>
        private readonly DataTemplate soDoToaNgoiCungDataTemplate;
        private readonly DataTemplate sodotoa_ngoicungC70DataTemplate;
        private readonly DataTemplate sodotoa_ngoicungNCKCDataTemplate;
        private readonly DataTemplate sodotoa_ngoicungbr104DataTemplate;
        private readonly DataTemplate sodotoa_ngoicungbr124DataTemplate;
        private readonly DataTemplate soDoToaNgoiMemDataTemplate;
        private readonly DataTemplate soDoToaNgoiMem56DataTemplate;
        private readonly DataTemplate soDoToaNgoiMemA2TDataTemplate;
        private readonly DataTemplate soDoToaNgoiMemA2T108DataTemplate;
        private readonly DataTemplate soDoToaNgoiMemA2T80LDataTemplate;
        private readonly DataTemplate soDoToaNgoiMemA2T84LDataTemplate;
        private readonly DataTemplate soDoToaNgoiMemA2THLDataTemplate;
        private readonly DataTemplate soDoToaNgoiMemA2TTLDataTemplate;
        private readonly DataTemplate soDoToaNgoiMemA44LDataTemplate;
        private readonly DataTemplate soDoToaNgoiMemCDDataTemplate;
        private readonly DataTemplate soDoToaKhoang4DataTemplate;
        private readonly DataTemplate soDoToaKhoang4An20DataTemplate;
        private readonly DataTemplate soDoToaKhoang4An22LDataTemplate;
        private readonly DataTemplate soDoToaKhoang4An22LGDataTemplate;
        private readonly DataTemplate soDoToaKhoang4An24L2VDataTemplate;
        private readonly DataTemplate soDoToaKhoang6DataTemplate;
        private readonly DataTemplate soDoToaKhoang6BDDataTemplate;
        /// <summary>
        /// Fallback built from EmptyViewCell. It is returned for items that are not DMToaXeVatLy,
        /// for categories with no case in the switch, and when selection throws.
        /// </summary>
        private readonly DataTemplate emptyDataTemplate;
        /// <summary>
        /// Each DataTemplate(Type) only records the view type. A new instance of that view is
        /// created each time the list asks the template for content, so this constructor is cheap
        /// and no cell views exist yet.
        /// </summary>
        public SoDoToaTemplateSelector()
        {
            soDoToaNgoiMemDataTemplate = new DataTemplate(typeof(sodotoa_ngoimem));
            soDoToaNgoiMem56DataTemplate = new DataTemplate(typeof(sodotoa_ngoimem56));
            soDoToaNgoiMemA2TDataTemplate = new DataTemplate(typeof(sodotoa_ngoimemA2T));
            soDoToaNgoiMemA2T108DataTemplate = new DataTemplate(typeof(sodotoa_ngoimemA2T108));
            soDoToaNgoiMemA2T80LDataTemplate = new DataTemplate(typeof(sodotoa_ngoimemA2T80L));
            soDoToaNgoiMemA2T84LDataTemplate = new DataTemplate(typeof(sodotoa_ngoimemA2T84L));
            soDoToaNgoiMemA2THLDataTemplate = new DataTemplate(typeof(sodotoa_ngoimemA2THL));
            soDoToaNgoiMemA2TTLDataTemplate = new DataTemplate(typeof(sodotoa_ngoimemA2TTL));
            soDoToaNgoiMemA44LDataTemplate = new DataTemplate(typeof(sodotoa_ngoimemA44L));
            soDoToaNgoiMemCDDataTemplate = new DataTemplate(typeof(sodotoa_ngoimemCD));
            soDoToaNgoiCungDataTemplate = new DataTemplate(typeof(sodotoa_ngoicung));
            sodotoa_ngoicungbr104DataTemplate = new DataTemplate(typeof(sodotoa_ngoicungbr104));
            sodotoa_ngoicungbr124DataTemplate = new DataTemplate(typeof(sodotoa_ngoicungbr124));
            sodotoa_ngoicungC70DataTemplate = new DataTemplate(typeof(sodotoa_ngoicungC70));
            sodotoa_ngoicungNCKCDataTemplate = new DataTemplate(typeof(sodotoa_ngoicungNCKC));
            soDoToaKhoang4DataTemplate = new DataTemplate(typeof(sodotoa_namkhoang4));
            soDoToaKhoang4An20DataTemplate = new DataTemplate(typeof(sodotoa_namkhoang4_An20));
            soDoToaKhoang4An22LDataTemplate = new DataTemplate(typeof(sodotoa_namkhoang4_An22L));
            soDoToaKhoang4An22LGDataTemplate = new DataTemplate(typeof(sodotoa_namkhoang4_An22LG));
            soDoToaKhoang4An24L2VDataTemplate = new DataTemplate(typeof(sodotoa_namkhoang4_An24LV2));
            soDoToaKhoang6DataTemplate = new DataTemplate(typeof(sodotoa_namkhoang6));
            soDoToaKhoang6BDDataTemplate = new DataTemplate(typeof(sodotoa_namkhoang6_BD));
            emptyDataTemplate = new DataTemplate(typeof(EmptyViewCell));
        }


        /// <summary>
        /// Called by the list for each item it needs to show. Container is the list control; its
        /// BindingContext is read on every path that returns a real layout and is passed on to the
        /// chosen view.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The as cast gives null, not an exception, for a null item or an item of any other
            // type, which sends those items straight to the empty template at the end.
            var coach = item as DMToaXeVatLy;

            if (coach != null)
            {
                // The code inside the try reads coach.ToaXe and container without checking either
                // for null first, so the catch below keeps a missing value from reaching the list
                // as an exception.
                try
                {
                    // The category is worked out again from the coach data on every call. Each
                    // case pairs one category with one template field and with the view type whose
                    // ParentContextProperty it binds. To add a category, add a template field,
                    // create it in the constructor, and add a case that binds that view type's
                    // property and returns that field.
                    switch (coach.ToaXe.GetCoachCategory())
                    {
                        case ToaXeExtensions.CoachCategory.NgoiCung:
                            // The Binding has Source set to the container's BindingContext and
                            // Path set to ".", which binds to that source object itself. Every
                            // view later created from this template therefore receives the list's
                            // context in ParentContextProperty. Because the template is shared,
                            // each call replaces the binding stored for that property, so views
                            // created afterwards follow the most recent container's context.
                            soDoToaNgoiCungDataTemplate.SetBinding(sodotoa_ngoicung.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiCungDataTemplate;
                        case ToaXeExtensions.CoachCategory.BussinessRow124:
                            sodotoa_ngoicungbr124DataTemplate.SetBinding(sodotoa_ngoicungbr124.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return sodotoa_ngoicungbr124DataTemplate;
                        case ToaXeExtensions.CoachCategory.BussinessRow104:
                            sodotoa_ngoicungbr104DataTemplate.SetBinding(sodotoa_ngoicungbr104.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return sodotoa_ngoicungbr104DataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMem70:
                            sodotoa_ngoicungC70DataTemplate.SetBinding(sodotoa_ngoicungC70.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return sodotoa_ngoicungC70DataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemNCKC:
                            sodotoa_ngoicungNCKCDataTemplate.SetBinding(sodotoa_ngoicungNCKC.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return sodotoa_ngoicungNCKCDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMem115:
                            soDoToaNgoiMemDataTemplate.SetBinding(sodotoa_ngoimem.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMem56:
                            soDoToaNgoiMem56DataTemplate.SetBinding(sodotoa_ngoimem56.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMem56DataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemA2T120:
                            soDoToaNgoiMemA2TDataTemplate.SetBinding(sodotoa_ngoimemA2T.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemA2TDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemA2T80L:
                            soDoToaNgoiMemA2T80LDataTemplate.SetBinding(sodotoa_ngoimemA2T80L.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemA2T80LDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemA2T84L:
                            soDoToaNgoiMemA2T84LDataTemplate.SetBinding(sodotoa_ngoimemA2T84L.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemA2T84LDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemA2T108:
                            soDoToaNgoiMemA2T108DataTemplate.SetBinding(sodotoa_ngoimemA2T108.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemA2T108DataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemA2THaiLong:
                            soDoToaNgoiMemA2THLDataTemplate.SetBinding(sodotoa_ngoimemA2THL.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemA2THLDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemA2TThienTrai:
                            soDoToaNgoiMemA2TTLDataTemplate.SetBinding(sodotoa_ngoimemA2TTL.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemA2TTLDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemA44L:
                            soDoToaNgoiMemA44LDataTemplate.SetBinding(sodotoa_ngoimemA44L.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemA44LDataTemplate;
                        case ToaXeExtensions.CoachCategory.NgoiMemCD70:
                            soDoToaNgoiMemCDDataTemplate.SetBinding(sodotoa_ngoimemCD.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaNgoiMemCDDataTemplate;
                        case ToaXeExtensions.CoachCategory.NamKhoang4:
                            soDoToaKhoang4DataTemplate.SetBinding(sodotoa_namkhoang4.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaKhoang4DataTemplate;
                        case ToaXeExtensions.CoachCategory.NamKhoang4A20:
                            soDoToaKhoang4An20DataTemplate.SetBinding(sodotoa_namkhoang4_An20.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaKhoang4An20DataTemplate;
                        case ToaXeExtensions.CoachCategory.NamKhoang4A22L:
                            soDoToaKhoang4An22LDataTemplate.SetBinding(sodotoa_namkhoang4_An22L.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaKhoang4An22LDataTemplate;
                        case ToaXeExtensions.CoachCategory.NamKhoang4A22LG:
                            soDoToaKhoang4An22LGDataTemplate.SetBinding(sodotoa_namkhoang4_An22LG.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaKhoang4An22LGDataTemplate;
                        case ToaXeExtensions.CoachCategory.NamKhoang4A24L2V:
                            soDoToaKhoang4An24L2VDataTemplate.SetBinding(sodotoa_namkhoang4_An24LV2.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaKhoang4An24L2VDataTemplate;
                        case ToaXeExtensions.CoachCategory.NamKhoang6:
                            soDoToaKhoang6DataTemplate.SetBinding(sodotoa_namkhoang6.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaKhoang6DataTemplate;
                        case ToaXeExtensions.CoachCategory.NamKhoang6BD:
                            soDoToaKhoang6BDDataTemplate.SetBinding(sodotoa_namkhoang6_BD.ParentContextProperty, new Binding { Source = container.BindingContext, Path = "." });
                            return soDoToaKhoang6BDDataTemplate;
                        // Any CoachCategory value not listed above gets the empty cell rather than
                        // a layout, with no error raised.
                        default:
                            return emptyDataTemplate;
                    }
                }
                catch (Exception)
                {
                    // Exceptions from computing the category or from setting the binding are
                    // swallowed here. For example, a null container makes container.BindingContext
                    // throw, and the item is then shown as an empty cell instead of breaking the
                    // list.
                    return emptyDataTemplate;
                }
            }
            // Reached only when the item is null or is not a DMToaXeVatLy.
            return emptyDataTemplate;
        }
    }
}
