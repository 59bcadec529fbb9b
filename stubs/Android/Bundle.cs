// Stand-in for Android.OS.Bundle: the saved state Android hands to OnCreate. The phone starts the
// activity fresh, so it passes null, as Android does on a first start.
namespace Android.OS
{
    public sealed class Bundle
    {
    }
}
