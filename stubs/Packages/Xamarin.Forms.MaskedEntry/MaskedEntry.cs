// Stand-in for Xamarin.Forms.MaskedEntry: an Entry that formats its text with a mask as the user
// types. Each 'X' in the mask takes the next typed character; every other mask character is put
// in at its place; text longer than the mask is cut off.
using System.Text;

namespace Xamarin.Forms.MaskedEntry
{
    public class MaskedEntry : Entry
    {
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedEntry));

        public MaskedEntry()
        {
            TextChanged += (sender, e) => ApplyMask();
        }

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        private void ApplyMask()
        {
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(Text))
                return;

            var masked = new StringBuilder();
            var next = 0;
            // A literal is put in only when more typed text follows it, so deleting back over a
            // '-' works.
            for (var i = 0; i < Mask.Length && next < Text.Length; i++)
            {
                if (Mask[i] == 'X')
                {
                    masked.Append(Text[next++]);
                    continue;
                }

                masked.Append(Mask[i]);
                // A literal the user typed himself is not doubled.
                if (Text[next] == Mask[i])
                    next++;
            }

            if (masked.ToString() != Text)
                Text = masked.ToString();
        }
    }
}
