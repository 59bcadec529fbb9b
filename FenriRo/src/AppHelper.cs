/*
 * Holds one shared IApp reference in a public static property, null until assigned.
 */
namespace FenriRo
{
    public class AppHelper
    {
        public static IApp App { get; set; }
    }
}
