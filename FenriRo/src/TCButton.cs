/*
 * Xamarin.Forms button that stores a caps flag and a tag; its text-and-colour constructor applies
 * white Helvetica Light text, caps on, and a platform-dependent height.
 */
using FenriRo;
using Xamarin.Forms;

public class TCButton : Button
{
	public TCButton()
	{

	}

    public TCButton(bool useAllCaps)
    {
        UseAllCaps = useAllCaps;
    }

    public TCButton(string text, Color backgroundColor, bool setWidth = false)
	{
		Text = text;
        // Passing true leaves WidthRequest unset, while the default false fixes it at 130.
        if (!setWidth)
            WidthRequest = 130;
        // Height request is 35 on iOS and 40 on every other platform.
        HeightRequest = (Device.RuntimePlatform == Device.iOS ? 35 : 40);
		BackgroundColor = backgroundColor;
		TextColor = Color.White;
        Font = UIConstants.HelveticaLight;
        UseAllCaps = true;
	}

    /// <summary>
    /// Hides Button.Padding, so writes through this property never reach the base padding.
    /// </summary>
    public new Thickness Padding { get; set; }
    public bool UseAllCaps { get; set; }
    public new object Tag { get; set; }
}
