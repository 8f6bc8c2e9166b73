/*
 * Subclasses ScrollView with an empty constructor and adds no members.
 */
using Xamarin.Forms;

namespace Infra.Common.Form.Controls
{
    public class CustomScrollView : ScrollView
    {
        public CustomScrollView()
        {

        }
    }
}
