// Stand-in for Android.App.Activity.
using Android.Content;

namespace Android.App
{
    public class Activity : Context
    {
    }
}
