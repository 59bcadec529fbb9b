/*
 * Typed GetValue: casts the property's stored object to T, so a mismatched stored type throws.
 */
namespace FenriRo
{
    using Xamarin.Forms;

    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property) => (T)bindableObject.GetValue(property);
    }
}
